using System;
using Microsoft.Xna.Framework;

namespace Bubblezoid
{
    static class MathExtra
    {
        /// <summary>
        /// The angle of "to" seen from "from": 0 straight up, growing clockwise on screen (Y grows
        /// downward), so that sin gives X and -cos gives Y of the direction.
        /// </summary>
        public static float GetAngleFrom2DVectors(Vector2 from, Vector2 to, bool bRadians)
        {
            float angle = (float)Math.Atan2(to.X - from.X, from.Y - to.Y);
            if (bRadians)
                return angle;
            return MathHelper.ToDegrees(angle);
        }
    }
}
