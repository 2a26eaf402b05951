using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bubblezoid
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        public enum GameState { playing, paused, ending, stopped }

        public static new ContentManager Content;
        public static GraphicsDeviceManager Graphics;
        public static Level Level;
        public static Cursor Cursor;
        public static Sounds SoundManager;
        public static Menu menu;
        public static GameState gameState = GameState.stopped;

        public static bool bUsingGamepad = false;
        public static bool bHasFocus = true;
        public static bool bUseShader = false;
        public static bool bEndGame = false;
        public static bool bGameOver = false;
        public static bool bExitGame = false;
        public static bool bCheckHighscore = false;

        public static int myScore = 0;

        const string menuSong = "menu_song";
        const string levelSong = "level_song";

        Background background;
        HUD hud;
        Checkbox checkbox;
        SpriteBatch spriteBatch;
        SpriteBatch overlayBatch;

        bool bPausePressed = false;

        public Game1()
        {
            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 800;
            Graphics.PreferredBackBufferHeight = 600;
            Content = base.Content;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Graphics.GraphicsDevice);
            overlayBatch = new SpriteBatch(Graphics.GraphicsDevice);

            SoundManager = new Sounds();
            Cursor = new Cursor();
            background = new Background();
            menu = new Menu(this);

            // Bottom right, clear of the menu items and of the Back button
            checkbox = new Checkbox(new Vector2(770, 570), "Water effect");
            checkbox.Checked = bUseShader;

            SoundManager.PlaySong(menuSong);
        }

        public void StartGame()
        {
            myScore = 0;
            bEndGame = false;
            bGameOver = false;

            hud = new HUD(this);
            Level = new Level((Level.GameType)menu.currentGametype, (Level.Difficulty)menu.currentDifficulty);
            gameState = GameState.playing;

            IsMouseVisible = false;
            SoundManager.PlaySong(levelSong);
        }

        protected override void Update(GameTime gameTime)
        {
            bHasFocus = IsActive;
#if XBOX
            bUsingGamepad = true;
#else
            bUsingGamepad = GamePad.GetState(PlayerIndex.One).IsConnected;
#endif

            SoundManager.Update();
            Cursor.Update();
            background.Update(gameTime);

            if (hud != null)
                hud.Update(gameTime);

            if (menu.bVisible)
            {
                menu.Update();
                if (bOnMainMenu())
                    checkbox.Update();
            }
            else if (gameState == GameState.playing || gameState == GameState.paused)
            {
                CheckPause();
                if (gameState == GameState.playing)
                    Level.Update(gameTime);
            }

            if (bEndGame && !bGameOver)
            {
                bGameOver = true;
                gameState = GameState.ending;
                SoundManager.Stop();
            }
            else if (gameState == GameState.stopped && !menu.bVisible)
            {
                // The HUD has faded out GAME OVER / TIME'S UP: back to the menu, checking the score
                // against the table of the mode and difficulty just played
                menu.scoresGametype = (int)Level.gametype;
                menu.scoresDifficulty = (int)Level.difficulty;
                bCheckHighscore = true;
                menu.Open();
                SoundManager.PlaySong(menuSong);
            }

            if (bExitGame)
                Exit();

            base.Update(gameTime);
        }

        private bool bOnMainMenu()
        {
            return !menu.bShowScores && !menu.bShowRules;
        }

        private void CheckPause()
        {
            bool bPressed;
            if (bUsingGamepad)
                bPressed = GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed;
            else
                bPressed = Keyboard.GetState().IsKeyDown(Keys.Escape);

            if (bPressed && !bPausePressed)
            {
                if (gameState == GameState.playing)
                {
                    gameState = GameState.paused;
                    SoundManager.SetMusicVolume(SoundManager.musicVolume * 0.3f);
                }
                else
                {
                    gameState = GameState.playing;
                    SoundManager.SetMusicVolume(SoundManager.oldVolume);
                }
            }
            bPausePressed = bPressed;
        }

        protected override void Draw(GameTime gameTime)
        {
            background.Draw(bUseShader);

            if (gameState != GameState.stopped)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                Level.Draw(spriteBatch, overlayBatch);
                hud.Draw(spriteBatch);
                spriteBatch.End();
            }

            if (menu.bVisible)
            {
                menu.Draw();
                if (bOnMainMenu())
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    checkbox.Draw(spriteBatch);
                    spriteBatch.End();
                }
            }

            if (gameState == GameState.playing && !bUsingGamepad)
                Cursor.Draw(spriteBatch);

            base.Draw(gameTime);
        }
    }
}
