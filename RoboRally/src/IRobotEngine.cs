/*
 * Calls a robot controller receives: setup, death with available positions, programming from a
 * motion card list, and laser hits.
 */
using System.Collections.Generic;

namespace RoboRally
{
    public interface IRobotEngine
    {
        string GetName();
        void Initialize(GameCore gc, Robot r);
        void RobotDied(GameCore gc, Robot r, List<RobotPosition> availablePositions);
        void ProgramRobot(GameCore gc, Robot r, List<MotionCard> cards);
        void LaserHits(GameCore gc, Robot r);
    }
}
