/*
 * Builds and draws a dotted line between two screen points. InitLine turns the segment into a list
 * of dot positions, 4 pixels apart. Draw then renders the pixel texture at each stored position,
 * so InitLine must run again whenever the endpoints change.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Bubblezoid
{
    class Line
    {
        Rectangle rect = new Rectangle(0, 0, 8, 8);
        List<Vector2> point;
        Texture2D texture;
        Vector2 p0, p1;

        Vector2 center = new Vector2(4.0f, 4.0f);

        public Line()
        {
            point = new List<Vector2>();
            texture = Game1.Content.Load<Texture2D>("content\\textures\\pixel");
        }
        public void InitLine(Vector2 point1, Vector2 point2)
        {
            p0 = point1;
            p1 = point2;

            Vector2 lnorm = point2 - point1;
            lnorm.Normalize();

            point.Clear();

            // The dot count comes from the truncated segment length. If both endpoints match, the
            // count is 0 and no dots are added.
            int count = (int)(p1 - p0).Length();

            // Dots are spaced 4 pixels apart from p0, and p1 itself is left out. For example, a
            // length of 10 gives dots at 0, 4 and 8.
            for (int c = 0; c < count; c += 4)
            {
                Vector2 p = new Vector2();
                p.X = p0.X + (c * lnorm.X);
                p.Y = p0.Y + (c * lnorm.Y);
                point.Add(p);
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Vector2 p in point)
            {
                spriteBatch.Draw(texture, p, Color.White);
            }
        }
    }
}
