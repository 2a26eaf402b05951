/*
 * Starts levels through the title menu and checks shooting, aiming, matching, dropping, the
 * pushed-down field, the Time Attack clock, game over, pause and volume. The helpers build exact
 * fields: Field replaces every ball with ones placed on grid points, and Settle adds a shot just
 * short of its point and runs one Tick so the level resolves it at once. Both write straight into
 * Game1.Level, so they must run after StartLevel has created the level. Time is counted in frames
 * through Play.Frames and Play.Until, 60 of them to one second of the level clock.
 */
using System.Drawing;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using XnaColor = Microsoft.Xna.Framework.Color;
using XnaRectangle = Microsoft.Xna.Framework.Rectangle;

namespace Bubblezoid.Tests
{
    // Playing a level
    public class PlayTests
    {
        /// <summary>
        /// Each click on the mode item before start flips the game type, so 1 starts Time Attack
        /// and 0 starts Classic, both on the default Easy difficulty.
        /// </summary>
        static Game1 StartLevel(int modeClicks = 0)
        {
            Game1 game = Play.NewGame();
            for (int n = 0; n < modeClicks; n++)
                Play.Click(game, MenuTests.x, MenuTests.modeY);
            Play.Click(game, MenuTests.x, MenuTests.startY);
            return game;
        }

        // A field of the given colours at the given grid points (null: none)
        static void Field(params object[] pointsAndColours)
        {
            // Arguments come in pairs of grid point and colour, and pair n/2 becomes ball n/2 of
            // the level, which is how the tests find balls by index. An odd count or wrong types
            // make the indexing or the casts throw.
            Game1.Level.ball.Clear();
            for (int n = 0; n < pointsAndColours.Length; n += 2)
                Game1.Level.ball.Add(BallAt((int)pointsAndColours[n], (XnaColor)pointsAndColours[n + 1]));
        }

        static Ball BallAt(int pointID, XnaColor color, bool bSuper = false)
        {
            // Position and target are both the grid point's coordinate, with zero velocity, so the
            // ball starts at rest on its point.
            Vector2 coord = Game1.Level.grid.point[pointID].coord;
            Ball ball = new Ball(coord, Vector2.Zero, color, new XnaRectangle(0, 0, 40, 40), bSuper);
            ball.targetPosition = coord;
            ball.gridPointID = pointID;
            return ball;
        }

        // A shot one frame away from settling at the grid point
        static Ball Settle(Game1 game, int pointID, XnaColor color, bool bSuper = false)
        {
            Ball shot = BallAt(pointID, color, bSuper);
            // Half a pixel below its point, the shot does not yet equal its target, so the next
            // Tick brings it there and runs the settling that the tests then check.
            shot.position += new Vector2(0, 0.5f);
            Game1.Level.ball.Add(shot);
            game.Tick();
            return shot;
        }

        [Fact]
        public void StartShowsTheChosenLevelAndTheHud()
        {
            Game1 game = Play.NewGame();
            Rectangle hud = new Rectangle(690, 60, 100, 200);
            Assert.Equal(0, Play.Marks(hud));

            Play.Click(game, MenuTests.x, MenuTests.difficultyY);
            Play.Click(game, MenuTests.x, MenuTests.startY);

            Assert.Equal(Game1.GameState.playing, Game1.gameState);
            Assert.Equal(Level.Difficulty.Normal, Game1.Level.difficulty);
            // 48 is three rows of 16, the row size the new-row test counts; Normal loads the
            // launcher with 8 balls.
            Assert.Equal(48, Game1.Level.ball.Count);
            Assert.Equal(8, Game1.Level.ballLauncher.ballsLeft);
            // Score, next ball and balls left
            Assert.True(Play.Marks(hud) > 500);
        }

        [Fact]
        public void ClickFiresOncePerCooldownAndTheShotSticks()
        {
            Game1 game = StartLevel();
            int balls = Game1.Level.ball.Count;

            // Press, release, press: two clicks, yet only one ball is added and ballsLeft drops
            // from 10 to 9, because the second click falls within the cooldown.
            Play.Mouse(game, 400, 300, true);
            Play.Mouse(game, 400, 300);
            Play.Mouse(game, 400, 300, true);
            Assert.Equal(balls + 1, Game1.Level.ball.Count);
            Assert.Equal(9, Game1.Level.ballLauncher.ballsLeft);

            Ball shot = Game1.Level.ball[balls];
            // Exact float equality: the shot must end precisely on a grid point's coordinate.
            Play.Until(game, () => shot.position == shot.targetPosition);
            Assert.Contains(Game1.Level.grid.point, p => p.coord == shot.targetPosition);
        }

        [Fact]
        public void LauncherFollowsTheCursorWithinSeventyDegrees()
        {
            Game1 game = StartLevel();

            Play.Mouse(game, 500, 450);
            // At (500, 450) the cursor is as far right of the launcher's pivot as it is above it,
            // giving 45 degrees. At (0, 550) it lies further left than 70 degrees, so the rotation
            // stops at -70.
            Assert.Equal(45, Microsoft.Xna.Framework.MathHelper.ToDegrees(Game1.Level.ballLauncher.rotation), 0);
            Play.Mouse(game, 0, 550);
            Assert.Equal(-70, Microsoft.Xna.Framework.MathHelper.ToDegrees(Game1.Level.ballLauncher.rotation), 0);
        }

        [Fact]
        public void ShotBouncesOffTheSideWall()
        {
            Game1 game = StartLevel();
            // With the left half of the field gone, the shot aimed far left reaches the wall
            // instead of sticking to a ball.
            Game1.Level.ball.RemoveAll(b => b.position.X < 400);

            Play.Mouse(game, 0, 450, true);
            Play.Mouse(game, 0, 450);
            Ball shot = Game1.Level.ball[Game1.Level.ball.Count - 1];
            // The shot's X is expected to equal playArea.X exactly when it meets the wall; five
            // frames later it has turned back to the right.
            Play.Until(game, () => shot.position.X == Game1.Level.playArea.X);
            float x = shot.position.X;
            Play.Frames(game, 5);

            Assert.True(shot.position.X > x);
        }

        [Fact]
        public void ThreeOfAColourPopAndWhatHangsFromThemDrops()
        {
            Game1 game = StartLevel();
            // Ball indices follow the pairs: 0 is red at point 0, 1 red at 2, 2 blue at 4, 3 blue
            // at 16. A red shot at point 1 makes three reds, which pop; the blue at 16 hung only
            // from them and drops, while the blue at 4 stays.
            Field(0, XnaColor.Red, 2, XnaColor.Red, 4, XnaColor.Blue, 16, XnaColor.Blue);
            Ball hanging = Game1.Level.ball[3];

            Ball shot = Settle(game, 1, XnaColor.Red);

            Assert.False(shot.bEnabled);
            Assert.False(Game1.Level.ball[0].bEnabled);
            Assert.True(hanging.bDropping);
            Assert.True(Game1.Level.ball[2].bEnabled);
            // Three pops at 10 points each, plus 20 for the one dropped ball, give 50.
            Assert.Equal(3 * 10 + 20, Game1.myScore);
            // The dropped ball falls faster and faster
            float y = hanging.position.Y;
            Play.Frames(game, 20);
            Assert.True(hanging.position.Y > y + 100);
        }

        [Fact]
        public void TwoOfAColourStayAndBallsLinkedToTheTopStay()
        {
            Game1 game = StartLevel();
            // Only two reds meet, so nothing pops and the blue at 16 still hangs from the red at
            // 0.
            Field(0, XnaColor.Red, 16, XnaColor.Blue);

            Settle(game, 1, XnaColor.Red);

            Assert.True(Game1.Level.ball.TrueForAll(b => b.bEnabled && !b.bDropping));
            Assert.Equal(0, Game1.myScore);
        }

        [Fact]
        public void SuperBallPopsItsWholeColour()
        {
            Game1 game = StartLevel();
            // The super shot at point 1 pops the reds at 0 and 10 as well, though they need not
            // touch it: three pops of 10 make 30, and only the blue at 4 is left.
            Field(0, XnaColor.Red, 10, XnaColor.Red, 4, XnaColor.Blue);

            Settle(game, 1, XnaColor.Red, true);

            Assert.Single(Game1.Level.ball.FindAll(b => b.bEnabled));
            Assert.Equal(30, Game1.myScore);
        }

        [Fact]
        public void EmptyLauncherPushesTheFieldDownAndANewRowGrowsIn()
        {
            Game1 game = StartLevel();
            Ball top = Game1.Level.ball[0];
            // One Tick with an empty launcher starts a new row of 16 and reloads the launcher to
            // 10. Once the row is in, 32 plus 16 balls stand, and the top-left ball has moved down
            // one row, from point 0 to point 16, at y 100.
            Game1.Level.ballLauncher.ballsLeft = 0;
            game.Tick();

            Assert.True(Game1.Level.bAddingBalls);
            Assert.Equal(16, Game1.Level.newBalls.Count);
            Assert.Equal(10, Game1.Level.ballLauncher.ballsLeft);
            Play.Until(game, () => !Game1.Level.bAddingBalls);
            Assert.Equal(16 * 3, Game1.Level.ball.Count);
            Assert.Equal(16, top.gridPointID);
            Assert.Equal(100, top.position.Y);
        }

        [Fact]
        public void ClearedFieldGetsANewRow()
        {
            Game1 game = StartLevel();
            // With no balls left the level grows a fresh row by itself, and the adding flag is
            // already clear once its 16 balls stand.
            Game1.Level.ball.Clear();

            Play.Until(game, () => Game1.Level.ball.Count == 16);
            Assert.False(Game1.Level.bAddingBalls);
        }

        [Fact]
        public void TimeAttackCountsDownToTimesUpAndTheMenuReturns()
        {
            Game1 game = StartLevel(1);
            // The Time Attack clock starts at 180 seconds and 60 frames take one away: 180 - 1 =
            // 179.
            Play.Frames(game, 60);
            Assert.Equal(179, Game1.Level.timeLeft);

            // From 1 second, 60 more frames reach 0 and end the game; the menu then returns
            // showing the Time Attack score table, scoresGametype 1.
            Game1.Level.timeLeft = 1;
            Play.Frames(game, 60);
            Assert.Equal(0, Game1.Level.timeLeft);
            Assert.Equal(Game1.GameState.ending, Game1.gameState);

            Play.Until(game, () => Game1.menu.bVisible);
            Assert.Equal(Game1.GameState.stopped, Game1.gameState);
            Assert.Equal(1, Game1.menu.scoresGametype);
        }

        [Fact]
        public void ClassicClockDoesNotRun()
        {
            Game1 game = StartLevel();
            // Two seconds of frames leave the Classic clock at its full 180.
            Play.Frames(game, 120);

            Assert.Equal(180, Game1.Level.timeLeft);
        }

        [Fact]
        public void BallPushedPastTheLastBandEndsTheGame()
        {
            Game1 game = StartLevel();
            // Point 112 begins the eighth row of 16. The push when the empty launcher reloads
            // moves that ball a row lower, past the last band, and the game ends.
            Field(0, XnaColor.Red, 112, XnaColor.Blue);
            Game1.Level.ballLauncher.ballsLeft = 0;
            game.Tick();

            Assert.Equal(Game1.GameState.ending, Game1.gameState);
            Assert.True(Game1.bGameOver);
            Play.Until(game, () => Game1.menu.bVisible);
        }

        [Fact]
        public void EscapePausesWithTheMusicLoweredAndResumes()
        {
            Game1 game = StartLevel(1);
            float volume = Game1.SoundManager.musicVolume;

            // Pausing lowers the music and stops the clock, so 120 frames leave timeLeft
            // unchanged; a second Escape restores both.
            Play.Press(game, Keys.Escape);
            Assert.Equal(Game1.GameState.paused, Game1.gameState);
            Assert.True(Game1.SoundManager.musicVolume < volume);
            int timeLeft = Game1.Level.timeLeft;
            Play.Frames(game, 120);
            Assert.Equal(timeLeft, Game1.Level.timeLeft);

            Play.Press(game, Keys.Escape);
            Assert.Equal(Game1.GameState.playing, Game1.gameState);
            Assert.Equal(volume, Game1.SoundManager.musicVolume);
        }

        [Fact]
        public void MouseWheelTurnsTheMusicDownAndUp()
        {
            Game1 game = StartLevel();
            float volume = Game1.SoundManager.musicVolume;

            // One notch down, a wheel value of -120, lowers the music by 0.05. Going back to 0
            // raises it again, so the volume follows each change of the wheel value between
            // frames.
            Play.Mouse(game, 400, 300, false, -120);
            Assert.Equal(volume - 0.05f, Game1.SoundManager.musicVolume, 3);
            // The audio engine is updated, so the music plays at that volume
            Assert.Equal(Game1.SoundManager.musicVolume, Play.Field<AudioCategory>(Game1.SoundManager, "music").Volume);
            Play.Mouse(game, 400, 300, false, 0);
            Assert.Equal(volume, Game1.SoundManager.musicVolume, 3);
        }
    }
}
