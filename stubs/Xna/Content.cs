// Stand-in for the XNA Framework's content pipeline (Microsoft's XNA runs on Windows/DirectX only).
// Content names are written as the game writes them ("content\\textures\\x", "Content/Fonts/y"):
// backslashes and case do not matter, and the file is looked for beside the executable, whatever
// its extension. A texture is read from its PNG; an Effect reads no file (no shader runs); any other
// type is made by its (GraphicsDevice, string path) constructor. Each name is loaded once.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Game game;
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ContentManager(Game game) { this.game = game; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                if (typeof(T) == typeof(Effect))
                    asset = new Effect();
                else if (typeof(T) == typeof(Texture2D))
                    asset = new Texture2D(new Bitmap(Find(assetName)));
                else
                    asset = Activator.CreateInstance(typeof(T), game.Device, Find(assetName));
                loaded[assetName] = asset;
            }
            return (T)asset;
        }

        static string Find(string assetName)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            string[] parts = assetName.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int n = 0; n < parts.Length && path != null; n++)
            {
                string part = parts[n];
                IEnumerable<string> entries = n < parts.Length - 1 ? Directory.GetDirectories(path) : Directory.GetFiles(path);
                path = entries.FirstOrDefault(e => string.Equals(n < parts.Length - 1 ? Path.GetFileName(e)
                    : Path.GetFileNameWithoutExtension(e), part, StringComparison.OrdinalIgnoreCase));
            }
            if (path == null)
                throw new FileNotFoundException("Content not found: " + assetName);
            return path;
        }
    }
}
