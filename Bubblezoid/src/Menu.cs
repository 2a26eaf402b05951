/*
 * Runs the title screen, the high-score view and the rules view. Each update it reads either mouse
 * and keyboard or the first gamepad, and eases a highlight bar toward the selected item.
 * Game1.StartGame reads currentGametype and currentDifficulty when Start is chosen. After a game,
 * Game1 sets scoresGametype and scoresDifficulty, sets bCheckHighscore and calls Open. Scores come
 * either from an HTTP score server, whose host is first fetched as plain text, or from per-mode
 * text files in a storage container. Both fill highscores and then, while Game1.bCheckHighscore is
 * set, let CheckHighscore compare Game1.myScore with the last entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;
using Nuclex.Fonts;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Net;

namespace Bubblezoid
{
    public class Menu
    {
        /// <summary>
        /// Menu labels. A label's index is the item index used by currentItem, selectionSurface,
        /// DrawItems and the SelectItem switch; SetGametype and SetDifficulty rewrite entries 1 and
        /// 2.
        /// </summary>
        private List<string> item;
        /// <summary>
        /// Order must match Level.Difficulty, because Game1 casts currentDifficulty straight to
        /// that enum; GetWebScores also maps indices 0 to 2 to its query words.
        /// </summary>
        public List<string> difficulty;
        /// <summary>
        /// Order must match Level.GameType, because Game1 casts currentGametype straight to that
        /// enum.
        /// </summary>
        public List<string> gametype;
        /// <summary>
        /// Arrow buttons of the scores screen: 0 and 1 sit either side of the mode label, 2 and 3
        /// either side of the difficulty label, as DrawScoresControls and the gamepad left/right
        /// handling pair them.
        /// </summary>
        private MenuButton[] button;
        private BitmapFont itemFont, scoresFont, titleFont;
        private SpriteBatch spriteBatch, overlayBatch;
        /// <summary>
        /// selectionPos is where the highlight bar is drawn; newSelectionPos is where it is
        /// heading, and Update closes the gap a fraction at a time.
        /// </summary>
        private Vector2 selectionPos, newSelectionPos;
        private Texture2D selectionTex;
        private Texture2D scoreContainerTex;
        private Texture2D xboxButtonsTex;
        /// <summary>
        /// Mouse hit rectangles, one per entry of item, built once in the constructor from the
        /// labels' widths at that moment; they are not rebuilt when SetGametype or SetDifficulty
        /// change a label.
        /// </summary>
        private List<Rectangle> selectionSurface;
        private Game1 myGame;
        private string IPAddress;

        public List<Scores> highscores;

        /// <summary>
        /// Picked once through the storage guide on first use, then reused by Get360Scores and
        /// Save360Scores.
        /// </summary>
        private StorageDevice storageDevice;
        private Submit submitForm;
        /// <summary>
        /// While this is non-null, Update forwards to it, Draw draws it after the menu, and the
        /// MenuButtons stop updating; gamepad B or Back sets it to null.
        /// </summary>
        private Initials initials;

        private int currentItem = 0;
        public int currentDifficulty = 0, currentGametype = 0;
        public int scoresDifficulty = 0, scoresGametype = 0;
        /// <summary>
        /// Edge flags for the gamepad directions: an action fires on the frame a direction goes
        /// down and not again until it is released.
        /// </summary>
        private bool bUpPressed = false;
        private bool bDownPressed = false;
        private bool bLeftPressed = false;
        private bool bRightPressed = false;
        /// <summary>
        /// Public and set to true by Open, so an A button still held when the menu reopens does not
        /// select an item until it has been released.
        /// </summary>
        public bool bEnterPressed = false;
        private MouseState ms;
        private KeyboardState ks;
        /// <summary>
        /// Same edge detection for the left mouse button, shared by the main menu and the Back
        /// button.
        /// </summary>
        private bool bLMBDown = false;
        /// <summary>
        /// Fraction of the remaining gap the bar moves each update; from 40 pixels away it moves
        /// 12, then 8.4, then about 5.9.
        /// </summary>
        private float moveFactor = 0.3f;
        private GamePadState gs;
        /// <summary>
        /// Source rectangle of the second 32-pixel cell of xboxButtonsTex and its centre, used as
        /// the drawing origin in DrawBackButton.
        /// </summary>
        private Rectangle xboxButtonRect = new Rectangle(32, 0, 32, 32);
        private Vector2 xboxButtonCenter = new Vector2(16, 16);

        /// <summary>
        /// Item n sits at MenuPosY + itemDistance * n; for example item 3 ("Top 10") starts at 220
        /// + 40 * 3 = 340.
        /// </summary>
        private float MenuPosY = 220;
        private float itemDistance = 40;
        /// <summary>
        /// Score row r is drawn at scoresPosY + scoresDistance * r; row 2 is at 270.
        /// </summary>
        private float scoresPosY = 210;
        private float scoresDistance = 30;

        /// <summary>
        /// One table entry. The timestamp is kept as text, exactly as read from the server or the
        /// file.
        /// </summary>
        public struct Scores
        {
            public string name;
            public int score;
            public string timestamp;
        }

        public bool bVisible = true;
        public bool bShowScores = false;
        public bool bShowRules = false;
        /// <summary>
        /// Whether the cursor is over Back; it lets the hover sound play once on entry rather than
        /// every frame.
        /// </summary>
        private bool bOverBack = false;
        /// <summary>
        /// Mouse position of the previous update; the mouse only moves the highlight on frames
        /// where it has moved.
        /// </summary>
        private Point oldMousePos = Point.Zero;

        /// <summary>
        /// Chooses in DrawScores between listing highscores and showing the failure message.
        /// </summary>
        private bool bConnected = false;
        /// <summary>
        /// When set, DrawScores shows a waiting message instead of the list or the failure text.
        /// </summary>
        private bool bFetchingScores = false;
        /// <summary>
        /// Row selected with the gamepad on the scores screen: 0 is the mode row, 1 the difficulty
        /// row.
        /// </summary>
        private int currentXBoxScoreItem = 0;

        /// <summary>
        /// Reads Game1.Content and Game1.Graphics, so it must run after both are set;
        /// Game1.LoadContent creates the menu once its device is available.
        /// </summary>
        public Menu(Game1 game)
        {
            myGame = game;

            // Stuff
            highscores = new List<Scores>();

            // Fonts
            titleFont = Game1.Content.Load<BitmapFont>("Content/Fonts/airlock");
            itemFont = Game1.Content.Load<BitmapFont>("Content/Fonts/arialblack");
            scoresFont = Game1.Content.Load<BitmapFont>("Content/Fonts/tahoma");

            // TEXTURES
            spriteBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            overlayBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            selectionTex = Game1.Content.Load<Texture2D>(@"content\\textures\\selection");
            // Centres the bar horizontally on the 800-pixel screen and places it 5 pixels above
            // the first item.
            selectionPos = new Vector2(400 - (selectionTex.Width / 2f), MenuPosY - 5);
            newSelectionPos = selectionPos;

            // ITEMS
            button = new MenuButton[4];
            // Arrow pairs at y 120 for mode and y 160 for difficulty; each pair is centred on x =
            // 400.
            button[0] = new MenuButton(this, 0, new Vector2(320, 120), true);
            button[1] = new MenuButton(this, 1, new Vector2(480, 120), false);
            button[2] = new MenuButton(this, 2, new Vector2(340, 160), true);
            button[3] = new MenuButton(this, 3, new Vector2(460, 160), false);
            scoreContainerTex = Game1.Content.Load<Texture2D>(@"content\\textures\\score_container");
            xboxButtonsTex = Game1.Content.Load<Texture2D>(@"content\\textures\\xboxButtons");

            // DATA
            gametype = new List<string>();
            gametype.Add("Classic");
            gametype.Add("Time Attack");

            difficulty = new List<string>();
            difficulty.Add("Easy");
            difficulty.Add("Normal");
            difficulty.Add("Hard");

            item = new List<string>();
            item.Add("Start");
            item.Add("Mode: Classic");
            item.Add("Difficulty: Easy");
            item.Add("Top 10");
            item.Add("How to Play");
            item.Add("Exit");
            selectionSurface = new List<Rectangle>();

            // Initialize the selectionSurface
            game.IsMouseVisible = true;
            // Each rectangle is centred on x = 400, as wide as its label, as tall as the label
            // plus 20, and starts at MenuPosY + 40 * n. isInside later widens it by 100 on each
            // side.
            for (int n = 0; n < item.Count; n++)
                selectionSurface.Add(new Rectangle((int)(400 - (itemFont.MeasureString(item[n]).Width / 2f)), (int)(MenuPosY + (itemDistance * n)), (int)itemFont.MeasureString(item[n]).Width, (int)(itemFont.MeasureString(item[n]).Height) + 20));
        }

        /// <summary>
        /// Input is handled before the bar animation, so a new target set this frame starts moving
        /// in the same update.
        /// </summary>
        public void Update()
        {
            // Process Input ==================================================
            if (Game1.bUsingGamepad)
                CheckXBoxInput();
            else
                CheckPCInput();
            // ================================================================

            if (bVisible && !myGame.IsMouseVisible)
                myGame.IsMouseVisible = true;

            // SELECTION ANIMATION
            if (!bShowScores && !bShowRules)
            {
                // A target of Vector2.Zero counts as no target. Only Y moves, since the X of both
                // positions is never changed after the constructor. Within 1 pixel the bar snaps:
                // from 215 to 255 it goes 227, 235.4, and so on, then lands on 255.
                if (newSelectionPos != Vector2.Zero && Vector2.Distance(selectionPos, newSelectionPos) > 1)
                {
                    if (newSelectionPos.Y > selectionPos.Y)
                        selectionPos.Y += Vector2.Distance(selectionPos, newSelectionPos) * moveFactor;
                    else
                        selectionPos.Y -= Vector2.Distance(selectionPos, newSelectionPos) * moveFactor;
                }
                else if (selectionPos != newSelectionPos)
                    selectionPos = newSelectionPos;
            }
            else
            {
                // The arrow buttons only respond on the scores or rules screens, and only while no
                // initials entry is open.
                if (initials == null)
                {
                    foreach (MenuButton menuButton in button)
                        menuButton.Update();
                }
            }

            if (initials != null)
            {
                initials.Update();
            }
        }

        private void CheckPCInput()
        {
            // Sampled once per update; ms is also read later by bIsOverItem.
            ks = Keyboard.GetState();
            ms = Mouse.GetState();
            // --------------------------------------------------------
            if (bShowScores || bShowRules)
            {
                // Go back to menu
                if (ks.IsKeyDown(Keys.Escape))
                {
                    bShowRules = false;
                    bShowScores = false;
                }

                // Check mouse for back button
                if (ms.X > 325 && ms.X < 475 && ms.Y > 500 && ms.Y < 530)
                {
                    // Hit box for Back, 325 to 475 by 500 to 530, which covers the label drawn at
                    // y 520 by DrawBackButton.
                    if (!bOverBack)
                    {
                        bOverBack = true;
                        Game1.SoundManager.RandomBubble();
                    }
                }
                else if (bOverBack)
                    bOverBack = false;

                // A click counts only on the press edge, so holding the button does not leave the
                // screen and then re-trigger on the menu.
                if (ms.LeftButton == ButtonState.Pressed)
                {
                    if (!bLMBDown)
                    {
                        bLMBDown = true;

                        if (bOverBack)
                        {
                            bShowRules = false;
                            bShowScores = false;
                            bOverBack = false;

                            Game1.SoundManager.RandomBubble();
                        }
                    }
                }
                else if (ms.LeftButton == ButtonState.Released)
                    bLMBDown = false;
            }
            else
            {
                // Check mouse for selection highlight
                int currentRect = currentItem;
                // A still cursor keeps the current item, so it does not pull the highlight back
                // from where it was last put.
                if (ms.X != oldMousePos.X || ms.Y != oldMousePos.Y)
                {
                    currentRect = SelectedItem(new Point(ms.X, ms.Y));
                }
                // -1 means the cursor is over no item, and the selection stays as it is.
                if (currentRect != -1)
                {
                    currentItem = currentRect;
                    // Same -5 offset as the bar's start; the bubble sound plays only when the
                    // target actually changes.
                    float posY = MenuPosY + (itemDistance * currentRect) - 5;
                    if (newSelectionPos.Y != posY)
                    {
                        Game1.SoundManager.RandomBubble();
                        newSelectionPos.Y = posY;
                    }
                }

                // Check select item
                if (ms.LeftButton == ButtonState.Pressed)
                {
                    if (!bLMBDown)
                    {
                        bLMBDown = true;
                        // Selects only if the press lands on an item's widened rectangle, so
                        // clicks elsewhere on the screen do nothing.
                        if (bIsOverItem())
                            SelectItem();
                    }
                }
                else if (ms.LeftButton == ButtonState.Released)
                    bLMBDown = false;
            }
            // Recalculate
            oldMousePos.X = ms.X;
            oldMousePos.Y = ms.Y;
            // --------------------------------------------------------
        }

        /// <summary>
        /// B or Back leaves the scores and rules screens and drops any initials entry. The same
        /// frame then falls through to main-menu handling, because the flags have just been
        /// cleared.
        /// </summary>
        private void CheckXBoxInput()
        {
            gs = GamePad.GetState(PlayerIndex.One);

            if (bShowScores || bShowRules || initials != null)
            {
                if (gs.Buttons.B == ButtonState.Pressed || gs.Buttons.Back == ButtonState.Pressed)
                {
                    Game1.SoundManager.RandomBubble();
                    bShowRules = false;
                    bShowScores = false;
                    initials = null;
                }
            }

            // On the scores screen, up and down toggle between the two rows and left and right
            // press the arrow on that side of the selected row.
            if (bShowScores && initials == null)
            {
                if (gs.ThumbSticks.Left.Y > 0.5f || gs.DPad.Up == ButtonState.Pressed)
                {
                    if (!bUpPressed)
                    {
                        bUpPressed = true;
                        Game1.SoundManager.RandomBubble();

                        // With only two rows, stepping up from 0 wraps to 1 and stepping down from
                        // 1 wraps to 0.
                        currentXBoxScoreItem--;
                        if (currentXBoxScoreItem < 0)
                            currentXBoxScoreItem = 1;
                    }
                }
                else if (bUpPressed)
                    bUpPressed = false;

                ///////////////////////////
                if (gs.ThumbSticks.Left.Y < -0.5f || gs.DPad.Down == ButtonState.Pressed)
                {
                    if (!bDownPressed)
                    {
                        bDownPressed = true;
                        Game1.SoundManager.RandomBubble();

                        currentXBoxScoreItem++;
                        if (currentXBoxScoreItem > 1)
                            currentXBoxScoreItem = 0;
                    }
                }
                else if (bDownPressed)
                    bDownPressed = false;

                ///////////////////////////
                if (gs.ThumbSticks.Left.X < -0.5f || gs.DPad.Left == ButtonState.Pressed)
                {
                    if (!bLeftPressed)
                    {
                        Debug.WriteLine("Pressing Left");
                        bLeftPressed = true;
                        Game1.SoundManager.RandomBubble();

                        // Row 0 maps to the left mode arrow (button 0) and row 1 to the left
                        // difficulty arrow (button 2); the right-hand branch uses 1 and 3.
                        if (currentXBoxScoreItem == 0)
                            button[0].PressButton();
                        else
                            button[2].PressButton();
                    }
                }
                else if (bLeftPressed)
                    bLeftPressed = false;

                ///////////////////////////
                if (gs.ThumbSticks.Left.X > 0.5f || gs.DPad.Right == ButtonState.Pressed)
                {
                    
                    if (!bRightPressed)
                    {
                        bRightPressed = true;
                        Game1.SoundManager.RandomBubble();

                        if (currentXBoxScoreItem == 0)
                            button[1].PressButton();
                        else
                            button[3].PressButton();
                    }
                }
                else if (bRightPressed)
                    bRightPressed = false;
            }
            else
            {
                // Handle menu elements
                if (!bShowRules && !bShowScores)
                {
                    // Up
                    if (gs.ThumbSticks.Left.Y > 0.5f || gs.DPad.Up == ButtonState.Pressed)
                    {
                        if (!bUpPressed)
                        {
                            Game1.SoundManager.RandomBubble();
                            bUpPressed = true;
                            // Wraps from the first item to the last, index 5 ("Exit") with six
                            // items; the down branch wraps from 5 back to 0.
                            currentItem--;
                            if (currentItem < 0)
                                currentItem = item.Count - 1;
                            newSelectionPos.Y = MenuPosY + (itemDistance * currentItem) - 5;
                        }
                    }
                    else if (bUpPressed)
                        bUpPressed = false;
                    ///////////////////////////    
                    if (gs.ThumbSticks.Left.Y < -0.5f || gs.DPad.Down == ButtonState.Pressed)
                    {
                        if (!bDownPressed)
                        {
                            Game1.SoundManager.RandomBubble();
                            bDownPressed = true;
                            currentItem++;
                            if (currentItem > item.Count - 1)
                                currentItem = 0;
                            newSelectionPos.Y = MenuPosY + (itemDistance * currentItem) - 5;
                        }
                    }
                    else if (bDownPressed)
                        bDownPressed = false;
                    ////////////////////////////
                    if (gs.ThumbSticks.Left.X < -0.5f || gs.DPad.Left == ButtonState.Pressed)
                    {
                        if (!bLeftPressed)
                        {
                            Game1.SoundManager.RandomBubble();
                            bLeftPressed = true;
                            // Left and right only act on the mode item (1) and the difficulty item
                            // (2); other items ignore them.
                            switch (currentItem)
                            {
                                case 1:
                                    // Gametype
                                    SetGametype(currentGametype-1);
                                    break;
                                case 2:
                                    // Difficulty
                                    SetDifficulty(currentDifficulty-1);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (bLeftPressed)
                        bLeftPressed = false;
                    ////////////////////////////
                    if (gs.ThumbSticks.Left.X > 0.5f || gs.DPad.Right == ButtonState.Pressed)
                    {
                        if (!bRightPressed)
                        {
                            Game1.SoundManager.RandomBubble();
                            bRightPressed = true;
                            switch (currentItem)
                            {
                                case 1:
                                    // Gametype
                                    SetGametype(currentGametype+1);
                                    break;
                                case 2:
                                    // Difficulty
                                    SetDifficulty(currentDifficulty+1);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (bRightPressed)
                        bRightPressed = false;
                    ////////////////////////////
                    if (gs.Buttons.A == ButtonState.Pressed)
                    {
                        // A selects the highlighted item. The bubble sound also plays inside
                        // SelectItem, so it is heard twice.
                        if (!bEnterPressed)
                        {
                            Game1.SoundManager.RandomBubble();
                            bEnterPressed = true;
                            SelectItem();
                        }
                    }
                    else if (bEnterPressed)
                        bEnterPressed = false;
                    ////////////////////////////
                }
            }
        }
        // --------------------------------------------------
        private void SetDifficulty(int newDifficulty)
        {
            // Wraps by one step either way: -1 becomes 2 and 3 becomes 0 with three difficulties.
            // The label is rebuilt, but its hit rectangle keeps its original width.
            if (newDifficulty > difficulty.Count - 1)
                currentDifficulty = 0;
            else if (newDifficulty < 0)
                currentDifficulty = difficulty.Count - 1;
            else
                currentDifficulty = newDifficulty;

            item[2] = "Difficulty: " + difficulty[currentDifficulty];
        }
        // --------------------------------------------------
        private void SetGametype(int newGametype)
        {
            // Same wrap for the two modes: -1 becomes 1 and 2 becomes 0.
            if (newGametype > gametype.Count - 1)
                currentGametype = 0;
            else if (newGametype < 0)
                currentGametype = gametype.Count - 1;
            else
                currentGametype = newGametype;

            item[1] = "Mode: " + gametype[currentGametype];
        }
        // --------------------------------------------------
        private void SetScoresGametype(int newGametype)
        {
            // No wrapping here: DrawScoresControls indexes gametype with this value, so the caller
            // must pass 0 or 1.
            scoresGametype = newGametype;
        }
        // --------------------------------------------------
        private void SetScoresDifficulty(int newDifficulty)
        {
            // No wrapping here either: the value must lie in 0 to 2 to index difficulty.
            scoresDifficulty = newDifficulty;
        }


        /// <summary>
        /// Both batches are begun around the screen drawing; scores, arrows and Back go through the
        /// additive overlay batch. The initials form is drawn after both End calls.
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
                // Draw based on the selection surface
                DrawSelectionBox(overlayBatch);
                DrawItems();
            }

            overlayBatch.End();
            spriteBatch.End();

            if (initials != null)
                initials.Draw();
        }

        private void DrawScores(SpriteBatch spriteBatch)
        {
            titleFont.DrawString(new Vector2(400 - (titleFont.MeasureString("TOP 10 HIGHSCORES").Width / 2f), 85), "TOP 10 HIGHSCORES", Color.WhiteSmoke);
            // --------------------------------------------------

            if (bFetchingScores)
            {
                scoresFont.DrawString(new Vector2(220, scoresPosY), "Accessing scores database..", Color.White);
            }
            else
            {
                if (bConnected)
                {
                    int row = 0;
                    // Each row draws its container offset 15 left and 20 up from the text. Name,
                    // score and timestamp columns start at x 200, 300 and 400.
                    foreach (Scores score in highscores)
                    {
                        Vector2 pos = new Vector2(200, scoresPosY + (scoresDistance * row++));
                        spriteBatch.Draw(scoreContainerTex, pos - new Vector2(15, 20), Color.White);
                        scoresFont.DrawString(pos, score.name, Color.White);
                        scoresFont.DrawString(pos + new Vector2(100, 0), score.score.ToString(), Color.White);
                        scoresFont.DrawString(pos + new Vector2(200, 0), score.timestamp.ToString(), Color.White);
                    }
                }
                else
                {
                    scoresFont.DrawString(new Vector2(400 - (scoresFont.MeasureString("Unable to connect to the database.").Width / 2f), 200), "Unable to connect to the database.", Color.White);
                }
            }
        }

        private void DrawScoresControls(SpriteBatch spriteBatch)
        {
            foreach (MenuButton menuButton in button)
            {
                menuButton.Draw(spriteBatch);
            }
            // Centres each label between its arrow pair: with arrows at 320 and 480 the midpoint
            // is 400, less half the label's width, 5 pixels below the arrows.
            Vector2 gametypePos = new Vector2(button[0].position.X + (button[1].position.X - button[0].position.X)/2 - itemFont.MeasureString(gametype[scoresGametype]).Width/2f, 
                                       button[0].position.Y + 5);
            Vector2 difficultyPos = new Vector2(button[2].position.X + (button[3].position.X - button[2].position.X) / 2 - itemFont.MeasureString(difficulty[scoresDifficulty]).Width / 2f, 
                                       button[2].position.Y + 5);
            // With a gamepad, the row that left and right will change is drawn in gold.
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
            foreach (string s in item)
            {
                // Labels sit 20 pixels below their hit rectangles' tops. The row comes from
                // IndexOf, which finds the first match, so each label must be distinct.
                Vector2 pos = new Vector2((400 - (itemFont.MeasureString(s).Width / 2f)), (MenuPosY + 20) + (itemDistance * item.IndexOf(s)));
                if (currentItem == item.IndexOf(s))
                    itemFont.DrawString(pos, s, Color.DarkBlue);
                else
                    itemFont.DrawString(pos, s, Color.White);
            }
        }

        /// <summary>
        /// With a mouse, Back is text at y 520 with the bar 25 pixels above it when hovered. With a
        /// gamepad, a button icon is drawn at three-quarter scale around its centre instead.
        /// </summary>
        private void DrawBackButton(SpriteBatch spriteBatch)
        {
            if (!Game1.bUsingGamepad)
            {
                itemFont.DrawString(new Vector2(400 - (itemFont.MeasureString("Back").Width / 2f), 520), "Back", Color.White);

                // Draw Button line if HIGHLIGHTED
                if (bOverBack)
                    spriteBatch.Draw(selectionTex, new Vector2(400 - (selectionTex.Width / 2f), 520 - 25), Color.LightSkyBlue);
            }
            else
            {
                spriteBatch.Draw(xboxButtonsTex, new Vector2(185, 520), xboxButtonRect, Color.White, 0, xboxButtonCenter, 0.75f, SpriteEffects.None, 0);
                itemFont.DrawString(new Vector2(210, 525), "Back", Color.White);
            }
        }

        /// <summary>
        /// Returns the index of the first rectangle containing the point, or -1 on the scores
        /// screen or over nothing. Rectangle is a value type, so IndexOf matches by equal
        /// coordinates.
        /// </summary>
        public int SelectedItem(Point mousePos)
        {
            // Find over which item the mouse cursor is situated
            if (!bShowScores)
            {
                foreach (Rectangle rect in selectionSurface)
                {
                    if (isInside(new Vector2(mousePos.X, mousePos.Y), rect))
                        return selectionSurface.IndexOf(rect);
                }
            }

            return -1;
        }

        /// <summary>
        /// Tests the mouse state sampled in CheckPCInput against every hit rectangle; it does not
        /// look at which screen is showing.
        /// </summary>
        public bool bIsOverItem()
        {
            // Find over which item the mouse cursor is situated
            foreach (Rectangle rect in selectionSurface)
            {
                if (isInside(new Vector2(ms.X, ms.Y), rect))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Bounds are strict, so points exactly on an edge are outside. A rectangle at X 330 with
        /// width 140 accepts x from 231 to 569.
        /// </summary>
        public bool isInside(Vector2 position, Rectangle rect)
        {
            // Check whether a point/vector is inside a rectangle widened by 100 on each side
            if (position.X > rect.X -100 && position.X < (rect.X + rect.Width + 100) &&
                position.Y > rect.Y && position.Y < (rect.Y + rect.Height))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marking Enter as pressed stops an A button still held from the game firing at once. When
        /// Game1 asks for a score check, the stored table of the mode and difficulty just played is
        /// loaded, and that load runs CheckHighscore.
        /// </summary>
        public void Open()
        {
            bEnterPressed = true;
            myGame.IsMouseVisible = true;
            bVisible = true;
            if (Game1.bCheckHighscore)
            {
                Get360Scores();
            }
        }

        public void Close()
        {
            bVisible = false;
        }

        /// <summary>
        /// The bubble sound plays here for every selection, on top of any sound the caller played.
        /// </summary>
        public void SelectItem()
        {
            Game1.SoundManager.RandomBubble();
            switch (currentItem)
            {
                case 0:
                    {
                        // StartGame reads currentGametype and currentDifficulty, so they must be
                        // final before this call; Close then hides the menu.
                        myGame.StartGame();
                        Close();
                    }
                    break;
                case 1:
                    {
                        SetGametype(currentGametype + 1);
                    }
                    break;
                case 2:
                    {
                        SetDifficulty(currentDifficulty + 1);
                    }
                    break;
                case 3:
                    {
                            // Both requests below run synchronously on the game thread, each with
                            // a 10-second timeout, so the screen can stall while they wait.
                            bShowScores = true;
                            GetHostIP();
                            GetWebScores();
                    }
                    break;
                case 4:
                    {
                        // Show instructions
                        bShowRules = true;
                    }
                    break;
                case 5:
                    {
                        // Quit
                        Game1.bExitGame = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// The whole response body, read as code page 1252, becomes IPAddress. A failure leaves the
        /// previous value in place. bConnected is cleared in either case, and GetWebScores decides
        /// it again.
        /// </summary>
        public void GetHostIP()
        {
            // Get the host IP address of the score server
            string url = "http://score-host.example/ipaddress.txt";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Encoding enc = Encoding.GetEncoding(1252);
                StreamReader loResponseStream = new StreamReader(response.GetResponseStream(), enc);
                IPAddress = loResponseStream.ReadToEnd();
                response.Close();
                loResponseStream.Close();
            }
            catch
            {
                Debug.WriteLine("Count not connect to the server.");
            }
            bConnected = false;
        }

        /// <summary>
        /// The list is cleared first, so on any failure it stays empty with bConnected false and
        /// DrawScores shows the failure message. The query is built from scoresGametype and
        /// scoresDifficulty, not from the menu's current choices.
        /// </summary>
        public void GetWebScores()
        {
            highscores.Clear();

            try
            {
                string gametype = "";
                string difficulty = "";
                // An index outside the cases leaves the query word empty.
                switch (scoresGametype)
                {
                    case 0: gametype = "classic"; break;
                    case 1: gametype = "timeattack"; break;
                }
                switch (scoresDifficulty)
                {
                    case 0: difficulty = "easy"; break;
                    case 1: difficulty = "normal"; break;
                    case 2: difficulty = "hard"; break;
                }

                string url = "http://" + IPAddress + "/games/xna/bubblezoid/getscores.php?gametype=" + gametype + "&difficulty=" + difficulty;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                request.Referer = "bubblezoid";
                request.UserAgent = "bubblezoid game";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Encoding enc = Encoding.GetEncoding(1252);
                StreamReader loResponseStream = new StreamReader(response.GetResponseStream(), enc);
                string data = loResponseStream.ReadToEnd();
                response.Close();
                loResponseStream.Close();
                bConnected = true;

                // Records are separated by "<BR>", fields by commas, and each field is key=value.
                // For example "name=ABC,score=1200" gives name ABC and score 1200; unknown keys
                // are ignored.
                string[] scoresSplit = data.Split(new string[] { "<BR>" }, StringSplitOptions.RemoveEmptyEntries);
                int counter = 0;
                foreach (string s in scoresSplit)
                {
                    Scores newScore = new Scores();
                    string[] valueSplit = s.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string t in valueSplit)
                    {
                        // A field without "=" yields one element, so valuePair[1] throws and the
                        // outer catch treats the whole fetch as failed.
                        string[] valuePair = t.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        switch (valuePair[0].ToLower())
                        {
                            case "name": newScore.name = valuePair[1].Trim(); break;
                            // A score that is not an integer makes Convert.ToInt32 throw, which
                            // also fails the whole fetch.
                            case "score": newScore.score = Convert.ToInt32(valuePair[1].Trim()); break;
                            case "date": newScore.timestamp = valuePair[1].Trim(); break;
                        }
                    }
                    // Records whose score is zero or missing are left out of the table.
                    if (newScore.score != 0)
                        highscores.Add(newScore);
                    counter++;
                }

                // The check runs only after a successful parse, against the freshly downloaded
                // list.
                if (Game1.bCheckHighscore)
                    CheckHighscore();
            }
            catch
            {
                bConnected = false;
                Debug.WriteLine("Count not connect to the server.");
            }
        }

        //Retrieves top10
        public void Get360Scores()
        {
            // bConnected is set so DrawScores lists the entries. Nothing here catches exceptions:
            // storage or parse errors propagate to the caller.
            highscores.Clear();
            bConnected = true;
            if (storageDevice == null)
                storageDevice = StorageDevice.ShowStorageDeviceGuide();
            StorageContainer container = storageDevice.OpenContainer("Bubblezoid");
            // One file per table, named from the two indices; Time Attack on Hard reads
            // scores_1_2.txt.
            string filename = Path.Combine(container.Path, "scores_" + scoresGametype + "_" + scoresDifficulty + ".txt");
            // A missing file is first seeded with ten default entries, so a fresh table is never
            // empty.
            if (!File.Exists(filename))
                CreateDefaultScores(filename);

            FileStream stream = File.OpenRead(filename);
            StreamReader reader = new StreamReader(stream);
            while (reader.Peek() >= 0)
            {
                string aLine = reader.ReadLine();
                // Each line needs at least three comma-separated fields (name, score, timestamp),
                // and the second must parse as an integer.
                string[] sValues = aLine.Split(',');
                for (int n = 0; n < sValues.Length; n++)
                    sValues[n] = sValues[n].Trim();

                Scores singleScore = new Scores();
                singleScore.name = sValues[0];
                singleScore.score = Convert.ToInt32(sValues[1]);
                singleScore.timestamp = sValues[2];

                highscores.Add(singleScore);
            }
            reader.Close();
            stream.Close();
            container.Dispose();

            // Only checks when Game1 asked for it; CheckHighscore clears that flag, so later
            // reloads skip the check.
            if (Game1.bCheckHighscore)
                CheckHighscore();
        }

        /// <summary>
        /// Writes ten entries in descending order, from 10000 down to 500, in the "name, score,
        /// timestamp" line format that Get360Scores parses. The lowest therefore comes last, where
        /// CheckHighscore looks.
        /// </summary>
        private void CreateDefaultScores(string filename)
        {
            FileStream stream = File.Create(filename);
            StreamWriter writer = new StreamWriter(stream);

            string today = DateTime.Today.ToString();
            writer.WriteLine("AAA, 10000, " + today);
            writer.WriteLine("AAA, 7500, " + today);
            writer.WriteLine("AAA, 5000, " + today);
            writer.WriteLine("AAA, 4000, " + today);
            writer.WriteLine("AAA, 3000, " + today);
            writer.WriteLine("AAA, 2500, " + today);
            writer.WriteLine("AAA, 2000, " + today);
            writer.WriteLine("AAA, 1500, " + today);
            writer.WriteLine("AAA, 1000, " + today);
            writer.WriteLine("AAA, 500, " + today);
            writer.Close();
            stream.Close();
        }

        /// <summary>
        /// Compares with the last entry only, which is the lowest when the list is in descending
        /// order. The score must be strictly higher: against a last entry of 500, 500 does not
        /// qualify but 510 does. The flag is cleared either way, so the check happens once per
        /// game, and an empty list never opens the form.
        /// </summary>
        public void CheckHighscore()
        {
            // Check if current score reps a highscore
            if (highscores.Count > 0)
            {
                if (Game1.myScore > highscores[highscores.Count - 1].score)
                {
                    submitForm = new Submit();
                    submitForm.Show();
                    Game1.bCheckHighscore = false;
                    return;
                }
            }
            if (Game1.bCheckHighscore)
                Game1.bCheckHighscore = false;
        }

        /// <summary>
        /// Sends name, score and the played Level's mode and difficulty enum names in the query
        /// string of a GET request. On success it re-fetches the host and then the list, which uses
        /// scoresGametype and scoresDifficulty as Game1 set them after the game.
        /// </summary>
        public void SubmitScore(string name)
        {
            bConnected = false;
            try
            {
                string submitString = "name=" + Uri.EscapeDataString(name ?? "") + "&score=" + Game1.myScore + "&gametype=" + Game1.Level.gametype.ToString() + "&difficulty=" + Game1.Level.difficulty.ToString();
                string url = "http://" + IPAddress + "/games/xna/bubblezoid/addscore.php?" + submitString;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                request.Referer = "bubblezoid";
                request.UserAgent = "bubblezoid game";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                response.Close();
                bConnected = true;
                GetHostIP();
                GetWebScores();
            }
            catch
            {
                bConnected = false;
                Debug.WriteLine("Count not connect to the server.");
            }
        }

        /// <summary>
        /// Swaps the last, lowest entry for the new one dated today, then re-sorts, so the table
        /// keeps its length. It requires a non-empty list, since it removes highscores[Count - 1]
        /// unconditionally.
        /// </summary>
        public void SubmitScore360(string name)
        {
            initials = null;
            bConnected = true;
            highscores.Remove(highscores[highscores.Count - 1]);

            Scores newScore;
            newScore.name = name;
            newScore.score = Game1.myScore;
            newScore.timestamp = DateTime.Today.ToString();

            highscores.Add(newScore);
            // Sorts by score, highest first. List.Sort is not stable, so equal scores may change
            // order.
            highscores.Sort(delegate(Scores s1, Scores s2)
            {
                return s2.score.CompareTo(s1.score);
            });

            Save360Scores();
        }

        /// <summary>
        /// Overwrites the current table's file in the same line format, then reloads it through
        /// Get360Scores so highscores matches what was written.
        /// </summary>
        private void Save360Scores()
        {
            if (storageDevice == null)
                storageDevice = StorageDevice.ShowStorageDeviceGuide();
            StorageContainer container = storageDevice.OpenContainer("Bubblezoid");
            string filename = Path.Combine(container.Path, "scores_" + scoresGametype + "_" + scoresDifficulty + ".txt");

            FileStream stream = File.Create(filename);
            StreamWriter writer = new StreamWriter(stream);

            for (int n = 0; n < highscores.Count; n++)
            {
                writer.WriteLine(highscores[n].name + ", " + highscores[n].score + ", " + highscores[n].timestamp);
            }

            writer.Close();
            stream.Close();
            container.Dispose();
            Get360Scores();
        }
    }
}
