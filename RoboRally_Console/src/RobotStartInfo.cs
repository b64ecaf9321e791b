namespace RoboRally
{
    /// <summary>
    /// Bundles information needed for robot initialization.
    /// </summary>
    public struct RobotStartInfo
    {
        /// <summary>
        /// The player's id.
        /// </summary>
        public int Id;

        /// <summary>
        /// The player's name.
        /// </summary>
        public string PlayersName;

        /// <summary>
        /// Number of the startposition where the player's robot starts.
        /// </summary>
        public int StartPosNum;

        /// <summary>
        /// The <see cref="RobotEngine"/> of the player's robot.
        /// In testcases, this is null.
        /// </summary>
        public IRobotEngine Engine;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">
        /// The player's id.
        /// </param>
        /// <param name="pName">
        /// The player's name.
        /// </param>
        /// <param name="startPos">
        /// The number of the startposition where the player's robot starts.
        /// </param>
        public RobotStartInfo(int id, string pName, int startPos)
        {
            Id = id;
            PlayersName = pName;
            StartPosNum = startPos;
            // Engine is not a constructor parameter but must still be assigned in a struct
            // constructor, so it starts as null. The field is public, so an engine can be set
            // after construction.
            Engine = null;
        }
    }
}
