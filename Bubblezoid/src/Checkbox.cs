/*
 * Draws a captioned on/off box and flips it on a fresh left click over it or a fresh press of
 * player one's Y button. Game1.bUsingGamepad decides each frame which device Update polls. Toggle
 * flips Checked, plays a bubble sound and copies the state into the global Game1.bUseShader. Draw
 * shows the checked or unchecked texture, or a controller button icon in gamepad mode.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Nuclex.Fonts;
using Microsoft.Xna.Framework;

namespace Bubblezoid
{
    class Checkbox
    {
        private Texture2D[] texture;
        private Vector2 position;
        private Vector2 mousePos = Vector2.Zero;
        private Vector2 textPos = Vector2.Zero;
        private Rectangle rect;
        private Vector2 center;
        private MouseState ms;
        private Color color = Color.White;
        private float rotation = 0;
        private BitmapFont font;
        Rectangle buttonRect = new Rectangle(32, 32, 32, 32);
        Vector2 buttonCenter = new Vector2(16, 16);
        public string Text = "Checkbox";
        public bool Checked = false;
        private bool bLMBDown = false;
        private bool bYButtonDown = false;
        private GamePadState gs;
        

        // Constructor
        public Checkbox(Vector2 location, string text)
        {
            position = location;
            Text = text;
            texture = new Texture2D[3];
            texture[0] = Game1.Content.Load<Texture2D>(@"content\textures\checkbox_unchecked");
            texture[1] = Game1.Content.Load<Texture2D>(@"content\textures\checkbox_checked");
            texture[2] = Game1.Content.Load<Texture2D>(@"content\textures\xboxButtons");
            rect = new Rectangle(0, 0, 16, 16);
            center = new Vector2(8, 8);
            font = Game1.Content.Load<BitmapFont>("content/fonts/arialblack");
            // Puts the caption to the left by 1.3 times its measured width and 5 pixels lower: a
            // 100-pixel caption with the box at x 300 starts at x 170.
            textPos = position - new Vector2(font.MeasureString(Text).Width * 1.3f, -5);
        }

        // Update
        public void Update()
        {
            if (Game1.bUsingGamepad) CheckXBoxInput();
            else CheckPCInput();

        }

        private void CheckPCInput()
        {
            ms = Mouse.GetState();
            mousePos = new Vector2(ms.X, ms.Y);

            if (ms.LeftButton == ButtonState.Pressed)
            {
                // The flag is set on any fresh press, even one off the box, and clears only on
                // release. A held button toggles once, and dragging onto the box with the button
                // held never toggles.
                if (!bLMBDown)
                {
                    if (isMouseOver()) Toggle();
                    bLMBDown = true;
                }
            }
            else
            {
                if (bLMBDown) bLMBDown = false;
            }
        }

        private void CheckXBoxInput()
        {
            gs = GamePad.GetState(PlayerIndex.One);

            // Any fresh Y press toggles, wherever the box is on screen.
            if (gs.Buttons.Y == ButtonState.Pressed)
            {
                if (!bYButtonDown)
                {
                    bYButtonDown = true;
                    Toggle();
                }
            }
            else
            {
                if (bYButtonDown) bYButtonDown = false;
            }
        }

        #region Methods
        public void Toggle()
        {
            if (Checked == false) Checked = true;
            else if (Checked == true) Checked = false;
            Game1.SoundManager.RandomBubble();
            // Every Checkbox instance writes this same global flag, so the last one toggled
            // decides it.
            Game1.bUseShader = Checked;
        }

        public bool isMouseOver()
        {
            // Bounds are exclusive and reach rect.Width and rect.Height past position on each
            // side. With the box at (100,100), whole-pixel X and Y from 85 to 115 hit. mousePos is
            // refreshed only by CheckPCInput.
            if (mousePos.X > position.X - rect.Width && mousePos.X < position.X + rect.Width)
            {
                if (mousePos.Y > position.Y - rect.Height && mousePos.Y < position.Y + rect.Height)
                    return true;
            }
            return false;
        }
        #endregion

        // Draw
        public void Draw(SpriteBatch spriteBatch)
        {
            font.DrawString(textPos, Text, Color.White);

            if (!Game1.bUsingGamepad)
            {
                if (Checked == false)
                    spriteBatch.Draw(texture[0], position, rect, color, rotation, center, 1, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(texture[1], position, rect, color, rotation, center, 1, SpriteEffects.None, 0);
            }
            else
            {
                // Takes the 32 by 32 cell at (32,32) from the button sheet, centres it on position
                // and scales it to 24 pixels.
                spriteBatch.Draw(texture[2], position, buttonRect, color, rotation, buttonCenter, 0.75f, SpriteEffects.None, 0);
            }
        }

    }
}
