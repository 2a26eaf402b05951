using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bubblezoid
{
    class MenuButton
    {
        Menu menu;
        int buttonID;
        Texture2D texture;
        public Vector2 position;

        MouseState ms;

        bool bPressed = false;
        bool bFlipped = false;

        Vector2 center = new Vector2(10, 10);
        Rectangle rect = new Rectangle(0, 0, 20, 20);
        float rotation = 0;
        float scale = 1;

        Color[] buttonColor;
        int colorID = 0;

        public MenuButton(Menu menuOwner, int myID, Vector2 myPos, bool bTexFlipped)
        {
            texture = Game1.Content.Load<Texture2D>(@"content\textures\arrow");

            menu = menuOwner;

            buttonID = myID;
            position = myPos;
            bFlipped = bTexFlipped;

            buttonColor = new Color[3];
            buttonColor[0] = Color.DarkOrange;
            buttonColor[1] = Color.OrangeRed;
            buttonColor[2] = Color.YellowGreen;
        }
        public void Update()
        {
            // Checking for mouse clicks on the buttons
            ms = Mouse.GetState();
            if (ms.LeftButton == ButtonState.Pressed)
            {
                if (MouseOver() == true && bPressed == false)
                {
                    bPressed = true;
                    PressButton();
                }
            }
            else if (ms.LeftButton == ButtonState.Released)
            {
                if (bPressed == true)
                    bPressed = false;
            }

            // Choosing the current color for the current button (Normal/Mousover/Pressed)
            if (bPressed == true)
                colorID = 2;
            else if (MouseOver() == true)
            {
                if(colorID == 0)
                    Game1.SoundManager.RandomBubble();

                colorID = 1;
            }
            else
                colorID = 0;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Arrows to the right, draw flipped
            if (bFlipped == true)
                spriteBatch.Draw(texture, position, rect, buttonColor[colorID], rotation, center, scale, SpriteEffects.FlipHorizontally, 0);

            // Arrows to the left, draw normal
            else
                spriteBatch.Draw(texture, position, rect, buttonColor[colorID], rotation, center, scale, SpriteEffects.None, 0);
        }

        public bool MouseOver()
        {
            if (ms.X >= position.X - (texture.Width / 2f) && ms.X <= position.X + (texture.Width / 2f))
                if (ms.Y >= position.Y - (texture.Height / 2f) && ms.Y <= position.Y + (texture.Height / 2f))
                    return true;
            return false;
        }

        public void PressButton()
        {
            Game1.SoundManager.RandomBubble();
            switch (buttonID)
            {
                case 0:
                    menu.scoresGametype--;
                    if (menu.scoresGametype == -1)
                        menu.scoresGametype = menu.gametype.Count - 1;
                    break;

                case 1:
                    menu.scoresGametype++;
                    if (menu.scoresGametype == menu.gametype.Count)
                        menu.scoresGametype = 0;
                    break;

                case 2:
                    menu.scoresDifficulty--;
                    if (menu.scoresDifficulty == -1)
                        menu.scoresDifficulty = menu.difficulty.Count - 1;
                    break;

                case 3:
                    menu.scoresDifficulty++;
                    if (menu.scoresDifficulty == menu.difficulty.Count)
                        menu.scoresDifficulty = 0;
                    break;
            }

            // Reload HighScores
#if XBOX
            menu.Get360Scores();
#else
            menu.GetHostIP();
            menu.GetWebScores();
#endif
        }
    }
}
