// The game imports these XNA namespaces but calls nothing in them; each holds one empty type so
// that the namespace exists.
namespace Microsoft.Xna.Framework.GamerServices
{
    internal class Unused { }
}

namespace Microsoft.Xna.Framework.Media
{
    internal class Unused { }
}
