/*
 * Integer grid coordinate with value equality, vector addition and subtraction, and a helper that
 * gives the axis direction from one point to another, with y growing downward.
 */
using System;

namespace RoboRally
{
    public struct Position
    {
        public int X;
        public int Y;

        public Position(int x, int y)
		{
			X = x;
			Y = y;
		}
		
		public override bool Equals(object obj) {
			if(obj is Position) {
				Position p = (Position) obj;
				return p.X == this.X && p.Y == this.Y;
			}
			else return false;
		}
		
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		
        public static bool operator ==(Position p1, Position p2)
        {
            return p1.X == p2.X && p1.Y == p2.Y;
        }
        public static bool operator !=(Position p1, Position p2)
        {
            return !(p1.X == p2.X && p1.Y == p2.Y);
        }
        public static Position operator +(Position p1, Position p2)
        {
            return new Position(p1.X + p2.X, p1.Y + p2.Y);
        }
        public static Position operator -(Position p1, Position p2)
        {
            return new Position(p1.X - p2.X, p1.Y - p2.Y);
        }
        /// <summary>
        /// X is compared before Y: from (2, 5) to (2, 1) the Y difference is 4, so the result is
        /// Up. Equal points throw. The orthogonality check is only a Debug.Assert, so in release
        /// builds a diagonal pair returns its horizontal direction.
        /// </summary>
        public static Direction GetDirection(Position from, Position to)
		{
			System.Diagnostics.Debug.Assert(Math.Abs(from.X - to.X) == 0 || Math.Abs(from.Y - to.Y) == 0, "the direction is not orthogonal");
			int diff = from.X - to.X;
			if (diff > 0) return Direction.Left;
			if (diff < 0) return Direction.Right;
			diff = from.Y - to.Y;
			if (diff > 0) return Direction.Up;
			if (diff < 0) return Direction.Down;
			throw new ArgumentException("Given points are the same point, therefore there is no direction from one to another.");
		}
    }
}
