// Stand-in for Nuclex.Fonts' BitmapFont (an XNA add-on library that can't be had here). The font's
// content file is an XNA .spritefont description; its FontName, Size and Style pick a System.Drawing
// font, which draws the text at once onto the device's current target, its baseline at the position.
using System.Drawing;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Fonts
{
    public class BitmapFont
    {
        static readonly System.Drawing.Graphics measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        readonly GraphicsDevice device;
        readonly Font font;
        readonly float ascent;

        public BitmapFont(GraphicsDevice device, string fontFile)
        {
            this.device = device;
            XElement description = XDocument.Load(fontFile).Root.Element("Asset");
            font = new Font((string)description.Element("FontName"), (float)description.Element("Size"),
                (FontStyle)System.Enum.Parse(typeof(FontStyle), (string)description.Element("Style")), GraphicsUnit.Pixel);
            ascent = font.Size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        }

        public void DrawString(Vector2 position, string text, Microsoft.Xna.Framework.Color color)
        {
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
                device.Surface.DrawString(text, font, brush, position.X, position.Y - ascent, StringFormat.GenericTypographic);
        }

        public Microsoft.Xna.Framework.Rectangle MeasureString(string text)
        {
            SizeF size = measurer.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
            return new Microsoft.Xna.Framework.Rectangle(0, 0, (int)System.Math.Ceiling(size.Width), (int)System.Math.Ceiling(size.Height));
        }
    }
}
