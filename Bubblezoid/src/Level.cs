/*
 * The rules of play. A level fills the top bands of its snap grid with balls, hands the launcher
 * its shots and, when a shot settles, pops groups of three or more of the shot's colour and drops
 * whatever no longer hangs from the top row. When the launcher is empty or the field is clear, the
 * field is pushed down one row, a new row grows in at the top and the launcher is refilled. In Time
 * Attack the clock runs down once a second and ends the game at zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bubblezoid
{
    public class Level
    {
        public enum GameType { Classic, TimeAttack }
        public enum Difficulty { Easy, Normal, Hard }

        public List<Ball> ball = new List<Ball>();
        public List<Ball> newBalls = new List<Ball>();
        public SnapGrid grid;
        public BallLauncher ballLauncher;
        // Ball positions are centres; 8 columns of 40 pixels and 8 bands of 66 pixels, centred on the launcher
        public Rectangle playArea = new Rectangle(250, 40, 340, 500);
        public bool bAddingBalls = false;
        public int timeLeft;
        public GameType gametype;
        public Difficulty difficulty;

        // Indexed by Difficulty
        int[] startingBalls = { 10, 8, 6 };
        int[] startingBands = { 2, 3, 4 };
        int[] startingTime = { 180, 120, 90 };

        // The launcher's colours; colour i is the cell at X = 40 * i of the ball sheet
        Color[] ballColor = { Color.Red, Color.Blue, Color.Green, Color.Yellow, Color.Purple };

        // Balls closer than this touch, as in Ball.bHasTwins
        const float neighbourDistance = 52;
        const int pointsPerBand = 16;

        Texture2D ballTex;
        Line line = new Line();
        Random random = new Random();
        double secondTimer = 0;

        public Level(GameType gametype, Difficulty difficulty)
        {
            this.gametype = gametype;
            this.difficulty = difficulty;

            grid = new SnapGrid(playArea);
            ballTex = Game1.Content.Load<Texture2D>(@"content\textures\balls");
            ballLauncher = new BallLauncher(startingBalls[(int)difficulty]);
            timeLeft = startingTime[(int)difficulty];

            for (int i = 0; i < pointsPerBand * startingBands[(int)difficulty]; i++)
                ball.Add(NewBall(grid.point[i]));
        }

        Ball NewBall(SnapGrid.GridPoint point)
        {
            int c = random.Next(0, ballColor.Length);
            Ball newBall = new Ball(point.coord, Vector2.Zero, ballColor[c], new Rectangle(40 * c, 0, 40, 40), false);
            newBall.targetPosition = point.coord;
            newBall.gridPointID = point.pointID;
            return newBall;
        }

        public void Update(GameTime gameTime)
        {
            ballLauncher.Update();

            // Balls remove themselves from the list while updating
            foreach (Ball b in ball.ToArray())
                b.Update();
            foreach (Ball b in newBalls.ToArray())
                b.Update();

            if (gametype == GameType.TimeAttack)
            {
                secondTimer += gameTime.ElapsedGameTime.TotalSeconds;
                if (secondTimer >= 1)
                {
                    secondTimer -= 1;
                    timeLeft--;
                    if (timeLeft <= 0)
                    {
                        timeLeft = 0;
                        Game1.bEndGame = true;
                    }
                }
            }

            if (bAddingBalls)
            {
                if (bSettled() && !newBalls.Exists(b => b.bPoppingUp))
                {
                    ball.AddRange(newBalls);
                    newBalls.Clear();
                    bAddingBalls = false;
                }
            }
            else if ((ballLauncher.ballsLeft == 0 || !ball.Exists(b => b.bEnabled)) && bSettled())
                AddRow();
        }

        // No enabled ball is still on its way to its place
        bool bSettled()
        {
            return !ball.Exists(b => b.bEnabled && b.position != b.targetPosition);
        }

        void AddRow()
        {
            bAddingBalls = true;

            foreach (Ball b in ball)
                if (b.bEnabled)
                    b.MoveBall(new Vector2(0, 60));

            for (int i = 0; i < pointsPerBand; i++)
            {
                Ball newBall = NewBall(grid.point[i]);
                newBall.bPoppingUp = true;
                newBall.scale = 0.1f;
                newBalls.Add(newBall);
            }

            ballLauncher.ballsLeft = startingBalls[(int)difficulty];
        }

        public void CheckForCombos()
        {
            // The shot that has just settled: the last ball in place
            Ball shot = ball.FindLast(b => b.bEnabled && b.position == b.targetPosition);
            if (shot == null)
                return;

            List<Ball> group;
            if (shot.bSuperBall)
                group = ball.FindAll(b => b.bEnabled && b.color == shot.color);
            else
                group = Connected(new List<Ball> { shot }, b => b.color == shot.color);

            if (group.Count >= 3 || shot.bSuperBall)
            {
                foreach (Ball b in group)
                {
                    b.Destroy();
                    Game1.myScore += 10;
                }
            }

            // Whatever no longer hangs from the top row drops
            List<Ball> hanging = Connected(ball.FindAll(b => b.bEnabled && b.targetPosition.Y < playArea.Y + 5), b => true);
            foreach (Ball b in ball)
            {
                if (b.bEnabled && !hanging.Contains(b))
                {
                    b.Drop();
                    Game1.myScore += 20;
                }
            }
        }

        // Grows the group by every enabled ball that matches and touches a ball of the group
        List<Ball> Connected(List<Ball> group, Predicate<Ball> match)
        {
            for (int i = 0; i < group.Count; i++)
            {
                foreach (Ball b in ball)
                {
                    if (b.bEnabled && match(b) && !group.Contains(b) &&
                        Vector2.Distance(b.targetPosition, group[i].targetPosition) < neighbourDistance)
                        group.Add(b);
                }
            }
            return group;
        }

        public void Draw(SpriteBatch spriteBatch, SpriteBatch overlayBatch)
        {
            foreach (Ball b in ball)
                b.Draw(ballTex, spriteBatch, overlayBatch);
            foreach (Ball b in newBalls)
                b.Draw(ballTex, spriteBatch, overlayBatch);

            ballLauncher.Draw(ballTex, spriteBatch, overlayBatch);

            if (!Game1.bUsingGamepad)
            {
                line.InitLine(ballLauncher.position, Game1.Cursor.position);
                line.Draw(spriteBatch);
            }
        }
    }
}
