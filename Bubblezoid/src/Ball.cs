/*
 * Simulates one bubble: a fired shot, a ball settled on the snap grid, or a ball shrinking away
 * after it is popped or dropped. Update is called each frame and does the work in a fixed order:
 * velocity decay or drop acceleration, pop-in growth, shrink after disabling, moving toward a
 * target, then collision checks for a moving shot. A shot that hits the ceiling or another ball
 * picks a free grid point, marks it occupied and sets it as targetPosition, and the ball glides
 * there. Ball shares grid occupancy, the level's ball list and the end-game flag with Game1.Level
 * and Game1. MoveBall and Drop shift settled balls, and bHasTwins tests for same-coloured
 * neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Bubblezoid
{
    public class Ball
    {
        Rectangle sourceRect;
        Vector2 center;
        public Vector2 position = Vector2.Zero;
        Vector2 velocity = Vector2.Zero;
        /// <summary>
        /// Applied each frame to a free shot, so after 100 frames about 0.996^100 ≈ 0.67 of the
        /// speed is left.
        /// </summary>
        float velocityDecay = 0.996f;
        float rotation = 0f;
        public float speed = 0f;
        public float scale = 1f;

        /// <summary>
        /// Starts above 1, so a ball that is disabled without dropping first swells and then
        /// shrinks once Update has lowered this below 1.
        /// </summary>
        float scaleModifier = 1.15f;

        public bool bEnabled = true;  
        /// <summary>
        /// Vector2.Zero means no target; any other value makes Update steer the ball to it.
        /// </summary>
        public Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// Speed while gliding to a target, and the speed a shot must exceed before wall and ball
        /// collisions are checked.
        /// </summary>
        float moveSpeed = 1;

        Point size = new Point(40, 40);

        BoundingSphere collision = new BoundingSphere();

        

        /// <summary>
        /// Trims the collision radius below the sprite's half-width, so with size 40 and scale 1
        /// the radius is 20 − 4 = 16.
        /// </summary>
        float resizeMod = 4;

        /// <summary>
        /// Index into Game1.Level.grid.point for the slot this ball holds, or -1 when it holds
        /// none.
        /// </summary>
        public int gridPointID = -1;

        public Color color = Color.Red;
        Color[] blurColor = new Color[5];

        public bool bSuperBall = false;
        
        public bool bAutoMove = false;
        public bool bDropping = false;
        public bool bPoppingUp = false;

        public Ball( Vector2 spawnPosition, Vector2 spawnVelocity, Color ballColor, Rectangle rect, bool bsuperball)
        {
            color = ballColor;
            bSuperBall = bsuperball;
            sourceRect = rect;
            // Sprite origin at the middle of the source rectangle, so position is the ball's
            // centre when drawn.
            center = new Vector2(rect.Width / 2f, rect.Height / 2f);
            // size.X / 2 is integer division, and the radius is fixed here without later scale
            // changes.
            collision.Radius = ((size.X / 2) * scale) - resizeMod;
            position = spawnPosition;

            velocity = spawnVelocity;

            // Falling alpha values for the motion-trail copies drawn in Draw.
            blurColor[4] = new Color(new Vector4(0.4f, 0.4f, 0.4f, 0.4f));
            blurColor[3] = new Color(new Vector4(0.35f, 0.35f, 0.35f, 0.35f));
            blurColor[2] = new Color(new Vector4(0.3f, 0.3f, 0.3f, 0.3f));
            blurColor[1] = new Color(new Vector4(0.25f, 0.25f, 0.25f, 0.25f));
            blurColor[0] = new Color(new Vector4(0.2f, 0.2f, 0.2f, 0.2f));
        }

        public void Update()
        {
            #region movement and world collision
            //if ball is a moving shot, check for ball and world collision
            if (!bAutoMove)
                velocity *= velocityDecay;
            else
            {
                // A dropping ball speeds up 20% per frame toward its target and frees its grid
                // slot on the first frame.
                if (bDropping)
                {
                    moveSpeed *= 1.2f;

                    if (bEnabled)
                        Destroy();
                }

            }

            if (bPoppingUp)
            {
                // Grows 10% per frame up to full size: from 0.5 it passes 1 on the eighth frame
                // and is clamped on the next.
                if (scale < 1)
                    scale *= 1.1f;
                else
                {
                    scale = 1;
                    bPoppingUp = false;
                }
            }
            


            //Decaying Size
            if (!bEnabled)
            {
                // Dropping balls shrink by 5% per frame. Others use a factor lowered by 0.02 per
                // frame, which starts at 1.13 and drops below 1 after eight frames. Around the
                // 58th frame it turns negative, scale goes below zero and the ball is removed.
                if (bDropping)
                    scaleModifier = 0.95f;
                else
                    scaleModifier -= 0.02f;

                scale *= scaleModifier;

                if (scale <= 0)
                    Remove();
            }

            //Add velocity
            position += velocity;

            speed = velocity.Length();

            // Velocity set here is added to position on the next frame.
            if (targetPosition != Vector2.Zero)
            {
                float targetDist = Vector2.Distance(position, targetPosition);

                // Snaps exactly onto the target once within one step, so the ball never overshoots
                // it.
                if (targetDist > moveSpeed)
                {
                    Vector2 dir = Vector2.Subtract(targetPosition, position);
                    dir.Normalize();

                    velocity = dir * moveSpeed;
                }
                else
                {
                    if (position != targetPosition)
                    {
                        position = targetPosition;
                        velocity = Vector2.Zero;

                        // An auto-move ends quietly, while a shot reaching its grid slot triggers
                        // the combo check.
                        if (bAutoMove)
                            bAutoMove = false;
                        else
                            //Final position reached, check for combos
                            Game1.Level.CheckForCombos();
                    }
                }
            }
            #endregion

            // Settled balls still refresh their collision sphere; only shots faster than moveSpeed
            // test walls and other balls.
            if (!bAutoMove && !bPoppingUp)
            {
				UpdateCollision();	
				
                if (velocity.Length() > moveSpeed)
                {
                    //Collide with level walls
                    CheckWorldCollision();

                    //Collide with balls
                    CheckBallCollision();
                }

            }

        }

        /// <summary>
        /// Once a grid target is set, the sphere sits on the target slot rather than the moving
        /// ball, so later shots collide with where the ball will end up.
        /// </summary>
        void UpdateCollision()
        {
            if (targetPosition != Vector2.Zero)
            {
                collision.Center.X = targetPosition.X;
                collision.Center.Y = targetPosition.Y;
            }
            else
            {
                collision.Center.X = position.X;
                collision.Center.Y = position.Y;
            }
        }

        /// <summary>
        /// Side walls reflect X velocity and clamp the ball inside the play area, using its
        /// 40-pixel width at the right edge. Reaching the ceiling stops vertical motion and snaps
        /// the ball to the grid. The bottom has no wall.
        /// </summary>
        void CheckWorldCollision()
        {
            //Checking to see left and right walls
            if (position.X < Game1.Level.playArea.X)
            {
                position.X = Game1.Level.playArea.X;
                velocity.X *= -1;
            }
            else if (position.X + size.X > Game1.Level.playArea.X + Game1.Level.playArea.Width)
            {
                position.X = Game1.Level.playArea.X + Game1.Level.playArea.Width - size.X;
                velocity.X *= -1;
            }
            //Checking for a ceiling collision, no floor collision
            if (position.Y < Game1.Level.playArea.Y)
            {
                position.Y = Game1.Level.playArea.Y;
                velocity.Y = 0;

                //Snap the ball in place
                SnapInPlace(-1);
            }
        }

        /// <summary>
        /// Skips itself and disabled balls. On contact the ball backs up by one velocity step, so
        /// it is no longer overlapping, and then snaps next to the ball it hit.
        /// </summary>
        void CheckBallCollision()
        {
            for (int i = 0; i < Game1.Level.ball.Count; i++)
            {
                //Collising with currently launching ball, skip check
                if (Game1.Level.ball[i] == this || !Game1.Level.ball[i].bEnabled)
                    continue;

                        if (collision.Intersects(Game1.Level.ball[i].collision))
                        {
                            position -= velocity;
                            velocity = Vector2.Zero;

                            //so you can't get the ball to glitch into the grid, just snap it in back into position
                            SnapInPlace(i);
                        }
                }
            }

        /// <summary>
        /// Candidates are free grid points within 50 of the struck ball (or of this ball on a
        /// ceiling hit). The winner is the candidate closest to this ball, also within 50. For
        /// example, with the struck ball at (100,100), this ball at (125,120) and free points at
        /// (130,110) and (70,110), both points are candidates and (130,110) wins at about 11.2
        /// away. If none is found, gridPointID stays -1 and no target is set.
        /// </summary>
        void SnapInPlace(int collisionBallID)
        {
            float maxDist = 50f;//need max dist for finding available grid coords in proximity

            Vector2 checkPos;

            if (collisionBallID > -1)
                checkPos = Game1.Level.ball[collisionBallID].position;//use ball that ball collided into's position
            else
                checkPos = position;//use ball's position

            List<int> availableSnapCoordsID = new List<int>();

            gridPointID = -1;//to be safe set to default

            //grab available grid coords(unoccupied ones) that fall within the specified distance, and store their ID
            for (int loop = 0; loop < Game1.Level.grid.point.Count; loop++)
            {
                if (!Game1.Level.grid.point[loop].bOccupied)
                {
                    float dist = Vector2.Distance(Game1.Level.grid.point[loop].coord, checkPos);

                    if (dist < maxDist)
                        availableSnapCoordsID.Add(loop);
                }
            }

            //Check for closest
            maxDist = 50;

            foreach (int loop in availableSnapCoordsID)
            {
                float dist = Vector2.Distance(Game1.Level.grid.point[loop].coord, position);

                if (dist < maxDist)
                {
                    gridPointID = loop;
                    maxDist = dist;
                }
            }

            availableSnapCoordsID.Clear();
            
            //Found availability gridpoint
            if (gridPointID != -1)
            {
                //add the grid reference to the ball
                SnapGrid.GridPoint gridPoint = Game1.Level.grid.GetPoint(gridPointID);

                gridPoint.bOccupied = true; //set to occupied in grid

                targetPosition = gridPoint.coord;//set target position of ball to grid point


                //Creeping too dangerously close, end game
                if (Vector2.Distance(targetPosition, Game1.Level.ballLauncher.position) < 80)
                {
                    //game lost
                    Game1.bEndGame = true;
                }

            }

            // Moves the collision sphere onto the new target at once, so other balls in the same
            // frame see the reserved slot.
            UpdateCollision();


        }

        /// <summary>
        /// The trail is drawn only for a fast shot more than 120 from the launcher. It is four
        /// fading copies stepped back 2 to 5 velocities and scaled 0.95 down to 0.8. overlayBatch
        /// is begun and ended here for each ball. The main sprite goes to spriteBatch without Begin
        /// or End here. It is drawn faint (alpha 0.2) outside the playing state.
        /// </summary>
        public void Draw(Texture2D texture, SpriteBatch spriteBatch, SpriteBatch overlayBatch)
        {
            overlayBatch.Begin(SpriteBlendMode.Additive);

            if (Game1.Level.ballLauncher != null)//only do if near level start
            {
                if (velocity.Length() > moveSpeed && Vector2.Distance(position, Game1.Level.ballLauncher.position) > 120)
                {
                    overlayBatch.Draw(texture, position - (velocity * 2), sourceRect, blurColor[4], rotation, center, scale * 0.95f, SpriteEffects.None, 0);
                    overlayBatch.Draw(texture, position - (velocity * 3), sourceRect, blurColor[3], rotation, center, scale * 0.90f, SpriteEffects.None, 0);
                    overlayBatch.Draw(texture, position - (velocity * 4), sourceRect, blurColor[2], rotation, center, scale * 0.85f, SpriteEffects.None, 0);
                    overlayBatch.Draw(texture, position - (velocity * 5), sourceRect, blurColor[1], rotation, center, scale * 0.8f, SpriteEffects.None, 0);

                }
            }

            Color spriteColor = new Color(new Vector4(1, 1, 1, 1));
                
            if (Game1.gameState != Game1.GameState.playing)
            {
                spriteColor = new Color(new Vector4(1, 1, 1, 0.2f));
            }

            spriteBatch.Draw(texture, position, sourceRect, spriteColor, rotation, center, scale, SpriteEffects.None, 0);


            overlayBatch.End();

        }

        /// <summary>
        /// Stops collisions and combo matching with this ball and frees its grid slot. The ball
        /// stays in the list until Update shrinks it and calls Remove.
        /// </summary>
        public void Destroy()
        {
            bEnabled = false;
            //Remove reference from gridpoint
            SnapGrid.GridPoint gridPoint = Game1.Level.grid.GetPoint(gridPointID);
            gridPoint.bOccupied = false;
        }

        public void Remove()
        {
            Game1.Level.ball.Remove(this);
        }


        /// <summary>
        /// Sets a target offset from the current position and switches to auto-move. An enabled,
        /// non-dropping ball whose target comes within 18 above the launcher, or within 80 of it,
        /// ends the game.
        /// </summary>
        public void MoveBall(Vector2 distance)
        {
            targetPosition = position + distance;

            //Creeping too dangerously close, end game
            if (bEnabled && !bDropping)
            {
                if (targetPosition.Y >= Game1.Level.ballLauncher.position.Y - 18 || Vector2.Distance(targetPosition, Game1.Level.ballLauncher.position) < 80)
                {
                    //game lost
                    Game1.bEndGame = true;

                }
            }

            bAutoMove = true;

            if (gridPointID == -1)//occupied grid slots dont matter
                return;

            // A 60-pixel move down hands occupancy to the grid point 16 entries later, for example
            // ID 5 to 21. The game ends if that index falls outside the grid.
            if (distance.Y == 60)//Dropping
            {
                if (gridPointID + 16 >= Game1.Level.grid.point.Count)
                {
                    Game1.bEndGame = true;//screwed
                }
                else
                {
                    SnapGrid.GridPoint point = Game1.Level.grid.point[gridPointID];
                    SnapGrid.GridPoint newPoint = Game1.Level.grid.point[gridPointID + 16];

                    point.bOccupied = false;
                    newPoint.bOccupied = true;
                    gridPointID = gridPointID + 16;//set new ID because even though its a different object, it has the same reference
                }
            }
        }

        /// <summary>
        /// bDropping must be set before MoveBall so the end-game check is skipped. A Y offset of
        /// 400 is not 60, so grid occupancy is left for Destroy to clear.
        /// </summary>
        public void Drop()
        {
            bDropping = true;
            MoveBall(new Vector2(0, 400));
        }

        #region Combo Func

        /// <summary>
        /// Compares target positions, not current ones, so balls still gliding count at their final
        /// slots. It searches both the level's balls and its new balls for an enabled,
        /// same-coloured ball within 52.
        /// </summary>
        public bool bHasTwins(Level level)
        {
            foreach (Ball ball in level.ball)
            {
                if (ball != this && ball.bEnabled)
                    if (Vector2.Distance(ball.targetPosition, targetPosition) < 52)
                        if (ball.color == color)
                            return true;
            }

            foreach (Ball ball in level.newBalls)
            {
                if (ball != this && ball.bEnabled)
                    if (Vector2.Distance(ball.targetPosition, targetPosition) < 52)
                        if (ball.color == color)
                            return true;
            }

            return false;
        }
        #endregion
    }




}
