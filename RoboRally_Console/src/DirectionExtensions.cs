namespace RoboRally
{
	/// <summary>
	/// Rotation helpers assume Direction values 0 to 3 run clockwise, starting at Up.
	/// </summary>
	public static class DirectionExtensions
	{
        #region constants

        /// <summary>
        /// Rows are looked up by (int)Direction, so they follow the enum's clockwise order. y grows
        /// downward, so Up is (0,-1).
        /// </summary>
        public static Position[] directions = new Position[4]{
            new Position(0,-1),
            new Position(1,0),
            new Position(0,1),
            new Position(-1,0)
		};
		#endregion
		#region direction manipulation methods
		/// <summary>
		/// Returns next direction after clockwise rotation
		/// </summary>
		/// <returns>Returns next direction after clockwise rotation.</returns>
		public static Direction NextCW(this Direction d)
		{
			return (Direction) (((int)(d) + 1) % 4);
		}
		/// <summary>
		/// Returns next direction after counter clockwise rotation
		/// </summary>
		/// <returns>Returns next direction after counter clockwise rotation</returns>
		public static Direction NextCCW(this Direction d)
		{
			// Adding 3 instead of subtracting 1 keeps the operand non-negative, because C# % keeps
			// the sign: Up (0) gives 3.
			return (Direction) (((int)(d) + 3) % 4);
		}
		/// <summary>
		/// Returns opposite direction to this direction
		/// </summary>
		/// <returns>Returns opposite direction to this direction.</returns>
		public static Direction Opposite(this Direction d)
		{
			return (Direction) (((int)(d) + 2) % 4);			
		}
		public static Position GetNextPos(this Direction d, Position p)
		{
			return new Position(p.X + directions[(int)d].X, p.Y + directions[(int)d].Y);
		}
		#endregion

        #region conversion methods

        public static Direction Letter2Direction(char c)
		{
			switch(c)
			{
                case 'U':
                case 'u':
                    return Direction.Up;
                case 'D':
				case 'd':
					return Direction.Down;
				case 'L':
				case 'l':
					return Direction.Left;
				case 'R':
				case 'r':
					return Direction.Right;
			}
			// Any other character falls back to Up rather than failing.
			return Direction.Up;
		}
        public static string ConvertToString(this Direction d)
        {
            switch (d)
            {
                case Direction.Up:
                    return RrApp.GetString("Up");
                case Direction.Right:
                    return RrApp.GetString("Right");
                case Direction.Down:
                    return RrApp.GetString("Down");
                case Direction.Left:
                    return RrApp.GetString("Left");
            }
            // A value outside the four directions yields an empty string.
            return "";
        }
        #endregion
    }
}
