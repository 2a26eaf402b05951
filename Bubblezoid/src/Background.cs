using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bubblezoid
{
    class Background
    {
        SpriteBatch backgroundBatch;
        SpriteBatch foregroundBatch;
        SpriteBatch bubbleBatch;
        SpriteBatch postRenderBatch;

        Texture2D[] backgroundTex;
        Texture2D[] foregroundTex;
        Vector2 foregroundPos;

        Texture2D bubbleTex;

        Rectangle rect = new Rectangle(0, 0, 40, 40);
        Vector2 center = new Vector2(20, 20);

        int bubbleID = 0;
        double spawnDelay = 100.0f;

        Rectangle backgroundRect = new Rectangle(-10, -10, 800 + 20, 600 + 20);

        public struct Bubble
        {
            public Vector2 position;
            public Vector2 velocity;
            public float scale;
            public float waveValue;
            public bool bEnabled;
            public float time;
            public float timeAdd;
        };
        Bubble[] bubble;

        double lastSpawnTime;

        /***SHADER BLOCK***/
        Effect effect;
        EffectParameter timeParam;
        float time = 0;

        // Screen capture block. Anything rendered before this is in this texture.
        RenderTarget2D renderTarget;
        Texture2D texturedRenderedTo;
        /*****************/
        
        public Background()
        {
            backgroundBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            foregroundBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            bubbleBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);

            bubbleTex = Game1.Content.Load<Texture2D>(@"content\textures\clear_bubble");

            backgroundTex = new Texture2D[2];
            backgroundTex[0] = Game1.Content.Load<Texture2D>(@"content\textures\background");
            backgroundTex[1] = Game1.Content.Load<Texture2D>(@"content\textures\title");

            foregroundTex = new Texture2D[2];
            foregroundTex[0] = Game1.Content.Load<Texture2D>(@"content\textures\foreground");
            foregroundTex[1] = Game1.Content.Load<Texture2D>(@"content\textures\howtoplay");
            foregroundPos = Vector2.Zero;

            postRenderBatch = new SpriteBatch(Game1.Graphics.GraphicsDevice);
            renderTarget = new RenderTarget2D(Game1.Graphics.GraphicsDevice, 800, 600, 1, SurfaceFormat.Bgr32);
            texturedRenderedTo = new Texture2D(Game1.Graphics.GraphicsDevice, 800, 600, 1, ResourceUsage.ResolveTarget,
                Game1.Graphics.GraphicsDevice.DisplayMode.Format, ResourceManagementMode.Manual);

            effect = Game1.Content.Load<Effect>(@"content\effects\Water");
            timeParam = effect.Parameters["time"];

            bubble = new Bubble[100];

            SpawnBubble();
        }

        void SpawnBubble()
        {
            if (bubble[bubbleID].bEnabled == false)
            {
                bubble[bubbleID] = new Bubble();
                Random rndNumber = new Random();

                bubble[bubbleID].position = new Vector2(rndNumber.Next(0, 800), (600 + 50));
                bubble[bubbleID].scale = rndNumber.Next(30, 1200) / 1000.0f;
                bubble[bubbleID].velocity = new Vector2(0, -(float)rndNumber.Next(100, 400) / 300 + bubble[bubbleID].scale / 500);
                bubble[bubbleID].waveValue = rndNumber.Next(10, 50) / 100.0f;
                bubble[bubbleID].time = 0;
                bubble[bubbleID].timeAdd = bubble[bubbleID].scale / 10;
                bubble[bubbleID].bEnabled = true;
            }
            bubbleID++;
            if (bubbleID >= bubble.Length)
                bubbleID = 0;
        }

        public void Update(GameTime gameTime)
        {
            // Spawn a new bubble if it is time
            double gameTimeDouble = gameTime.TotalGameTime.TotalMilliseconds;

            time += 0.01f; // Old frame rate update.
            timeParam.SetValue(time);

            if (gameTimeDouble >= lastSpawnTime + spawnDelay)
            {
                lastSpawnTime = gameTimeDouble;
                SpawnBubble();
            }

            // Move the bubbles
            for (int i = 0; i < bubble.Length; i++)
            {
                if (bubble[i].bEnabled == true)
                {
                    bubble[i].time += bubble[i].timeAdd;
                    bubble[i].velocity.Y *= 1.005f;
                    bubble[i].position += bubble[i].velocity;
                    bubble[i].position.X += (float)Math.Sin(bubble[i].time) * bubble[i].waveValue;

                    // Kill bubbles that go off the top of the screen
                    if (bubble[i].position.Y < -50)
                        bubble[i].bEnabled = false;
                }
            }
        }

        public void Draw(bool bUseShader)
        {
            // Render everything into a new texture that the shader can work with. (this is called when the next render target is set in the function below)
            if (bUseShader == true)
                PreRender();

            // The background texture should ALWAYS be drawn. It is the base.
            DrawBackground();

            // The bubbles are next.
            if (bUseShader == true)
                DrawBubbles();


            // Run the shader effect and draw the wieird shiny bubbles
            if (bUseShader == true)
                PostRender();

            // Finally, draw the foreground if playing a level
            if (Game1.gameState == Game1.GameState.playing || Game1.gameState == Game1.GameState.paused || Game1.menu.bShowScores || Game1.menu.bShowRules)
                DrawForeground();
        }

        private void DrawBackground()
        {
            backgroundBatch.Begin(SpriteBlendMode.None);

            if (Game1.gameState != Game1.GameState.playing && Game1.gameState != Game1.GameState.paused && !Game1.menu.bShowScores
                && !Game1.menu.bShowRules)
                backgroundBatch.Draw(backgroundTex[1], backgroundRect, Color.White);
            else
                backgroundBatch.Draw(backgroundTex[0], backgroundRect, Color.White);

            backgroundBatch.End();
        }

        private void DrawBubbles()
        {
            bubbleBatch.Begin(SpriteBlendMode.Additive);

            for (int i = 0; i < bubble.Length; i++)
                bubbleBatch.Draw(bubbleTex, bubble[i].position, rect, Color.White, 0, center, bubble[i].scale, SpriteEffects.None, 0);

            bubbleBatch.End();
        }

        private void DrawForeground()
        {
            foregroundBatch.Begin(SpriteBlendMode.AlphaBlend);

            // Only draw the instuctions texture if the user is viewing the "How to Play" screen. Else, draw the playing texture
            if (Game1.menu.bShowRules == true)
                foregroundBatch.Draw(foregroundTex[1], foregroundPos, Color.White);
            else
                foregroundBatch.Draw(foregroundTex[0], foregroundPos, Color.White);

            foregroundBatch.End();
        }

        public void PreRender()
        {
            // Set the new render target. Imperative for shader
            if (Game1.bHasFocus == true)
                Game1.Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
        }

        public void PostRender()
        {
            // If the game doesnt have focus, nothing is on the render target, so the game wont draw. So dont run this code at all if the game is unfocused.
            if (Game1.bHasFocus == false)
                return;

            // Resolves the screen map into the current graphics device
            Game1.Graphics.GraphicsDevice.ResolveRenderTarget(0);

            // Set the regular screen as the new target, not the RenderMap that was set earlier
            Game1.Graphics.GraphicsDevice.SetRenderTarget(0, null);

            // Begin the effect pass
            effect.Begin();
            effect.CommitChanges();

            // Start drawing with the new effect being applied
            postRenderBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                postRenderBatch.Draw(renderTarget.GetTexture(), Vector2.Zero, Color.White);
                pass.End();
            }
            postRenderBatch.End();

            effect.End();
        }
    }
}
