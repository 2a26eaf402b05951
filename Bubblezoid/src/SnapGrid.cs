/*
 * Lays out a staggered grid of snap positions over a play area and answers lookups against the
 * level's balls. The constructor fills the point list once. GetPoint finds a point by ID, isEmpty
 * checks whether any other enabled ball sits at or is heading to a spot, and getBall finds the
 * enabled ball assigned to a grid ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Bubblezoid
{
    public class SnapGrid
    {
        public struct GridPoint
        {
            public int pointID;
            public Vector2 coord;
            public bool bOccupied;
        }
        public List<GridPoint> point;
        public SnapGrid(Rectangle playArea)
        {
            point = new List<GridPoint>();
            int id = 0;
            // Each 66-pixel row band holds two staggered rows. The first has points at (x, y) with
            // even IDs, and the second has points offset by (20, 33) with odd IDs.
            for (int y = playArea.Y; y < playArea.Height + playArea.Y; y += 66)
            {
                // Columns step by 40 pixels while x is at most X + Width - 40. For example, with
                // X=0 and Width=120, x takes 0, 40 and 80, giving six points per band.
                for (int x = playArea.X; x <= playArea.X + playArea.Width - 40; x += 40)
                {
                    GridPoint proto = new GridPoint();
                    GridPoint proto2 = new GridPoint();
                    proto.pointID = id;
                    proto.coord = new Vector2(x, y);
                    proto.bOccupied = false;

                    proto2.pointID = id + 1;
                    proto2.coord = new Vector2(x + 20, y + 33);
                    proto2.bOccupied = false;

                    point.Add(proto);
                    point.Add(proto2);
                    id += 2;
                }
            }
        }

        /// <summary>
        /// This is a linear scan that keeps the last match. If no ID matches, it returns a default
        /// GridPoint.
        /// </summary>
        public GridPoint GetPoint(int pointID)
        {
            GridPoint ret = new GridPoint();
            foreach (GridPoint gp in point)
            {
                if (gp.pointID == pointID) 
                    ret = gp;
            }
            return ret;
        }

        public bool isEmpty(Ball ballAsking, Vector2 targetPos)
        {
            foreach (Ball someBall in Game1.Level.ball)
            {
                if (someBall != ballAsking && someBall.bEnabled)
                {
                    // Positions must be exactly equal as vectors, so nearby but unequal positions
                    // still count as empty.
                    if (someBall.position == targetPos || someBall.targetPosition == targetPos) return false;
                }
            }
            return true;
        }

        public Ball getBall(int gridPointID)
        {
            if (gridPointID < 0) return null;
            // IDs run from 0 up to the point count minus 1 in consecutive order, so any value
            // outside that range cannot match a grid point.
            if (gridPointID >= Game1.Level.grid.point.Count) return null;
            foreach (Ball someBall in Game1.Level.ball)
            {
                if (someBall.bEnabled && someBall.gridPointID == gridPointID)
                       return someBall; 
            }
            return null;
        }
    }
}
