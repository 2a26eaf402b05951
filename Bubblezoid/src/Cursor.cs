/*
 * Draws a mouse-following cursor made of a fixed centre sprite under a ring that spins 0.03
 * radians per Update, about 209 frames per turn. Update reads the mouse and advances the angle.
 * Draw begins and ends its own additive batch, so it must be called outside any open Begin on that
 * batch.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Bubblezoid
{
    public class Cursor
    {
        Texture2D[] texture;
        Rectangle sourceRect;
        Vector2 center;

        public Vector2 position = Vector2.Zero;

		MouseState ms;

        float rotation = 0;
        float rotationRate = 0.03f;

        public Cursor()
        {
            this.texture = new Texture2D[2];

            this.texture[0] = Game1.Content.Load<Texture2D>(@"content\textures\cursor_rotation");
            this.texture[1] = Game1.Content.Load<Texture2D>(@"content\textures\cursor_center");

            // texture[0] is drawn with this same rectangle and origin, both taken from texture[1].
            this.sourceRect = new Rectangle(0, 0, texture[1].Width, texture[1].Height);

            center = new Vector2(texture[1].Width / 2f, texture[1].Height / 2f);
        }

        public void Update()
        {
            ms = Mouse.GetState();

            position.X = ms.X;
            position.Y = ms.Y;

            rotation += rotationRate;

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.Additive);

            spriteBatch.Draw(texture[1], position, sourceRect, Color.White, 0, center, 1, SpriteEffects.None, 0);
            spriteBatch.Draw(texture[0], position, sourceRect, Color.White, rotation, center, 1, SpriteEffects.None, 0);

            spriteBatch.End();

        }


    }
}
