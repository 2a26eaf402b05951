/*
 * Aims and fires colored balls from a fixed point near the bottom of the screen, and keeps the
 * loaded ball and the one queued after it. Each Update advances a frame counter, reads the mouse
 * or the gamepad, aims, and clamps the angle to a 140-degree arc around straight up. Fire applies
 * a cooldown and a held-button latch, then calls LaunchBall to add a Ball to Game1.Level.ball and
 * SetBalls to move the queued ball into the launcher. Draw layers the additive pointer, the
 * launcher base, the loaded ball and a half-transparent top layer.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bubblezoid
{
    public class BallLauncher
    {
        public Vector2 position = new Vector2(400, 550);
        public float rotation = 0f;
        private Texture2D pointerTex;
        private Rectangle sourceRect;
        private Vector2 pointerCenter;

        /// <summary>
        /// The limits are in degrees after adding 180 to the rotation, so 110..250 means -70..70
        /// degrees from straight up.
        /// </summary>
        private Point rotationLimits = new Point(110, 250);

        public float launchSpeed = 12f;
        public bool bCanShoot = true;
        /// <summary>
        /// Cooldown values count Update calls, not seconds, because currentTime is incremented once
        /// per Update.
        /// </summary>
        private int lastFireTime = 0;
        private int fireDelay = 30;
        private int currentTime = 0;

        public struct BallInfo
        {
            public Color color;
            public bool bSuper;
            public Rectangle rect;
        }
        public BallInfo currentBall;
        public BallInfo nextBall;

        private Texture2D[] launcherTex;
        private Rectangle launcherRect;
        private Vector2 launcherCenter;
        public int ballsLeft = 10;
        private float ballScale = 0.1f;
        private Texture2D emptyTex;
        /// <summary>
        /// Latch set on firing so a held button does not fire every frame; it clears when the
        /// button is released, or after the cooldown if bAutoFire is set.
        /// </summary>
        public bool bFiring = false;

        private Random random = new Random();

        public bool bAutoFire = true;

        public BallLauncher(int numStartingBalls)
        {
            launcherTex = new Texture2D[2];
            launcherTex[0] = Game1.Content.Load<Texture2D>(@"content\textures\launcher_layer1");
            launcherTex[1] = Game1.Content.Load<Texture2D>(@"content\textures\launcher_layer2");

            launcherRect = new Rectangle(0, 0, 128, 128);
            // Integer division puts the pivot at (64, 64), the center of the 128x128 frame.
            launcherCenter = new Vector2(launcherRect.Width / 2, launcherRect.Height / 2);

            pointerTex = Game1.Content.Load<Texture2D>(@"content\textures\helper");
            sourceRect = new Rectangle(0, 0, pointerTex.Width, pointerTex.Height);
            // The pivot sits 95% of the way down the pointer texture, so the pointer turns about
            // its base and reaches outward from the launcher.
            pointerCenter = new Vector2(pointerTex.Width / 2f, pointerTex.Height * 0.95f);

            emptyTex = Game1.Content.Load<Texture2D>(@"content\textures\empty");

            ballsLeft = numStartingBalls;

            RandomNextBall();
            SetBalls();
            // Backdating lastFireTime by one cooldown lets the first Update (currentTime 1 > -30 +
            // 30) allow a shot right away.
            lastFireTime = currentTime - fireDelay;

            // Starts latched if the mouse is already held, so a click carried over from a menu
            // does not fire at once.
            bFiring = (Mouse.GetState().LeftButton == ButtonState.Pressed);
        }

        public void RandomCurrentBall()
        {
            currentBall = new BallInfo();

            // Color index i selects the 40x40 cell at X = 40 * i in row 0 of the ball sheet.
            switch (random.Next(0, 5))
            {
                case 0:
                    currentBall.rect = new Rectangle(0 + 40 * 0, 0, 40, 40);
                    currentBall.color = Color.Red;
                break;
                case 1:
                    currentBall.rect = new Rectangle(0 + 40 * 1, 0, 40, 40);
                    currentBall.color = Color.Blue;
                break;
                case 2:
                    currentBall.rect = new Rectangle(0 + 40 * 2, 0, 40, 40);
                    currentBall.color = Color.Green;
                break;
                case 3:
                    currentBall.rect = new Rectangle(0 + 40 * 3, 0, 40, 40);
                    currentBall.color = Color.Yellow;
                break;
                case 4:
                    currentBall.rect = new Rectangle(0 + 40 * 4, 0, 40, 40);
                    currentBall.color = Color.Purple;
                break;
            }
            // Five of the 41 values 0..40 make a super ball, which moves the cell to row Y = 40.
            switch (new Random().Next(0, 41))
            {
                case 0:
                case 40:
                case 20:
                case 10:
                case 30:
                currentBall.bSuper = true;
                currentBall.rect.Y = 40;
                break;
            }

        }


        public void RandomNextBall()
        {
            // Works the same way as RandomCurrentBall but fills the queued ball that SetBalls will
            // load next.
            nextBall = new BallInfo();

            switch (random.Next(0, 5))
            {
                case 0:
                    nextBall.color = Color.Red;
                    nextBall.rect = new Rectangle(0 + 40 * 0, 0, 40, 40);
                    break;
                case 1:
                    nextBall.color = Color.Blue;
                    nextBall.rect = new Rectangle(0 + 40 * 1, 0, 40, 40);
                    break;
                case 2:
                    nextBall.rect = new Rectangle(0 + 40 * 2, 0, 40, 40);
                    nextBall.color = Color.Green;
                    break;
                case 3:
                    nextBall.rect = new Rectangle(0 + 40 * 3, 0, 40, 40);
                    nextBall.color = Color.Yellow;
                    break;
                case 4:
                    nextBall.rect = new Rectangle(0 + 40 * 4, 0, 40, 40);
                    nextBall.color = Color.Purple;
                    break;
            }
            switch (new Random().Next(0, 41))
            {
                case 0:
                case 40:
                case 20:
                case 10:
                case 30:
                    nextBall.bSuper = true;
                    nextBall.rect.Y = 40;
                    break;
            }
        }

        public void Update()
        {
            currentTime++;
            if (Game1.bHasFocus)
            {
                if (Game1.bUsingGamepad)
                    CheckXBoxInput();
                else
                    CheckPCInput();
            }

            // With the mouse, the angle follows the cursor every frame, so the clamp below only
            // keeps it within the arc.
            if(!Game1.bUsingGamepad)
                this.rotation = MathExtra.GetAngleFrom2DVectors(this.position, Game1.Cursor.position, true);

            // The cast truncates toward zero. For example, a rotation of 80 degrees gives d = 260
            // > 250, so the rotation becomes 70 degrees; -80 degrees gives d = 100 < 110, so it
            // becomes -70 degrees.
            int d = ((int)(MathHelper.ToDegrees(rotation) + 180) % 360);
            if (d < rotationLimits.X)
                rotation = MathHelper.ToRadians(rotationLimits.X - 180f);
            else if (d > rotationLimits.Y)
                rotation = MathHelper.ToRadians(rotationLimits.Y - 180f);

            // With auto-fire, clearing the latch once the cooldown has passed lets a held button
            // keep firing at one shot per cooldown.
            if(bAutoFire && currentTime > lastFireTime + fireDelay)
                bFiring = false;
        }

        private void CheckPCInput()
        {
            MouseState mouseState = Mouse.GetState();

            // Input is ignored while the level is adding balls, so the latch also stays as it is.
            if (!Game1.Level.bAddingBalls)
            {
                if (mouseState.LeftButton == ButtonState.Pressed)
                    Fire();
                else if (bFiring)
                    bFiring = false;
            }

        }

        private void CheckXBoxInput()
        {
            GamePadState padState = GamePad.GetState(PlayerIndex.One);

            // Both branches add stick X / 40 radians, so full deflection turns the launcher about
            // 0.025 radians per Update.
            if (padState.ThumbSticks.Left.X < 0f)
                rotation += (padState.ThumbSticks.Left.X / 40);
            else if (padState.ThumbSticks.Left.X > 0f)
                rotation += (padState.ThumbSticks.Left.X / 40);
            if (!Game1.Level.bAddingBalls)
            {
                if (padState.Buttons.A == ButtonState.Pressed ||
                    padState.Triggers.Right > 0f ||
                    padState.Triggers.Left > 0f)
                {
                    Fire();
                }
                else if (bFiring)
                {
                    bFiring = false;
                }
            }
        }

        private void Fire()
        {
            // A shot is allowed only when the level's ball list is not empty and its last ball has
            // a nonzero targetPosition. An empty list blocks firing entirely.
            if (Game1.Level.ball.Count > 0 && Game1.Level.ball[Game1.Level.ball.Count - 1].targetPosition != Vector2.Zero)
            {
                if (!bFiring && currentTime > lastFireTime + fireDelay)
                {
                    LaunchBall();
                    bFiring = true;
                    lastFireTime = currentTime;
                    // The queued ball moves in even when LaunchBall added nothing because
                    // ballsLeft was zero.
                    SetBalls();
                }
            }
        }

        public void LaunchBall()
        {
            // Rotation 0 means straight up, so sin gives X and negative cos gives Y in screen
            // space, where Y grows downward.
            Vector2 dir = new Vector2(0f, -1f);
            int degrees = ((int)(MathHelper.ToDegrees(rotation) + 180) % 360);
            // Within 5 degrees of either limit, the clamped rotation decides the direction, so a
            // cursor pointing past the arc cannot send the ball outside it.
            if (degrees <= rotationLimits.X + 5 || degrees >= rotationLimits.Y - 5)
            {
                if (degrees < rotationLimits.X)
                    rotation = MathHelper.ToRadians(rotationLimits.X - 180f);
                else if (degrees > rotationLimits.Y)
                    rotation = MathHelper.ToRadians(rotationLimits.Y - 180f);
                dir.X = (float)Math.Sin(this.rotation);
                dir.Y = -(float)Math.Cos(this.rotation);
                dir.Normalize();
            }
            else
            {
                if (Game1.bUsingGamepad)
                {
                    dir.X = (float)Math.Sin(this.rotation);
                    dir.Y = -(float)Math.Cos(this.rotation);
                    dir.Normalize();
                }
                else
                {
                    // Inside the arc with the mouse, the ball heads straight at the cursor instead
                    // of using the stored angle.
                    dir = Game1.Cursor.position - this.position;
                    dir.Normalize();
                }
            }

            // The speed is 12 units per step in any direction, because dir has unit length.
            Vector2 velocity = dir * launchSpeed;
            // With no balls left, the direction is still computed but no sound plays and no Ball
            // is created.
            if (ballsLeft > 0)
            {
                Game1.SoundManager.PlaySound("launcher");
                Ball ball = new Ball(position, velocity, currentBall.color, currentBall.rect, currentBall.bSuper);
                Game1.Level.ball.Add(ball);
                ballsLeft--;
            }
        }

        public void SetBalls()
        {
            // The bubble sound plays only while balls remain to load.
            if (ballsLeft > 0)
                Game1.SoundManager.RandomBubble();
            currentBall.color = nextBall.color;
            currentBall.bSuper = nextBall.bSuper;
            currentBall.rect = nextBall.rect;
            // Resetting the scale restarts the grow-in animation that Draw plays for the newly
            // loaded ball.
            ballScale = 0.1f;

            RandomNextBall();
        }

        public void Draw(Texture2D ballTex, SpriteBatch spriteBatch, SpriteBatch overlayBatch)
        {
            Color ballColor = Color.White;
            // The loaded ball is drawn faint, at alpha 0.4, outside play, and nearly opaque, at
            // 0.9, during play.
            if (Game1.gameState != Game1.GameState.playing)
                ballColor = new Color(new Vector4(1f, 1f, 1f, 0.4f));
            else
                ballColor = new Color(new Vector4(1f, 1f, 1f, 0.9f));

            // Only overlayBatch is begun and ended here, so the caller must already have begun
            // spriteBatch.
            overlayBatch.Begin(SpriteBlendMode.Additive);
            Color pointerColor = new Color(new Vector4(1f, 1f, 1f, 0.5f));
            // The pointer takes the loaded ball's color at half alpha; with no balls left it stays
            // white.
            if(ballsLeft > 0)
                pointerColor = new Color(new Vector4(currentBall.color.ToVector3().X, currentBall.color.ToVector3().Y, currentBall.color.ToVector3().Z, 0.5f));

            // Pausing halves every component, alpha included, which dims the additive pointer.
            if(Game1.gameState == Game1.GameState.paused)
                pointerColor = new Color(pointerColor.ToVector4() * 0.5f);

            overlayBatch.Draw(pointerTex, position, sourceRect, pointerColor, rotation, pointerCenter, 1.2f, SpriteEffects.None, 0);

            spriteBatch.Draw(launcherTex[0], position, launcherRect, Color.White, rotation, launcherCenter, 0.8f, SpriteEffects.None, 0);

            if (ballsLeft > 0)
            {
                // The loaded ball is drawn once currentTime is past lastFireTime + fireDelay - 40.
                // For example, after a shot at 100 the test is currentTime > 90.
                if (currentTime + 40 > lastFireTime + fireDelay)
                {
                    // The scale grows by 1.2 each draw. From 0.1 it passes 1 on the 13th draw at
                    // about 1.07, and it is held at 1 from the next draw on.
                    if (ballScale < 1f)
                        ballScale *= 1.2f;
                    else
                        ballScale = 1f;
                    // The origin (20, 20) is the center of the 40x40 cell, so the ball scales
                    // about the launcher's position.
                    spriteBatch.Draw(ballTex, position, currentBall.rect, ballColor, 0f, new Vector2(20, 20), ballScale, SpriteEffects.None, 0);
                }
            }

            // The top layer is drawn after the ball, so the ball appears to sit inside the
            // launcher.
            spriteBatch.Draw(launcherTex[1], position, launcherRect, new Color(new Vector4(1f, 1f, 1f, 0.5f)), rotation, launcherCenter, 0.8f, SpriteEffects.None, 0);

            overlayBatch.End();

        }
    }
}
