namespace RoboRally
{
    /// <summary>
    /// Stores a robot position and direction, for possible robot return positions.
    /// </summary>
    public struct RobotPosition
    {
        /// <summary>
        /// Robots Position on map.
        /// </summary>
        public Position Position;

        /// <summary>
        /// Robots Direction.
        /// </summary>
        public Direction Direction;

        /// <summary>
        /// Constructor of the class. 
        /// </summary>
        /// <param name="p">
        /// Robots final Position.
        /// </param>
        /// <param name="d">
        /// Robots Direction.
        /// </param>
        public RobotPosition(Position p, Direction d)
        {
            // A struct constructor must assign every field before it returns, so both Position and
            // Direction are set here even when the defaults would fit.
            this.Position = p;
            this.Direction = d;
        }
    }
}
