using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Bubblezoid.Tests
{
    // The online Top 10 and a new high score on the PC, against the score server stand-in, which
    // the game reaches through http_proxy
    public class ScoresTests : IDisposable
    {
        /// <summary>
        /// Chosen once, when the class is first used, and shared by every test and every server
        /// start.
        /// </summary>
        static readonly int port = FreePort();
        readonly Process server;

        public ScoresTests()
        {
            // The proxy variable points the game's web requests at the local server, whatever host
            // they name.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            server = Process.Start(new ProcessStartInfo("mono", "ScoreServer.exe " + port)
                { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            // Waits up to 100 tries of 100 ms, about ten seconds, for the server to accept a
            // connection; if it never does, the tests go on and fail at their own requests.
            for (int n = 0; n < 100 && !Answers(); n++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            // WithoutTheServerTop10CannotConnect calls Dispose itself, so the server may already
            // be gone when xUnit calls it again.
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit();
        }

        static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port, which is read back before the
            // listener is released.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        static bool Answers()
        {
            try
            {
                // A completed TCP connect is enough to count the server as up; the connection is
                // closed at once.
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static void AddScore(string name, int score, string gametype)
        {
            new WebClient().DownloadString("http://127.0.0.1:" + port + "/games/xna/bubblezoid/addscore.php?name=" + name +
                "&score=" + score + "&gametype=" + gametype + "&difficulty=Easy");
        }

        static Game1 EndGameWithScore(int score)
        {
            Game1 game = Play.NewGame();
            Play.Click(game, MenuTests.x, MenuTests.startY);
            Game1.myScore = score;
            Game1.bEndGame = true;
            Play.Until(game, () => Game1.menu.bVisible);
            return game;
        }

        static Form OpenSubmit()
        {
            return Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.GetType().Name == "Submit");
        }

        [Fact]
        public void Top10ShowsTheTenBestAndTheArrowsSwitchTables()
        {
            // Twelve Classic scores from 100 to 1200: the table keeps the ten best, 1200 down to
            // 300, with P12 first.
            for (int n = 1; n <= 12; n++)
                AddScore("P" + n, n * 100, "Classic");
            AddScore("Tim", 777, "TimeAttack");
            Game1 game = Play.NewGame();

            Play.Click(game, MenuTests.x, MenuTests.top10Y);
            Assert.True(Game1.menu.bShowScores);
            Assert.Equal(10, Game1.menu.highscores.Count);
            Assert.Equal("P12", Game1.menu.highscores[0].name);
            Assert.Equal(300, Game1.menu.highscores[9].score);

            // (480, 120) is the arrow that switches to the Time Attack table, which holds only
            // Tim's score.
            Play.Click(game, 480, 120);
            Assert.Equal("Tim", Assert.Single(Game1.menu.highscores).name);
        }

        [Fact]
        public void WithoutTheServerTop10CannotConnect()
        {
            // Kills the server before the game starts, so the Top 10 request finds nothing
            // listening.
            Dispose();
            Game1 game = Play.NewGame();

            Play.Click(game, MenuTests.x, MenuTests.top10Y);

            Assert.False(Play.Field<bool>(Game1.menu, "bConnected"));
            Assert.Empty(Game1.menu.highscores);
        }

        [Fact]
        public void NewHighScoreOpensSubmitAndTheNameSentShowsInTheTop10()
        {
            EndGameWithScore(600);

            Form submit = OpenSubmit();
            // Types the name into the form's only text box and presses its only button to send it.
            submit.Controls.OfType<TextBox>().Single().Text = "Zed";
            submit.Controls.OfType<Button>().Single().PerformClick();

            Assert.Null(OpenSubmit());
            Assert.True(Game1.menu.bShowScores);
            Assert.Contains(Game1.menu.highscores, s => s.name == "Zed" && s.score == 600);
        }

        [Fact]
        public void ScoreNotAboveTheLocalTenthOpensNoSubmit()
        {
            Game1 game = EndGameWithScore(500);

            Assert.Null(OpenSubmit());
            Assert.False(Game1.bCheckHighscore);

            // The next game's score is checked against the local table too
            Play.Click(game, MenuTests.x, MenuTests.startY);
            Game1.bEndGame = true;
            Play.Until(game, () => Game1.menu.bVisible);
            Assert.False(Game1.bCheckHighscore);
        }
    }
}
