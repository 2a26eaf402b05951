/*
 * Runs the title menu: a cursor that can be driven by gamepad or mouse, the game mode and
 * difficulty settings, a rules screen, and a Top 10 table kept as text files in console storage.
 * Update is called each frame. It reads the pad, eases the selection box toward its target row,
 * updates the score-screen buttons and any Initials entry, and polls for a pending save. Draw then
 * renders whichever screen the bShowScores and bShowRules flags pick. A high score takes this
 * path: Open, then Get360Scores, then CheckHighscore, which creates Initials. SubmitScore360 then
 * starts an async device pick, CheckForDevice finishes it, and Save360Scores writes the file and
 * reloads it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Nuclex.Fonts;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;
using System.IO;

namespace Bubblezoid
{
    /// <summary>
    /// Game1 owns this menu and passes itself in. The main-menu screen and the score screen read
    /// pad input through one shared set of edge flags and one pad state.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Index into item, kept from 0 to item.Count - 1; SelectItem and the left/right handlers
        /// switch on it.
        /// </summary>
        int currentItem = 0;
        /// <summary>
        /// Settings used for the next game. They differ from scoresDifficulty and scoresGametype,
        /// which only choose which Top 10 file is shown and saved.
        /// </summary>
        public int currentDifficulty = 0;
        public int currentGametype = 0;

        public int scoresDifficulty = 0;
        public int scoresGametype = 0;

        /// <summary>
        /// Menu labels in row order; indices 1 and 2 are rewritten by SetGametype and
        /// SetDifficulty.
        /// </summary>
        List<string> item;
        public List<string> difficulty;
        public List<string> gametype;

        /// <summary>
        /// Two pairs of score-screen arrows: 0 and 1 form the game-type row, 2 and 3 the difficulty
        /// row.
        /// </summary>
        MenuButton[] button;

        private BitmapFont itemFont;
        private BitmapFont scoresFont;
        BitmapFont titleFont;

        SpriteBatch spriteBatch;
        SpriteBatch overlayBatch;

        private Vector2 selectionPos;
        private Vector2 newSelectionPos;

        private Texture2D selectionTex;
        private Texture2D scoreContainerTex;
        private Texture2D xboxButtonsTex;

        /// <summary>
        /// Y of the first menu row. Rows are itemDistance apart, so row i sits at 170 + 50*i.
        /// </summary>
        private float MenuPosY = 170f;
        float itemDistance = 50f;

        float scoresPosY = 210;
        float scoresDistance = 30;
        
        /// <summary>
        /// Edge flags: an action fires only on the frame a direction or button first goes down, and
        /// the flag clears when it is let go.
        /// </summary>
        bool bUpPressed = false;
        bool bDownPressed = false;
        bool bLeftPressed = false;
        bool bRightPressed = false;
        /// <summary>
        /// Public so Open can set it, which stops an A press still held from the last screen from
        /// choosing an item.
        /// </summary>
        public bool bEnterPressed = false;

        /// <summary>
        /// Fraction of the remaining gap that the selection box covers each frame.
        /// </summary>
        float moveFactor = 0.3f;

        public bool bVisible = true;

        public bool bShowScores = false;
        public bool bShowRules = false;

        /// <summary>
        /// Hit boxes for mouse picking, one per item in the same order, built once in the
        /// constructor.
        /// </summary>
        List<Rectangle> selectionSurface;

        Game1 myGame;

        bool bOverBack = false;

        Point oldMousePos = Point.Zero;

        Rectangle xboxButtonRect = new Rectangle(32, 0, 32, 32);
        Vector2 xboxButtonCenter = new Vector2(16, 16);

        /// <summary>
        /// Whether the last score load reached a storage device; false when the player cancels
        /// device selection.
        /// </summary>
        bool bConnected = false;

        public List<Scores> highscores;

        /// <summary>
        /// Device kept from the first successful pick, so later loads skip the selection guide.
        /// </summary>
        StorageDevice storageDevice;
        /// <summary>
        /// Handle of the async device guide started by SubmitScore360, polled by CheckForDevice.
        /// </summary>
        IAsyncResult result;
        Boolean bFetchingScores = false;
        /// <summary>
        /// True from SubmitScore360 until the device guide completes; while set, Update polls
        /// CheckForDevice each frame.
        /// </summary>
        bool GameSaveRequested = false;
        /// <summary>
        /// Name entry shown after a qualifying score. While it is non-null, pad navigation and the
        /// score-screen buttons are ignored, and Back discards it.
        /// </summary>
        Initials initials = null;

        GamePadState gs;
        /// <summary>
        /// Selected score-screen row for the pad: 0 is game type, 1 is difficulty.
        /// </summary>
        int currentXBoxScoreItem = 0;

        public Menu(Game1 game)
        {
            myGame = game;

            highscores = new List<Scores>();

            titleFont = Game1.Content.Load<BitmapFont>("Content/Fonts/airlock");
            itemFont = Game1.Content.Load<BitmapFont>("Content/Fonts/arialblack");
            scoresFont = Game1.Content.Load<BitmapFont>("Content/Fonts/tahoma");

            this.spriteBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            this.overlayBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);

            selectionTex = Game1.Content.Load<Texture2D>(@"content\\textures\\selection");
            // Centres the box on x = 400 and sets it at MenuPosY - 5 = 165, the same Y the pad
            // handlers give row 0.
            selectionPos = new Vector2(400 - (selectionTex.Width / 2f), MenuPosY - 5);

            newSelectionPos = selectionPos;

            // The array is sized to hold exactly these four buttons, and the score-screen code
            // indexes them 0 to 3 directly.
            button = new MenuButton[4];
            button[0] = new MenuButton(this, 0, new Vector2(320,120), true);
            button[1] = new MenuButton(this, 1, new Vector2(480, 120), false);

            button[2] = new MenuButton(this, 2, new Vector2(340, 160), true);
            button[3] = new MenuButton(this, 3, new Vector2(460, 160), false);

            scoreContainerTex = Game1.Content.Load<Texture2D>(@"content\\textures\\score_container");

            xboxButtonsTex = Game1.Content.Load<Texture2D>(@"content\\textures\\xboxButtons");

            gametype = new List<string>();
            gametype.Add("Classic");
            gametype.Add("Time Attack");

            difficulty = new List<string>();
            difficulty.Add("Easy");
            difficulty.Add("Normal");
            difficulty.Add("Hard");

            // Order matters: SelectItem and the pad handlers treat index 0 as Start, 1 as Mode, 2
            // as Difficulty, 3 as Top 10, 4 as How to Play and 5 as Exit.
            item = new List<string>();
            item.Add("Start");
            item.Add("Mode: Classic");
            item.Add("Difficulty: Easy");
            item.Add("Top 10");
            item.Add("How to Play");
            item.Add("Exit");

            selectionSurface = new List<Rectangle>();

            game.IsMouseVisible = true;

            // Each hit box is centred on x = 400, starts 10 above its row and is 20 taller than
            // the label. Widths come from the labels at construction time.
            for (int i = 0; i < item.Count; i++)
                selectionSurface.Add(new Rectangle((int)(400 - itemFont.MeasureString(item[i]).Width / 2f), (int)(MenuPosY - 10f + (itemDistance * i)), (int)(itemFont.MeasureString(item[i]).Width), (int)(itemFont.MeasureString(item[i]).Height + 20)));
        }

        /// <summary>
        /// Pad input is handled first, so flag changes from it (such as Back closing the scores)
        /// already apply to the rest of this frame.
        /// </summary>
        public void Update()
        {
            CheckXBoxInput();

            if (bVisible)
            {
                if (!myGame.IsMouseVisible)
                {
                    myGame.IsMouseVisible = true;
                }
            }

            if (!bShowScores && !bShowRules)
            {
                // Eases the box toward its target. With a 50 px gap it moves 15, then 10.5, then
                // 7.35, and so on, until it is within 1 px. It then snaps exactly onto the target.
                // A zero target is treated as no target.
                if ((newSelectionPos != Vector2.Zero) && (Vector2.Distance(selectionPos, newSelectionPos) > 1f))
                {
                    if (newSelectionPos.Y > selectionPos.Y)
                        selectionPos.Y += (Vector2.Distance(selectionPos, newSelectionPos)) * moveFactor;
                    else
                        selectionPos.Y -= (Vector2.Distance(selectionPos, newSelectionPos)) * moveFactor;

                    
                }
                else
                {
                    if (selectionPos != newSelectionPos)
                    {
                        selectionPos = newSelectionPos;
                    }
                }
            }
            else
            {
                // Score-screen arrows only react while no name is being entered.
                if (initials == null)
                {
                    foreach (MenuButton menuButton in button)
                    {
                        menuButton.Update();
                    }
                }
            }

            if (initials != null)
            {
                initials.Update();
            }

            if (GameSaveRequested)
                CheckForDevice();
        }

        /// <summary>
        /// Polls player one's pad. A stick past 0.5, or the matching D-pad direction, counts as a
        /// press.
        /// </summary>
        private void CheckXBoxInput()
        {
            gs = GamePad.GetState(PlayerIndex.One);

            // Back or B leaves rules, scores or name entry. Because the flags clear here, the
            // main-menu branch below already runs this frame.
            if (bShowScores || bShowRules || initials != null)
            {
                if (gs.Buttons.B == ButtonState.Pressed || gs.Buttons.Back == ButtonState.Pressed)
                {
                    Game1.SoundManager.RandomBubble();

                    this.bShowRules = false;
                    this.bShowScores = false;

                    initials = null;
                }
            }

            // Score screen: up and down switch between the two button rows, and left and right
            // press the left or right arrow of the selected row.
            if(this.bShowScores && this.initials == null)
            {
                if (gs.ThumbSticks.Left.Y > 0.5f || gs.DPad.Up == ButtonState.Pressed)
                {
                    if (!bUpPressed)
                    {
                        bUpPressed = true;
                        Game1.SoundManager.RandomBubble();

                        this.currentXBoxScoreItem -= 1;
                        // Only two rows exist, so stepping up from 0 wraps to 1, and stepping down
                        // from 1 wraps to 0.
                        if (this.currentXBoxScoreItem < 0)
                            this.currentXBoxScoreItem = 1;
                    }
                }
                else
                {
                    if (bUpPressed)
                        bUpPressed = false;
                }

                if (gs.ThumbSticks.Left.Y < -0.5f || gs.DPad.Down == ButtonState.Pressed)
                {
                    if (!bDownPressed)
                    {
                        bDownPressed = true;
                        Game1.SoundManager.RandomBubble();

                        this.currentXBoxScoreItem += 1;
                        if (this.currentXBoxScoreItem > 1)
                            this.currentXBoxScoreItem = 0;
                    }
                }
                else
                {
                    if (bDownPressed)
                        bDownPressed = false;
                }

                if (gs.ThumbSticks.Left.X < -0.5f || gs.DPad.Left == ButtonState.Pressed)
                {
                    if (!bLeftPressed)
                    {
                        Debug.WriteLine("Pressing Left");
                        bLeftPressed = true;
                        Game1.SoundManager.RandomBubble();

                        if (this.currentXBoxScoreItem == 0)
                            this.button[0].PressButton();
                        else
                            this.button[2].PressButton();
                    }
                }
                else
                {
                    if (bLeftPressed)
                        bLeftPressed = false;
                }

                if (gs.ThumbSticks.Left.X > 0.5f || gs.DPad.Right == ButtonState.Pressed)
                {
                    if (!bRightPressed)
                    {
                        bRightPressed = true;
                        Game1.SoundManager.RandomBubble();

                        if (this.currentXBoxScoreItem == 0)
                            this.button[1].PressButton();
                        else
                            this.button[3].PressButton();
                    }
                }
                else
                {
                    if (bRightPressed)
                        bRightPressed = false;
                }
            }
            else if (!bShowRules && !bShowScores && initials == null)
            {
                // Main menu: up and down move currentItem with wraparound and set the box target.
                // From row 0, up goes to row 5, whose target is 170 + 250 - 5 = 415.
                if (gs.ThumbSticks.Left.Y > 0.5f || gs.DPad.Up == ButtonState.Pressed)
                {
                    if (!bUpPressed)
                    {
                        Game1.SoundManager.RandomBubble();
                        bUpPressed = true;
                        currentItem--;
                        if (currentItem < 0) 
                            currentItem = item.Count - 1;
                        newSelectionPos.Y = MenuPosY + (itemDistance * currentItem) - 5;
                    }
                }
                else
                {
                    if (bUpPressed)
                        bUpPressed = false;
                }

                if (gs.ThumbSticks.Left.Y < -0.5f || gs.DPad.Down == ButtonState.Pressed)
                {
                    if (!bDownPressed)
                    {
                        Game1.SoundManager.RandomBubble();
                        bDownPressed = true;
                        currentItem++;
                        if (currentItem > (item.Count - 1)) 
                            currentItem = 0;
                        newSelectionPos.Y = MenuPosY + (itemDistance * currentItem) - 5;
                    }
                }
                else
                {
                    if (bDownPressed)
                        bDownPressed = false;
                }

                if (gs.ThumbSticks.Left.X < -0.5f || gs.DPad.Left == ButtonState.Pressed)
                {
                    if (!bLeftPressed)
                    {
                        Game1.SoundManager.RandomBubble();
                        bLeftPressed = true;
                        // Left and right only change values on the Mode and Difficulty rows; other
                        // rows ignore them.
                        switch (currentItem)
                        {
                            case 1:
                                SetGametype(currentGametype - 1);
                                break;

                            case 2:
                                SetDifficulty(currentDifficulty - 1);
                                break;
                        }

                    }
                }
                else
                {
                    if (bLeftPressed)
                        bLeftPressed = false;
                }

                if (gs.ThumbSticks.Left.X > 0.5f || gs.DPad.Right == ButtonState.Pressed)
                {
                    if (!bRightPressed)
                    {
                        Game1.SoundManager.RandomBubble();
                        bRightPressed = true;

                        switch (currentItem)
                        {
                            case 1:
                                SetGametype(currentGametype + 1);
                                break;

                            case 2:
                                SetDifficulty(currentDifficulty + 1);
                                break;
                        }
                    }
                }
                else
                {
                    if (bRightPressed)
                        bRightPressed = false;
                }

                // A activates the highlighted item once per press.
                if (gs.Buttons.A == ButtonState.Pressed)
                {
                    if (!bEnterPressed)
                    {
                        Game1.SoundManager.RandomBubble();
                        bEnterPressed = true;

                        SelectItem();
                    }
                }
                else
                {
                    if (bEnterPressed)
                        bEnterPressed = false;
                }
            }
        }

        /// <summary>
        /// Wraps out-of-range values: with three difficulties, 3 becomes 0 and -1 becomes 2. It
        /// then relabels menu row 2 to match.
        /// </summary>
        private void SetDifficulty(int newDifficulty)
        {
            if (newDifficulty > difficulty.Count - 1)
                currentDifficulty = 0;           
            else if (newDifficulty < 0)
                currentDifficulty = difficulty.Count - 1;
            else
                currentDifficulty = newDifficulty;

            item[2] = "Difficulty: " + difficulty[currentDifficulty];
        }

        /// <summary>
        /// Same wraparound as SetDifficulty over the two game types, relabelling row 1.
        /// </summary>
        private void SetGametype(int newGametype)
        {
            if (newGametype > gametype.Count - 1)
                currentGametype = 0;
            else if (newGametype < 0)
                currentGametype = gametype.Count - 1;
            else
                currentGametype = newGametype;

            item[1] = "Mode: " + gametype[currentGametype];
        }

        private void SetScoresGametype(int newGametype)
        {
            scoresGametype = newGametype;
        }

        private void SetScoresDifficulty(int newDifficulty)
        {
            scoresDifficulty = newDifficulty;
        }

        /// <summary>
        /// The overlay batch is additive, so the selection box, score containers and pad icon glow
        /// over the background. Initials draws after both batches have ended.
        /// </summary>
        public void Draw()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            overlayBatch.Begin(SpriteBlendMode.Additive);

            if (bShowScores)
            {
                DrawScoresControls(overlayBatch);
                DrawScores(overlayBatch);
                DrawBackButton(overlayBatch);
            }
            else if (bShowRules)
            {
                DrawBackButton(overlayBatch);
            }
            else
            {
                DrawSelectionBox(overlayBatch);
                DrawItems();
            }

            overlayBatch.End();
            spriteBatch.End();

            if (initials != null)
                initials.Draw();
        }

        /// <summary>
        /// Rows start at y = 210 and step 30, so the tenth row is at 480. Name, score and date sit
        /// at x = 200, 300 and 400, and the container is drawn 15 left of and 20 above each row.
        /// </summary>
        private void DrawScores(SpriteBatch spriteBatch)
        {
            titleFont.DrawString(new Vector2(400 - titleFont.MeasureString("TOP 10 HIGHSCORES").Width / 2, 85), "TOP 10 HIGHSCORES", Color.WhiteSmoke);

            if (bFetchingScores)
            {
                scoresFont.DrawString(new Vector2(220, scoresPosY), "Accessing scores database..", Color.White);
            }
            else
            {
                // bConnected is false only when device selection was cancelled, so this message
                // covers that case.
                if (bConnected)
                {
                    int row = 0;
                    foreach (Scores highscore in highscores)
                    {
                        Vector2 position = new Vector2(200, scoresPosY + (scoresDistance * row++));

                        spriteBatch.Draw(scoreContainerTex, position - new Vector2(15, 20), Color.White);

                        scoresFont.DrawString(position, highscore.name, Color.White);
                        scoresFont.DrawString(position + new Vector2(100, 0), highscore.score.ToString(), Color.White);
                        scoresFont.DrawString(position + new Vector2(200, 0), highscore.timestamp, Color.White);
                    }
                }
                else
                {

                    scoresFont.DrawString(new Vector2(400 - scoresFont.MeasureString("Unable to connect to the database.").Width / 2, 200), "Unable to connect to the database.", Color.White);
                }
            }
        }

        private void DrawScoresControls(SpriteBatch spriteBatch)
        {
            foreach (MenuButton menuButton in button)
            {
                menuButton.Draw(spriteBatch);
            }

            // Centres each label between its pair of arrows. For the game-type row the buttons sit
            // at 320 and 480, so the text is centred on x = 400.
            Vector2 gametypePos = new Vector2(button[0].position.X + ((button[1].position.X - button[0].position.X) / 2) - itemFont.MeasureString(gametype[scoresGametype]).Width / 2, button[0].position.Y + 5);
            Vector2 difficultyPos = new Vector2(button[2].position.X + ((button[3].position.X - button[2].position.X) / 2) - itemFont.MeasureString(difficulty[scoresDifficulty]).Width / 2, button[2].position.Y + 5);

            // With a pad, the selected row is drawn in gold so the player can see which row left
            // and right will change.
            if (Game1.bUsingGamepad)
            {
                if (currentXBoxScoreItem == 0)
                {
                    itemFont.DrawString(gametypePos, gametype[scoresGametype], Color.Gold);
                    itemFont.DrawString(difficultyPos, difficulty[scoresDifficulty], Color.White);
                }
                else
                {
                    itemFont.DrawString(gametypePos, gametype[scoresGametype], Color.White);
                    itemFont.DrawString(difficultyPos, difficulty[scoresDifficulty], Color.Gold);
                }
            }
            else
            {
                itemFont.DrawString(gametypePos, gametype[scoresGametype], Color.White);
                itemFont.DrawString(difficultyPos, difficulty[scoresDifficulty], Color.White);
            }
        }

        private void DrawSelectionBox(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(selectionTex, selectionPos, Color.LightSkyBlue);
        }

        private void DrawItems()
        {
            foreach (string str in item)
            {
                // Row Y comes from the label's position in the list. Text is drawn 20 below
                // MenuPosY + 50*i, inside the box placed at MenuPosY + 50*i - 5.
                Vector2 pos = new Vector2(400 - (itemFont.MeasureString(str).Width / 2f), MenuPosY + 20 + (itemDistance * item.IndexOf(str)));

                itemFont.DrawString(pos, str, Color.White);            
            }
        }

        /// <summary>
        /// Mouse users get a "Back" label at y = 520. Pad users get the button icon from the
        /// texture's second 32 px cell, drawn at three-quarter scale around its centre.
        /// </summary>
        private void DrawBackButton(SpriteBatch spriteBatch)
        {
            if (!Game1.bUsingGamepad)
            {
                itemFont.DrawString(new Vector2(400 - itemFont.MeasureString("Back").Width / 2, 520), "Back", Color.White);

                if (bOverBack)
                    spriteBatch.Draw(selectionTex, new Vector2(400 - selectionTex.Width / 2, 495), Color.LightSkyBlue);
            }
            else
            {
                spriteBatch.Draw(xboxButtonsTex, new Vector2(185, 520), this.xboxButtonRect, Color.White, 0, xboxButtonCenter, 0.75f, SpriteEffects.None, 0);

                itemFont.DrawString(new Vector2(210, 525), "Back", Color.White);
            }
        }

        /// <summary>
        /// Returns the index of the first item whose widened hit box contains the mouse, or -1 when
        /// none does or the score screen is up.
        /// </summary>
        public int SelectedItem(Point mousePos)
        {
            if (!bShowScores)
            {
                foreach (Rectangle rect in selectionSurface)
                {
                    if (isInside(new Vector2(mousePos.X, mousePos.Y), rect))
                    {
                        
                        return selectionSurface.IndexOf(rect);
                    }
                }
            }

            return -1;

        }

        public bool bIsOverItem()
        {
            return false;
        }

        /// <summary>
        /// Horizontally the box is widened by 100 px on each side, so a point at rect.X - 50 still
        /// counts. All four tests are strict, so points on an edge are outside.
        /// </summary>
        public bool isInside(Vector2 position, Rectangle rect)
        {
            if (position.X > rect.X - 100)
            {
                if (position.X < rect.X + (rect.Width + 100))
                {
                    if (position.Y > rect.Y)
                    {
                        if (position.Y < rect.Y + rect.Height)
                        {
                            
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called when returning to the menu. If a finished game is waiting for a score check, this
        /// loads the table, which leads to CheckHighscore.
        /// </summary>
        public void Open()
        {
            this.bEnterPressed = true;
            myGame.IsMouseVisible = true;
            this.bVisible = true;

            if (Game1.bCheckHighscore)
            {
                Get360Scores();
            }
        }

        public void Close()
        {
            this.bVisible = false;
        }

        /// <summary>
        /// Start launches a game and hides the menu. Mode and Difficulty step forward with
        /// wraparound. Top 10 opens and loads the score table, How to Play opens the rules, and
        /// Exit raises the game's exit flag.
        /// </summary>
        public void SelectItem()
        {
            Game1.SoundManager.RandomBubble();

            switch (currentItem)
            {
                case 0: myGame.StartGame();
                        Close();
                        break;

                case 1: SetGametype(currentGametype + 1);
                        break;

                case 2: SetDifficulty(currentDifficulty + 1);
                        break;

                case 3: this.bShowScores = true;
                        Get360Scores();
                        break;

                case 4: this.bShowRules = true;
                        break;

                case 5: Game1.bExitGame = true;
                        break;
            }
        }

        /// <summary>
        /// Loads the table for the current scores game type and difficulty. Its file name is built
        /// from those two indices, so the file for Classic on Hard is scores_0_2.txt.
        /// </summary>
        public void Get360Scores()
        {
            highscores.Clear();
            bConnected = true;

            //OPEN/SELECT STORAGE DEVICE

            if (storageDevice == null)
            {
                // Shows the device guide only when no device has been chosen yet.
                storageDevice = StorageDevice.ShowStorageDeviceGuide();
            }

            // Device selection cancelled
            if (storageDevice == null)
            {
                bConnected = false;
                return;
            }

            StorageContainer container = storageDevice.OpenContainer("Bubblezoid");
            string containerPath = container.Path;

            string filename = Path.Combine(containerPath, "scores_" + scoresGametype + "_" + scoresDifficulty + ".txt");

            // A missing file is first filled with the ten default rows, so a fresh device always
            // shows a full table.
            if (!File.Exists(filename))
            {
                CreateDefaultScores(filename);
            }

            FileStream fileStream = File.OpenRead(filename);
            StreamReader streamReader = new StreamReader(fileStream);

            // Each line must hold name, score and timestamp separated by commas, with spaces
            // trimmed. The second field goes through Convert.ToInt32, so it has to be an integer.
            while (streamReader.Peek() >= 0)
            {
                string textLine = streamReader.ReadLine();
                string[] line = textLine.Split(',');

                for (int i = 0; i < line.Length; i++)
                    line[i] = line[i].Trim();

                Scores score;
                score.name = line[0];
                score.score = Convert.ToInt32(line[1]);
                score.timestamp = line[2];

                highscores.Add(score);
            }

            streamReader.Close();
            fileStream.Close();
            container.Dispose();

            // Runs the pending high-score check only once a table has been loaded, because
            // CheckHighscore compares against its last row.
            if (Game1.bCheckHighscore)
                CheckHighscore();
        }

        /// <summary>
        /// Writes ten rows in descending order, from 10000 down to 500, all stamped with today's
        /// date. The format is the same one Get360Scores parses.
        /// </summary>
        private void CreateDefaultScores(string filename)
        {
            FileStream fileStream = File.Create(filename);
            StreamWriter streamWriter = new StreamWriter(fileStream);

            string time = DateTime.Today.ToString();

            streamWriter.WriteLine("AAA, 10000, " + time);
            streamWriter.WriteLine("AAA, 7500, " + time);
            streamWriter.WriteLine("AAA, 5000, " + time);
            streamWriter.WriteLine("AAA, 4000, " + time);
            streamWriter.WriteLine("AAA, 3000, " + time);
            streamWriter.WriteLine("AAA, 2500, " + time);
            streamWriter.WriteLine("AAA, 2000, " + time);
            streamWriter.WriteLine("AAA, 1500, " + time);
            streamWriter.WriteLine("AAA, 1000, " + time);
            streamWriter.WriteLine("AAA, 500, " + time);

            streamWriter.Close();
            fileStream.Close();
        }

        /// <summary>
        /// The last row is taken as the lowest, since files are written in descending order. A
        /// score must beat it strictly: with 500 lowest, 500 does not qualify and 501 does.
        /// </summary>
        public void CheckHighscore()
        {
            //Check 360 highscores - if score > lowest, then save score

            if (highscores.Count > 0)
            {
                if (Game1.myScore > highscores[highscores.Count - 1].score)
                {
                    initials = new Initials();
                    // Clearing the flag on both paths makes the check run once per finished game,
                    // even though Save360Scores reloads the table later.
                    Game1.bCheckHighscore = false;
                    return;
                }
            }

            if (Game1.bCheckHighscore)
                Game1.bCheckHighscore = false;
        }

        /// <summary>
        /// Expects a non-empty table. The lowest row is replaced by the new entry, and the list is
        /// re-sorted in descending order. With 1000 and 500 at the bottom, a new 1200 removes 500
        /// and sorts into place above 1000.
        /// </summary>
        public void SubmitScore360(string name)
        {
            initials = null;
            bConnected = true;

            highscores.Remove(highscores[highscores.Count - 1]);

            Scores score;
            score.name = name;
            score.score = Game1.myScore;
            score.timestamp = DateTime.Today.ToString();

            highscores.Add(score);
            highscores.Sort(delegate(Scores s1, Scores s2)
                        {
                            return s2.score.CompareTo(s1.score);
                        });

                       
            GameSaveRequested = true;

            // The device pick runs asynchronously; Update keeps calling CheckForDevice until it
            // completes.
            result = StorageDevice.BeginShowStorageDeviceGuide(PlayerIndex.One, null, null);
        }

        /// <summary>
        /// Once the guide finishes, this saves only to a connected device. The request flag clears
        /// either way, so a cancelled pick drops the save but keeps the updated list in memory.
        /// </summary>
        private void CheckForDevice()
        {
            if (GameSaveRequested && result.IsCompleted)
            {
                StorageDevice device = StorageDevice.EndShowStorageDeviceGuide(result);

                if (device != null && device.IsConnected)
                {
                    Save360Scores(device);
                }

                GameSaveRequested = false;
            }
        }

        /// <summary>
        /// Overwrites the current table's file with the in-memory list, then reloads it through
        /// Get360Scores so the screen shows what was stored.
        /// </summary>
        private void Save360Scores(StorageDevice device)
        {
            StorageContainer container = device.OpenContainer("Bubblezoid");

            string containerPath = container.Path;

            string filename = Path.Combine(containerPath, "scores_" + scoresGametype + "_" + scoresDifficulty + ".txt");

            FileStream fileStream = File.Create(filename);
            StreamWriter streamWriter = new StreamWriter(fileStream);


            for (int i = 0; i < highscores.Count; i++)
            {
                streamWriter.WriteLine(highscores[i].name + ", " + highscores[i].score + ", " + highscores[i].timestamp);
            }

            streamWriter.Close();
            fileStream.Close();
            container.Dispose();

            Get360Scores();
        }

        /// <summary>
        /// One table row, written to and read from a line of text as "name, score, timestamp".
        /// </summary>
        public struct Scores
        {
            public string name;
            public int score;
            public string timestamp;
        }
    }
}
