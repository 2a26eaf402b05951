// Drives the real Game1 the way a player does, through the XNA stand-in: input is set, then frames
// are run one Tick at a time.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bubblezoid.Tests
{
    static class Play
    {
        public static Game1 NewGame(bool bPadConnected = false)
        {
            Game1.gameState = Game1.GameState.stopped;
            Game1.bEndGame = Game1.bGameOver = Game1.bExitGame = Game1.bCheckHighscore = Game1.bUseShader = false;
            Game1.myScore = 0;
            Environment.SetEnvironmentVariable("XNA_GAMEPAD", bPadConnected ? "1" : null);
            Environment.SetEnvironmentVariable("XNA_STORAGE", Path.Combine(Path.GetTempPath(), "bubblezoid-tests-" + Guid.NewGuid()));
            Microsoft.Xna.Framework.Input.Mouse.SetState(new MouseState());
            Keyboard.SetState(new KeyboardState());
            Game1 game = new Game1();
            game.Tick();
            return game;
        }

        public static void Frames(Game1 game, int count)
        {
            for (int n = 0; n < count; n++)
                game.Tick();
        }

        public static void Mouse(Game1 game, int x, int y, bool bPressed = false, int wheel = 0)
        {
            Microsoft.Xna.Framework.Input.Mouse.SetState(new MouseState(x, y, wheel, bPressed ? ButtonState.Pressed : ButtonState.Released));
            game.Tick();
        }

        // Moves the mouse there, then presses and releases the left button, a frame each
        public static void Click(Game1 game, int x, int y)
        {
            Mouse(game, x, y);
            Mouse(game, x, y, true);
            Mouse(game, x, y);
        }

        public static void Hold(Game1 game, params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            game.Tick();
        }

        // Presses each key for a frame and lets it go for a frame
        public static void Press(Game1 game, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hold(game, key);
                Hold(game);
            }
        }

        // Runs frames until the condition holds, failing after the limit
        public static void Until(Game1 game, Func<bool> condition, int limit = 1000)
        {
            for (int n = 0; n < limit && !condition(); n++)
                game.Tick();
            Assert.True(condition());
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // How many pixels of the screen in this area differ from the colour of its first pixel
        public static int Marks(Rectangle area)
        {
            Bitmap screen = Game1.Graphics.GraphicsDevice.BackBuffer;
            Color plain = screen.GetPixel(area.X, area.Y);
            int marks = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (screen.GetPixel(x, y) != plain)
                        marks++;
            return marks;
        }
    }
}
