// Stand-in for the XNA Framework's game loop and window (Microsoft's XNA runs on Windows/DirectX
// only). Run opens a Windows Forms window the size of the back buffer and calls Update then Draw
// about 60 times a second; each call advances the game clock by a fixed 1/60 s. Tick runs one such
// frame without a window (the back buffer is still drawn), which is how the tests drive a game.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public TimeSpan TotalGameTime { get; internal set; }
        public TimeSpan ElapsedGameTime { get; internal set; }
    }

    public class GraphicsDeviceManager
    {
        public int PreferredBackBufferWidth = 800;
        public int PreferredBackBufferHeight = 600;
        public GraphicsDevice GraphicsDevice { get; private set; }

        public GraphicsDeviceManager(Game game)
        {
            game.graphics = this;
        }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan frameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphics;
        readonly GameTime gameTime = new GameTime();
        bool bInitialized, bExiting, bMouseVisible;
        GameWindow window;

        public ContentManager Content { get; private set; }
        public event EventHandler Exiting;

        public Game()
        {
            Content = new ContentManager(this);
        }

        internal GraphicsDevice Device { get { return graphics.GraphicsDevice; } }

        // True while the window has the focus; always true without a window.
        public bool IsActive { get { return window == null || window.bActive; } }

        public bool IsMouseVisible
        {
            get { return bMouseVisible; }
            set
            {
                if (window != null && value != bMouseVisible)
                {
                    if (value)
                        Cursor.Show();
                    else
                        Cursor.Hide();
                }
                bMouseVisible = value;
            }
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        // One frame: Update then Draw, the clock a fixed 1/60 s further on.
        public void Tick()
        {
            if (!bInitialized)
            {
                bInitialized = true;
                graphics.CreateDevice();
                Initialize();
            }
            if (bExiting)
                return;
            gameTime.ElapsedGameTime = frameTime;
            gameTime.TotalGameTime += frameTime;
            Update(gameTime);
            if (!bExiting)
                Draw(gameTime);
        }

        public void Run()
        {
            Application.EnableVisualStyles();
            window = new GameWindow(this, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            Application.Run(window);
        }

        public void Exit()
        {
            bExiting = true;
            if (Exiting != null)
                Exiting(this, EventArgs.Empty);
            if (window != null)
                window.Close();
        }

        public void Dispose() { }

        class GameWindow : Form
        {
            readonly Game game;
            readonly Timer timer = new Timer();
            readonly System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();
            TimeSpan due;
            internal bool bActive = true;
            int wheel;
            bool bLeftDown;

            internal GameWindow(Game game, int width, int height)
            {
                this.game = game;
                Text = game.GetType().Namespace;
                ClientSize = new Size(width, height);
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                DoubleBuffered = true;
                Activated += delegate { bActive = true; };
                Deactivate += delegate { bActive = false; };
                // A frame is due every 1/60 s of the clock; late frames catch up, a few at a time
                timer.Interval = 1;
                timer.Tick += delegate
                {
                    if (clock.Elapsed < due)
                        return;
                    for (int n = 0; n < 4 && clock.Elapsed >= due; n++)
                    {
                        due += frameTime;
                        game.Tick();
                    }
                    Invalidate();
                };
                Shown += delegate { clock.Start(); timer.Start(); };
                FormClosed += delegate { timer.Stop(); };
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (game.Device != null)
                    e.Graphics.DrawImageUnscaled(game.Device.BackBuffer, 0, 0);
            }

            protected override bool IsInputKey(System.Windows.Forms.Keys keyData) { return true; }

            protected override void OnKeyDown(KeyEventArgs e) { Keyboard.Press(ToXna(e.KeyCode), true); }
            protected override void OnKeyUp(KeyEventArgs e) { Keyboard.Press(ToXna(e.KeyCode), false); }

            static Input.Keys ToXna(System.Windows.Forms.Keys key)
            {
                if (key == System.Windows.Forms.Keys.ControlKey)
                    return Input.Keys.LeftControl;
                return (Input.Keys)(int)key;
            }

            protected override void OnMouseMove(MouseEventArgs e) { SetMouse(e); }
            // A click brings the window the keyboard, as a window manager would
            protected override void OnMouseDown(MouseEventArgs e) { Activate(); bLeftDown |= e.Button == MouseButtons.Left; SetMouse(e); }
            protected override void OnMouseUp(MouseEventArgs e) { bLeftDown &= e.Button != MouseButtons.Left; SetMouse(e); }
            protected override void OnMouseWheel(MouseEventArgs e) { wheel += e.Delta; SetMouse(e); }

            void SetMouse(MouseEventArgs e)
            {
                Mouse.SetState(new MouseState(e.X, e.Y, wheel, bLeftDown ? Input.ButtonState.Pressed : Input.ButtonState.Released));
            }
        }
    }
}
