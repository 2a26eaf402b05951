/*
 * Drives the title menu the way a player would: each test builds a game with Play.NewGame, moves
 * and clicks the mouse at the constants' coordinates or presses keys through Play, then checks the
 * menu's fields, reading private ones through Play.Field, or counts what Play.Marks finds drawn in
 * a screen rectangle. Menu and game state live in static members of Game1, so every test reads
 * them there rather than through the game object it holds. The pad test works only through keys,
 * because the input stub turns the keyboard into the pad.
 */
using System.Drawing;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Bubblezoid.Tests
{
    // The title menu, its items, the water-effect checkbox and the pad on the PC
    public class MenuTests
    {
        // Where the mouse stands over each menu item, and over the other controls
        public const int x = 400, startY = 235, modeY = 275, difficultyY = 315, top10Y = 355, rulesY = 395, exitY = 435;

        [Fact]
        public void StartsOnTheTitleMenuWithTheMenuSong()
        {
            Game1 game = Play.NewGame();

            Assert.True(Game1.menu.bVisible);
            Assert.Equal(Game1.GameState.stopped, Game1.gameState);
            Assert.True(Play.Field<Cue>(Game1.SoundManager, "musicCue").IsPlaying);
            // The six items are drawn down the middle of the screen
            Assert.True(Play.Marks(new Rectangle(300, 225, 200, 220)) > 1000);
        }

        [Fact]
        public void MouseHighlightsAnItemAndAClickChoosesIt()
        {
            Game1 game = Play.NewGame();

            Play.Mouse(game, x, rulesY);
            // Hovering alone makes the item current. Counting down from start at y 235 in steps of
            // 40, rules is the fifth item, index 4. Only the second call, with the button down,
            // opens the rules.
            Assert.Equal(4, Play.Field<int>(Game1.menu, "currentItem"));
            Play.Mouse(game, x, rulesY, true);

            Assert.True(Game1.menu.bShowRules);
        }

        [Fact]
        public void ModeCyclesClassicAndTimeAttack()
        {
            Game1 game = Play.NewGame();

            // The mode item has two values, so each click flips currentGametype between 0 and 1.
            Play.Click(game, x, modeY);
            Assert.Equal(1, Game1.menu.currentGametype);
            Play.Click(game, x, modeY);
            Assert.Equal(0, Game1.menu.currentGametype);
        }

        [Fact]
        public void DifficultyCyclesEasyNormalHard()
        {
            Game1 game = Play.NewGame();

            // Difficulty starts at 0 and takes three values: two clicks give 2, and the third
            // wraps back to 0.
            Play.Click(game, x, difficultyY);
            Play.Click(game, x, difficultyY);
            Assert.Equal(2, Game1.menu.currentDifficulty);
            Play.Click(game, x, difficultyY);
            Assert.Equal(0, Game1.menu.currentDifficulty);
        }

        [Fact]
        public void HowToPlayReturnsWithBackOrEscape()
        {
            Game1 game = Play.NewGame();

            Play.Click(game, x, rulesY);
            // y 515 lies below the exit item; on the rules screen a click there goes back to the
            // menu.
            Play.Click(game, x, 515);
            Assert.False(Game1.menu.bShowRules);

            Play.Click(game, x, rulesY);
            Play.Press(game, Keys.Escape);
            Assert.False(Game1.menu.bShowRules);
            Assert.True(Game1.menu.bVisible);
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            Game1 game = Play.NewGame();
            bool bExited = false;
            game.Exiting += delegate { bExited = true; };

            Play.Click(game, x, exitY);

            Assert.True(bExited);
        }

        [Fact]
        public void CheckboxTurnsTheWaterEffectOnAndOff()
        {
            Game1 game = Play.NewGame();
            // Either side of the menu items, above the checkbox
            Rectangle left = new Rectangle(0, 0, 240, 540), right = new Rectangle(560, 0, 240, 540);

            // (770, 570) is the checkbox near the bottom right corner. The strips either side stay
            // empty while the effect is off, which the last assertion checks straight after the
            // second click.
            Play.Click(game, 770, 570);
            Assert.True(Game1.bUseShader);
            // The bubbles rise from below the screen
            Play.Frames(game, 300);
            Assert.True(Play.Marks(left) + Play.Marks(right) > 0);

            Play.Click(game, 770, 570);
            Assert.False(Game1.bUseShader);
            Assert.Equal(0, Play.Marks(left) + Play.Marks(right));
        }

        [Fact]
        public void PadDrivesTheMenuCheckboxLauncherAndVolumeOnThePC()
        {
            Game1 game = Play.NewGame(true);

            Play.Press(game, Keys.Y);
            Assert.True(Game1.bUseShader);

            // Down moves from the start item to the mode item, and Right cycles it to Time Attack.
            Play.Press(game, Keys.Down, Keys.Right);
            Assert.Equal(1, Game1.menu.currentGametype);
            // Up returns to the start item, and Enter, the pad's A, begins the level in the chosen
            // mode.
            Play.Press(game, Keys.Up, Keys.Enter);
            Assert.Equal(Level.GameType.TimeAttack, Game1.Level.gametype);

            Play.Hold(game, Keys.Right);
            Assert.True(Game1.Level.ballLauncher.rotation > 0);
            // Holding the trigger fires a single shot, taking the launcher from 10 to 9 on the
            // default Easy level.
            Play.Hold(game, Keys.LeftControl);
            Assert.Equal(9, Game1.Level.ballLauncher.ballsLeft);

            float volume = Game1.SoundManager.musicVolume;
            // During play, the pad's down lowers the music instead of moving through the menu.
            Play.Hold(game, Keys.Down);
            Assert.True(Game1.SoundManager.musicVolume < volume);
        }
    }
}
