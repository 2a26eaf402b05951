// Stand-in for the XNA Framework's GamerServices and Media namespaces (Microsoft's XNA runs on
// Windows/DirectX only). The game imports them but calls nothing in them, so each holds one empty
// type, only so that the namespace exists.
namespace Microsoft.Xna.Framework.GamerServices
{
    internal class Unused { }
}

namespace Microsoft.Xna.Framework.Media
{
    internal class Unused { }
}
