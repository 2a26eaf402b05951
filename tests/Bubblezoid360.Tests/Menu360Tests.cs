/*
 * Tests the pad-driven menu, the Top 10 table and the initials box by pressing keys through Play,
 * one frame down and one frame up per key. Each test starts from Play.NewGame, which resets
 * Game1's static state and gives the game a new storage folder. Assertions read Game1's shared
 * statics, so the tests rely on Play's assembly setting that turns off parallel runs.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Bubblezoid.Tests
{
    // The 360 build's menu, its Top 10 and its initials box, driven by the pad stand-in (arrows,
    // Enter = A, Escape = B)
    public class Menu360Tests
    {
        static string ScoresFile(int gametype, int difficulty)
        {
            // Each score table file sits under the storage folder that the last NewGame chose.
            return Path.Combine(Environment.GetEnvironmentVariable("XNA_STORAGE"), "Bubblezoid", "scores_" + gametype + "_" + difficulty + ".txt");
        }

        /// <summary>
        /// Enter starts play. The static end flags then finish the game with a chosen score, and
        /// frames run until the menu returns, for at most 1000 frames.
        /// </summary>
        static Game1 EndGameWithScore(int score)
        {
            Game1 game = Play.NewGame();
            Play.Press(game, Keys.Enter);
            Game1.myScore = score;
            Game1.bEndGame = true;
            Play.Until(game, () => Game1.menu.bVisible);
            return game;
        }

        [Fact]
        public void PadChoosesModeAndDifficultyAndStartsTheLevel()
        {
            Game1 game = Play.NewGame();

            // The second selector gets Right, Right, Left, a net single step, matching the one
            // Right the first selector gets.
            Play.Press(game, Keys.Down, Keys.Right, Keys.Down, Keys.Right, Keys.Right, Keys.Left, Keys.Up, Keys.Up, Keys.Enter);

            Assert.Equal(Game1.GameState.playing, Game1.gameState);
            Assert.Equal(Level.GameType.TimeAttack, Game1.Level.gametype);
            Assert.Equal(Level.Difficulty.Normal, Game1.Level.difficulty);
        }

        [Fact]
        public void Top10ShowsTheSavedTableAndTheSelectorsChangeIt()
        {
            Game1 game = Play.NewGame();

            Play.Press(game, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.True(Game1.menu.bShowScores);
            Assert.Equal(10, Game1.menu.highscores.Count);
            // The lowest saved entry is 500, below the 600 that later tests end with.
            Assert.Equal(500, Game1.menu.highscores[9].score);
            // The table is drawn, each score in its container
            Assert.True(Play.Marks(new Rectangle(150, 191, 50, 20)) > 0);

            Play.Press(game, Keys.Right, Keys.Down, Keys.Right);
            Assert.Equal(1, Game1.menu.scoresGametype);
            Assert.Equal(1, Game1.menu.scoresDifficulty);
            Assert.True(File.Exists(ScoresFile(1, 1)));
        }

        [Fact]
        public void NewHighScoreInitialsAreSavedAndShown()
        {
            Game1 game = EndGameWithScore(600);
            Assert.NotNull(Play.Field<object>(Game1.menu, "initials"));

            Play.Press(game, Keys.Down, Keys.Right, Keys.Down, Keys.Down, Keys.Enter);
            game.Tick();

            Assert.Null(Play.Field<object>(Game1.menu, "initials"));
            Assert.Equal(0, Play.Field<int>(Game1.menu, "currentItem"));
            Assert.Equal(Game1.GameState.stopped, Game1.gameState);
            Assert.True(Game1.menu.bShowScores);
            Assert.Contains("BCA, 600,", File.ReadAllText(ScoresFile(0, 0)));

            // A fresh Game1 keeps the same XNA_STORAGE, so it reads the file just written.
            Game1 restarted = new Game1();
            restarted.Tick();
            Play.Press(restarted, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal("BCA", Game1.menu.highscores[9].name);
        }

        [Fact]
        public void BCancelsTheInitials()
        {
            Game1 game = EndGameWithScore(600);

            // Escape stands for B. The Enter that follows must not save the score after the
            // cancel.
            Play.Press(game, Keys.Escape, Keys.Enter);

            Assert.Null(Play.Field<object>(Game1.menu, "initials"));
            Assert.DoesNotContain("600", File.ReadAllText(ScoresFile(0, 0)));
        }
    }
}
