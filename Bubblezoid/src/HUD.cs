/*
 * Draws the side panel of the game screen (score, the next ball with a balls-left count, and a
 * countdown on time-attack levels) plus centered game-over, time's-up and pause banners, all read
 * from static state on Game1 and its Level. Update rebuilds the zero-padded minute and second
 * strings that the timer drawing uses. While the game is ending, Update also fades the banner's
 * alpha and sets gameState to stopped once it falls to 0.1. Text goes straight through the bitmap
 * fonts, and textures go through the SpriteBatch passed in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Nuclex.Fonts;

namespace Bubblezoid
{
    class HUD
    {
        
	/*======================== private members ========================*/
        #region Variables

        Vector2 timerPosition = new Vector2(0, 0);
        Vector2 scorePosition = new Vector2(0, 0);

        /// <summary>
        /// Besides placing the next-ball preview, its X is the horizontal center for every line of
        /// panel text.
        /// </summary>
        Vector2 nextBallPos = new Vector2(726, 220);
        Vector2 ballSize = new Vector2(20, 20);
        

        /// <summary>
        /// Label tops; each value is drawn textSpacing below its label, so the score number sits at
        /// 115 and the timer digits at 345.
        /// </summary>
        float scoreY = 80;        
        float timerY = 310;
        float textSpacing = 35;

        Texture2D ballTex;
        Texture2D gearTex;
        Rectangle gearSource;
        Vector2 gearCenter;
        
        /// <summary>
        /// Origin at the middle of the 40x40 ballRect, so nextBallPos is the ball's center; at
        /// scale 1.3 it covers about 52 pixels.
        /// </summary>
        Vector2 ballCenter = new Vector2(20, 20);
        Color ballColor = new Color(new Vector4(1, 1, 1, 0.7f));
        float ballScale = 1.3f;
        Rectangle ballRect = new Rectangle(0, 0, 40, 40);

        string strMinutes;
        string strSeconds;

        BitmapFont textFont;
        BitmapFont numberFont;
        BitmapFont bigFont;
        BitmapFont ballNumberFont;

        Texture2D emptyTex;
        float gearRotation = 0;
        Vector2 gearPos0 = new Vector2(64, 370);
        float gearScale0 = 1f;
        Vector2 gearPos1 = new Vector2(87, 445);
        float gearScale1 = 0.7f;
        Vector2 gearPos2 = new Vector2(51, 488);
        float gearScale2 = 0.5f;

        Color textColor = new Color(new Vector4(1, 1, 1, 0.5f));
        /// <summary>
        /// Alpha starts above the 1.0 that Color clamps to, so the banner stays fully opaque until
        /// the fade brings it under 1.0.
        /// </summary>
        Vector4 gameOverColor = new Vector4(1, 0, 0, 2.5f);
        Vector4 timesUpColor = new Vector4(1, 1, 0, 2.5f);
        Color pauseColor = new Color(new Vector4(1, 1, 0.0f, 0.5f));

        #endregion Variables

    /*======================== public members ========================*/
        public bool bBusy = false;

        /* ----------------------------- constructor ---------------------------- */
        public HUD(Game1 game)
        {
            // The number font and the ball-count font load the same asset but are kept as separate
            // fields.
            textFont = Game1.Content.Load<BitmapFont>("content/fonts/tahomasmallcap");
            numberFont = Game1.Content.Load<BitmapFont>("content/fonts/arialblack");
            bigFont = Game1.Content.Load<BitmapFont>("content/fonts/arialblacklarge");
            ballNumberFont = Game1.Content.Load<BitmapFont>("content/fonts/arialblack");
            ballTex = Game1.Content.Load<Texture2D>(@"content\\textures\\balls");
            emptyTex = Game1.Content.Load<Texture2D>(@"content\\textures\\empty");
            gearTex = Game1.Content.Load<Texture2D>(@"content\\textures\\gear");

            
            // The source covers the whole texture, and the center is the rotation origin, so each
            // gear spins in place.
            gearSource = new Rectangle(0, 0, gearTex.Width, gearTex.Height);
            gearCenter = new Vector2(gearTex.Width / 2f, gearTex.Height / 2f);
        }


        /* -------------------------------- Update ------------------------------ */
        public void Update(GameTime gameTime)
        {
            // Outside playing and ending, nothing is recomputed, and the timer strings keep their
            // last values.
            if (!(Game1.gameState == Game1.GameState.playing ||
                Game1.gameState == Game1.GameState.ending))
                return;

            // For an integer timeLeft of 125, minutes is 125/60 = 2 and seconds is 125 - 120 = 5.
            strMinutes = Convert.ToString(Game1.Level.timeLeft / 60);
            strSeconds = Convert.ToString(Game1.Level.timeLeft - ((Game1.Level.timeLeft / 60) * 60));
            
            // Pads single digits, so 2 and 5 show as "02:05"; three-digit minutes are left as they
            // are.
            if (strMinutes.Length == 1)
            strMinutes = "0" + strMinutes;

            if (strSeconds.Length == 1)
                strSeconds = "0" + strSeconds;

            // Zero time left picks the time's-up fade, otherwise the game-over fade, the same test
            // DrawGameOver uses, so the fading color belongs to the banner on screen.
            if (Game1.gameState == Game1.GameState.ending)
            {
                if (Game1.Level.timeLeft == 0)
                {
                    // At 0.98 per update, alpha goes from 2.5 to under 1.0 after 46 updates and to
                    // 0.1 after 160, which is when the state becomes stopped; this class never
                    // restores the alpha.
                    if (timesUpColor.W > 0.1f)
                        timesUpColor.W *= 0.98f;
                    else
                        Game1.gameState = Game1.GameState.stopped;
                }
                else
                {
                    if (gameOverColor.W > 0.1f)
                        gameOverColor.W *= 0.98f;
                    else
                        Game1.gameState = Game1.GameState.stopped;
                }
            }
        }


        //============================= Draw ==========================
        public void Draw(SpriteBatch spriteBatch)
        {
            DrawScore(spriteBatch);
            DrawNextBall(spriteBatch);

            if (Game1.Level.gametype == Level.GameType.TimeAttack)
                DrawTimer(spriteBatch);

            // The game-over banner takes precedence, so a paused finished game shows no pause
            // text.
            if (Game1.bGameOver)
                DrawGameOver();
            else
                if (Game1.gameState == Game1.GameState.paused)
                    DrawPause();
        }


        private void DrawGears(SpriteBatch spriteBatch)
        {
            // Rotation grows once per call, so spin speed follows the draw rate; the middle gear
            // turns the opposite way.
            gearRotation += 0.01f;

            spriteBatch.Draw(gearTex, gearPos0, gearSource, Color.WhiteSmoke, gearRotation,
                    gearCenter, gearScale0, SpriteEffects.None, 0);
            spriteBatch.Draw(gearTex, gearPos1, gearSource, Color.WhiteSmoke, -gearRotation + 0.01f,
                gearCenter, gearScale1, SpriteEffects.None, 0);
            spriteBatch.Draw(gearTex, gearPos2, gearSource, Color.WhiteSmoke, gearRotation,
                gearCenter, gearScale2, SpriteEffects.None, 0);
        }


        private void DrawNextBall(SpriteBatch spriteBatch)
        {
            // A coloured preview needs more than one ball left; at one or zero balls, or with no
            // launcher, the empty texture is drawn in the same spot.
            if (Game1.Level.ballLauncher != null && Game1.Level.ballLauncher.ballsLeft > 1)
            {
                spriteBatch.Draw(ballTex, nextBallPos, Game1.Level.ballLauncher.nextBall.rect, ballColor,
                    0, ballCenter, ballScale, 0, 0.0f);
            }
            else spriteBatch.Draw(emptyTex, nextBallPos, ballRect, ballColor,
                    0, ballCenter, ballScale, 0, 0.0f);

            // The count is centered on the ball and drawn 5 pixels below its center; with no
            // launcher it shows "0".
            if (Game1.Level.ballLauncher != null)
            {
                String strBallsLeft = Game1.Level.ballLauncher.ballsLeft.ToString();
                ballNumberFont.DrawString(new Vector2(nextBallPos.X - ballNumberFont.MeasureString(strBallsLeft).Width / 2, nextBallPos.Y + 5), strBallsLeft, Color.White);

            }
            else ballNumberFont.DrawString(new Vector2(nextBallPos.X-ballNumberFont.MeasureString("0").Width/2, nextBallPos.Y+5), "0", Color.White);
            
        }


        private void DrawTimer(SpriteBatch spriteBatch)
        {
            textFont.DrawString(new Vector2(nextBallPos.X - textFont.MeasureString("Time Left").Width/2, timerY), "Time Left", textColor);
            numberFont.DrawString(new Vector2(nextBallPos.X - numberFont.MeasureString(strMinutes + ":" + strSeconds).Width / 2, timerY + textSpacing), strMinutes + ":" + strSeconds, textColor);
        }

        
        private void DrawScore(SpriteBatch spriteBatch)
        {
            textFont.DrawString(new Vector2(nextBallPos.X - textFont.MeasureString("Scores").Width/2+5, scoreY), "Score", textColor);
            // The score is measured as a string so that it stays centered as its digit count
            // grows.
            numberFont.DrawString(new Vector2(nextBallPos.X - numberFont.MeasureString(Game1.myScore.ToString()).Width / 2, scoreY + textSpacing), Game1.myScore.ToString(), textColor);
        }


        private void DrawGameOver()
        {
            // Centered on an 800x600 screen by subtracting half the measured text width and height
            // from (400, 300).
            if (Game1.Level.timeLeft == 0)
                bigFont.DrawString(new Vector2((800 / 2) - bigFont.MeasureString("TIME'S UP!").Width / 2, (600 / 2) - bigFont.MeasureString("TIME'S UP!").Height / 2),
                    "TIME'S UP!", new Color(timesUpColor));
            else
                bigFont.DrawString(new Vector2((800 / 2) - bigFont.MeasureString("GAME OVER!").Width / 2, (600 / 2) - bigFont.MeasureString("GAME OVER!").Height / 2),
                    "GAME OVER!", new Color(gameOverColor));
        }


        private void DrawPause()
        {
            // Uses the same screen-centering as the end banners, at a fixed half-transparent
            // yellow.
            bigFont.DrawString(new Vector2((800 / 2) - bigFont.MeasureString("PAUSED").Width / 2, (600 / 2) - bigFont.MeasureString("PAUSED").Height / 2),
                    "PAUSED", pauseColor);
        }

        //=========================== end of HUD class ===================
    }
}
