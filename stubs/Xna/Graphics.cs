// Stand-in for the XNA Framework's renderer (Microsoft's XNA runs on Windows/DirectX only): a plain
// System.Drawing painter. Textures and render targets are bitmaps; a SpriteBatch queues its draws
// and paints them at End onto the device's current target, with source rectangle, tint and alpha,
// rotation, origin, scale and flips. Every blend mode is painted as alpha blending. An Effect keeps
// its parameters and its passes change nothing: no shader runs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Each bitmap the device draws on gets one System.Drawing surface, made on first use and
    /// reused after that, and SetRenderTarget only switches which bitmap that surface comes from.
    /// Sprite batches at End, and fonts through Surface, paint on whichever target is current at
    /// that moment, so a target has to be set before drawing to it.
    /// </summary>
    public enum SurfaceFormat { Color, Bgr32 }
    public enum ResourceUsage { None, ResolveTarget }
    public enum ResourceManagementMode { Automatic, Manual }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

    public class DisplayMode
    {
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class GraphicsDevice
    {
        internal readonly Bitmap BackBuffer;
        Bitmap target;
        readonly Dictionary<Bitmap, System.Drawing.Graphics> surfaces = new Dictionary<Bitmap, System.Drawing.Graphics>();

        internal GraphicsDevice(int width, int height)
        {
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            target = BackBuffer;
        }

        /// <summary>
        /// The format is fixed at Color in this stub, unlike XNA, which reports the format of the
        /// current display mode.
        /// </summary>
        public DisplayMode DisplayMode { get { return new DisplayMode(); } }

        // What is drawn now lands on the current target: the back buffer or a render target.
        internal System.Drawing.Graphics Surface
        {
            get
            {
                System.Drawing.Graphics g;
                if (!surfaces.TryGetValue(target, out g))
                {
                    g = System.Drawing.Graphics.FromImage(target);
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    surfaces[target] = g;
                }
                return g;
            }
        }

        /// <summary>
        /// The index is ignored here, so only one target exists at a time, unlike XNA, where it
        /// picks one of several render target slots.
        /// </summary>
        public void SetRenderTarget(int index, RenderTarget2D renderTarget)
        {
            target = renderTarget == null ? BackBuffer : renderTarget.bitmap;
        }

        // The render target's bitmap is its texture already.
        public void ResolveRenderTarget(int index) { }
    }

    public class Texture2D
    {
        internal readonly Bitmap bitmap;

        internal Texture2D(Bitmap bitmap) { this.bitmap = bitmap; }

        public Texture2D(GraphicsDevice device, int width, int height, int numberLevels, ResourceUsage usage,
            SurfaceFormat format, ResourceManagementMode mode)
            : this(new Bitmap(width, height, PixelFormat.Format32bppArgb)) { }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }
    }

    public class RenderTarget2D
    {
        internal readonly Bitmap bitmap;

        public RenderTarget2D(GraphicsDevice device, int width, int height, int numberLevels, SurfaceFormat format)
        {
            bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public Texture2D GetTexture() { return new Texture2D(bitmap); }
    }

    public class SpriteBatch
    {
        struct Sprite
        {
            public Texture2D texture;
            public Vector2 position, origin, scale;
            public Rectangle source;
            public Color color;
            public float rotation;
            public SpriteEffects effects;
        }

        readonly GraphicsDevice device;
        readonly List<Sprite> queue = new List<Sprite>();

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin() { queue.Clear(); }
        public void Begin(SpriteBlendMode blendMode) { Begin(); }
        /// <summary>
        /// Sort mode and each sprite's layer depth are ignored in this stub, so sprites paint in
        /// the order they were drawn, unlike XNA, which sorts BackToFront and FrontToBack batches
        /// by layer depth.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { Begin(); }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Vector2 scale = new Vector2(destinationRectangle.Width / (float)texture.Width, destinationRectangle.Height / (float)texture.Height);
            Add(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), new Rectangle(0, 0, texture.Width, texture.Height),
                color, 0, Vector2.Zero, scale, SpriteEffects.None);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Add(texture, position, sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height), color, rotation,
                origin, new Vector2(scale, scale), effects);
        }

        void Add(Texture2D texture, Vector2 position, Rectangle source, Color color, float rotation, Vector2 origin,
            Vector2 scale, SpriteEffects effects)
        {
            queue.Add(new Sprite { texture = texture, position = position, source = source, color = color,
                rotation = rotation, origin = origin, scale = scale, effects = effects });
        }

        // Paints the queue: the origin (in source pixels) lands on the position, and the sprite
        // turns and scales about it
        public void End()
        {
            System.Drawing.Graphics g = device.Surface;
            foreach (Sprite s in queue)
            {
                if (s.color.A == 0 || Math.Abs(s.scale.X) < 0.001f || Math.Abs(s.scale.Y) < 0.001f)
                    continue;
                GraphicsState state = g.Save();
                g.TranslateTransform(s.position.X, s.position.Y);
                g.RotateTransform(MathHelper.ToDegrees(s.rotation));
                g.ScaleTransform(s.scale.X, s.scale.Y);
                g.TranslateTransform(-s.origin.X, -s.origin.Y);
                if ((s.effects & SpriteEffects.FlipHorizontally) != 0)
                {
                    g.TranslateTransform(s.source.Width, 0);
                    g.ScaleTransform(-1, 1);
                }
                if ((s.effects & SpriteEffects.FlipVertically) != 0)
                {
                    g.TranslateTransform(0, s.source.Height);
                    g.ScaleTransform(1, -1);
                }
                g.DrawImage(s.texture.bitmap, new System.Drawing.Rectangle(0, 0, s.source.Width, s.source.Height),
                    s.source.X, s.source.Y, s.source.Width, s.source.Height, GraphicsUnit.Pixel, Tint(s.color));
                g.Restore(state);
            }
            queue.Clear();
        }

        static ImageAttributes Tint(Color color)
        {
            if (color == Color.White)
                return null;
            ImageAttributes attributes = new ImageAttributes();
            Vector4 c = color.ToVector4();
            attributes.SetColorMatrix(new ColorMatrix(new float[][] {
                new float[] { c.X, 0, 0, 0, 0 }, new float[] { 0, c.Y, 0, 0, 0 }, new float[] { 0, 0, c.Z, 0, 0 },
                new float[] { 0, 0, 0, c.W, 0 }, new float[] { 0, 0, 0, 0, 1 } }));
            return attributes;
        }
    }

    public class EffectParameter
    {
        float value;

        public void SetValue(float value) { this.value = value; }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                if (!parameters.ContainsKey(name))
                    parameters[name] = new EffectParameter();
                return parameters[name];
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public EffectPass[] Passes = { new EffectPass() };
    }

    public class Effect
    {
        public EffectParameterCollection Parameters = new EffectParameterCollection();
        public EffectTechnique CurrentTechnique = new EffectTechnique();

        public void Begin() { }
        public void CommitChanges() { }
        public void End() { }
    }
}
