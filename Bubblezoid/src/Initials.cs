/*
 * Lets the player enter three characters for a new high score and submits them as a name. Update
 * chooses gamepad or keyboard input each frame. Each direction is edge-triggered through a
 * held-flag, so holding a key steps only once until it is released. Up and down cycle the selected
 * slot through a 29-entry character list and wrap at both ends. Left and right move the selection
 * between the three slots, with white marking the selected slot and gold the others. Confirming
 * builds the name and hands it to the menu once.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Nuclex.Fonts;

namespace Bubblezoid
{
    class Initials
    {
        SpriteBatch spriteBatch;
        Texture2D initialsBackground;

        Vector2 backgroundPos;

        BitmapFont font;

        string[] charList = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", ".", "-", " " };

        /// <summary>
        /// Each entry indexes charList and starts at 0, so the name begins as "AAA".
        /// </summary>
        int[] letters = new int[3];//string of characters, represents 3 alphabet characters that will represent the current highscore

        int currentLetter = 0;

        /// <summary>
        /// Set on the first confirm and never cleared here, so Submit runs at most once per
        /// instance.
        /// </summary>
        bool bSubmit = false;

        /// <summary>
        /// The first slot starts selected, matching currentLetter = 0.
        /// </summary>
        Color[] letterColor = new Color[] { Color.White, Color.Gold, Color.Gold };

        bool bDownKey = false;
        bool bUpKey = false;
        bool bLeftKey = false;
        bool bRightKey = false;

        #region Constructor

        public Initials()
        {
            spriteBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);

            initialsBackground = Game1.Content.Load<Texture2D>(@"content\textures\newhighscore");

            // Centres the background on an 800×600 screen.
            backgroundPos = new Vector2(800 / 2 - (initialsBackground.Width / 2f), 600 / 2 - (initialsBackground.Height / 2f));

            font = Game1.Content.Load<BitmapFont>(@"content\fonts\arialblacklarge");
        }
        #endregion
        #region Update

        public void Update()
        {
            if (Game1.bUsingGamepad)
                CheckXBoxInput();
            else
                CheckPCInput();
        }

        void CheckPCInput()
        {
            KeyboardState kbs = Keyboard.GetState();

            // Up lowers the index, so from "A" it wraps to the last entry, while down moves "A" to
            // "B".
            if ( kbs.IsKeyDown(Keys.W) || kbs.IsKeyDown(Keys.Up))
            {
                if (!bUpKey)
                {
                    bUpKey = true;
                    MoveLetterDown();
                }
            }
            else
            {
                if (bUpKey)
                    bUpKey = false;
            }

            if (kbs.IsKeyDown(Keys.S) || kbs.IsKeyDown(Keys.Down))
            {
                if (!bDownKey)
                {
                    bDownKey = true;
                    MoveLetterUp();
                }
            }
            else
            {
                if (bDownKey)
                    bDownKey = false;
            }

            if (kbs.IsKeyDown(Keys.A) || kbs.IsKeyDown(Keys.Left))
            {
                if (!bLeftKey)
                {
                    bLeftKey = true;
                    PreviousLetter();
                }
            }
            else
			{
                if (bLeftKey)
                    bLeftKey = false;
			}
			

            if (kbs.IsKeyDown(Keys.D) || kbs.IsKeyDown(Keys.Right))
            {
                if (!bRightKey)
                {
                    bRightKey = true;
                    NextLetter();
                }
            }
            else
            {
                if (bRightKey)
                    bRightKey = false;
            }

            // Enter is edge-triggered only through bSubmit, which is never reset, so a held or
            // repeated Enter has no further effect.
            if (kbs.IsKeyDown(Keys.Enter))
            {
                if (!bSubmit)
                {
                    bSubmit = true;
                    Submit();
                }
            }
        }

        void CheckXBoxInput()
        {
            GamePadState gpState = GamePad.GetState(PlayerIndex.One);

			//move up
            if (gpState.ThumbSticks.Left.Y > 0.5f || gpState.DPad.Up == ButtonState.Pressed)
            {
                if (!bUpKey)
                {
                    bUpKey = true;
                    MoveLetterDown();
                }
            }
            else
			{
                if (bUpKey)
                    bUpKey = false;
			}
			
			//Move down
            if (gpState.ThumbSticks.Left.Y < -0.5f || gpState.DPad.Down == ButtonState.Pressed)
            {
                if (!bDownKey)
                {
                    bDownKey = true;
                    MoveLetterUp();
                }
            }
            else
			{
                if (bDownKey)
                    bDownKey = false;
			}
			
			//move left
            if (gpState.ThumbSticks.Left.X < -0.5f || gpState.DPad.Left == ButtonState.Pressed)
            {
                if (!bLeftKey)
                {
                    bLeftKey = true;
                    PreviousLetter();
                }
            }
            else
			{
                if (bLeftKey)
                    bLeftKey = false;
			}
			
			//move right
            if (gpState.ThumbSticks.Left.X > 0.5f || gpState.DPad.Right == ButtonState.Pressed)
            {
                if (!bRightKey)
                {
                    bRightKey = true;
                    NextLetter();
                }
            }
            else
			{
                if (bRightKey)
                    bRightKey = false;
			}
            //submit
			if (gpState.Buttons.A == ButtonState.Pressed || gpState.Buttons.Start == ButtonState.Pressed)
			{
				if (!bSubmit)
				{
					bSubmit = true;
					Submit();
                }
			}
			
        }

        #endregion

        void MoveLetterUp()
        {
            letters[currentLetter]++;

            // Wraps past the end, so the last entry, index 28, steps back to index 0, "A".
            if (letters[currentLetter] > charList.Length - 1)
                letters[currentLetter] = 0;
        }

        void MoveLetterDown()
        {
            letters[currentLetter]--;

            if (letters[currentLetter] < 0)
                letters[currentLetter] = charList.Length - 1;
        }

        /// <summary>
        /// The selection wraps from the first slot to the third. The old slot turns gold before the
        /// index moves, and the new slot turns white after.
        /// </summary>
        void PreviousLetter()
        {
            letterColor[currentLetter] = Color.Gold;
            currentLetter--;

            if (currentLetter < 0)
                currentLetter = 2;

            letterColor[currentLetter] = Color.White;

        }

        void NextLetter()
        {
            letterColor[currentLetter] = Color.Gold;
            currentLetter++;

            if (currentLetter > 2)
                currentLetter = 0;

            letterColor[currentLetter] = Color.White;
        }

        #region Draw

        public void Draw()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(initialsBackground, backgroundPos, Color.White);
            spriteBatch.End();

            DrawLetters();

        }

        void DrawLetters()
        {
            // The three letters sit 40 pixels apart around the screen centre at y 340. Each is
            // offset by half the width of "0", not of the letter drawn.
            font.DrawString(new Vector2(800 / 2 - 40 - (font.MeasureString("0").Width / 2f), 340), charList[letters[0]], letterColor[0]);

            font.DrawString(new Vector2((800 / 2) - (font.MeasureString("0").Width / 2f), 340), charList[letters[1]], letterColor[1]);

            font.DrawString(new Vector2(800 / 2 + 40 - (font.MeasureString("0").Width / 2f), 340), charList[letters[2]], letterColor[2]);


        }

        #endregion

        #region Final Submit

        void Submit()
        {
            // Indices {2, 0, 27} give the name "CA-".
            string name = charList[letters[0]] + charList[letters[1]] + charList[letters[2]];
            Game1.menu.bShowScores = true;
            Game1.menu.SubmitScore360(name);
        }
        #endregion


    }
}
