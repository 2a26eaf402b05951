// Stand-in for the XNA Framework's input (Microsoft's XNA runs on Windows/DirectX only). The game
// window feeds Mouse and Keyboard (SetState); tests may feed them the same way. The game pad is a
// plain stand-in driven by the keyboard: arrows = D-pad and left stick, Enter = A, Escape = B,
// Backspace = Back, Space = Start, Y = Y, Ctrl = right trigger. It reports IsConnected only when the
// environment variable XNA_GAMEPAD is 1; its buttons follow the keyboard either way.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    // Values are the Windows virtual-key codes, as in XNA.
    public enum Keys
    {
        Back = 8, Enter = 13, Escape = 27, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40,
        A = 65, D = 68, S = 83, W = 87, Y = 89, LeftControl = 162, RightControl = 163
    }

    public struct MouseState
    {
        public int X { get; private set; }
        public int Y { get; private set; }
        public int ScrollWheelValue { get; private set; }
        public ButtonState LeftButton { get; private set; }

        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton) : this()
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheel;
            LeftButton = leftButton;
        }
    }

    public static class Mouse
    {
        static MouseState state;

        public static MouseState GetState() { return state; }
        public static void SetState(MouseState mouseState) { state = mouseState; }
    }

    public struct KeyboardState
    {
        readonly Keys[] keys;

        public KeyboardState(params Keys[] keys) { this.keys = keys; }

        public bool IsKeyDown(Keys key) { return keys != null && System.Array.IndexOf(keys, key) >= 0; }
    }

    public static class Keyboard
    {
        static readonly List<Keys> down = new List<Keys>();

        public static KeyboardState GetState() { return new KeyboardState(down.ToArray()); }

        public static void SetState(KeyboardState keyboardState)
        {
            down.Clear();
            foreach (Keys key in System.Enum.GetValues(typeof(Keys)))
                if (keyboardState.IsKeyDown(key))
                    down.Add(key);
        }

        internal static void Press(Keys key, bool bDown)
        {
            down.Remove(key);
            if (bDown)
                down.Add(key);
        }
    }

    public struct GamePadButtons
    {
        public ButtonState A, B, Back, Start, Y;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            KeyboardState k = Keyboard.GetState();
            GamePadState state = new GamePadState();
            state.IsConnected = playerIndex == PlayerIndex.One && System.Environment.GetEnvironmentVariable("XNA_GAMEPAD") == "1";
            state.Buttons.A = Button(k, Keys.Enter);
            state.Buttons.B = Button(k, Keys.Escape);
            state.Buttons.Back = Button(k, Keys.Back);
            state.Buttons.Start = Button(k, Keys.Space);
            state.Buttons.Y = Button(k, Keys.Y);
            state.DPad.Up = Button(k, Keys.Up);
            state.DPad.Down = Button(k, Keys.Down);
            state.DPad.Left = Button(k, Keys.Left);
            state.DPad.Right = Button(k, Keys.Right);
            state.ThumbSticks.Left = new Vector2(Axis(k, Keys.Right, Keys.Left), Axis(k, Keys.Up, Keys.Down));
            state.Triggers.Right = k.IsKeyDown(Keys.LeftControl) || k.IsKeyDown(Keys.RightControl) ? 1 : 0;
            return state;
        }

        static ButtonState Button(KeyboardState k, Keys key) { return k.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released; }

        static float Axis(KeyboardState k, Keys plus, Keys minus) { return (k.IsKeyDown(plus) ? 1 : 0) - (k.IsKeyDown(minus) ? 1 : 0); }
    }
}
