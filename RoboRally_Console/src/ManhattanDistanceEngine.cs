/*
 * Fills the cost table for one flag with a breadth-first search from the flag square. Each step
 * costs stepCost and goes to a neighbour that is not a pit and not behind a wall on the current
 * square. The same value is written for all four facings. Squares the search cannot reach keep
 * float.MinValue, which also marks unvisited squares during the search. A second pass lowers a
 * facing's cost by half a step when the square ahead holds an item and has a larger stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoboRally
{
    public class ManhattanDistanceEngine : BaseRobotEngine
    {

        private Direction[] directions = new Direction[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left };

        public ManhattanDistanceEngine()
            : base()
        {
        }

        public ManhattanDistanceEngine(string fileName)
            : base(fileName)
        {
        }

        protected override void InitiatePathCosts(int flagInd, GameCore gc)
        {
            ClearDistVals(flagInd);

            PositionQuality[][,] field = positionValues[flagInd];
            FlagInfo flag = flags[flagInd];


            Queue<Position> q = new Queue<Position>();

            // The flag square is set to 0 before it is queued, so the visited test keeps the
            // search from entering it again.
            SetDistVal(new Position(flag.X, flag.Y), flagInd, 0);
            q.Enqueue(new Position(flag.X, flag.Y));

            while (q.Count > 0)
            {
                Position current = q.Dequeue();
                // Facing 0 is enough here because SetDistVal keeps all four facings equal during
                // the search.
                float curDist = GetDistVal(current, flagInd);

                for (int i = 0; i < NUM_DIRECTIONS; ++i)
                {
                    Position neighbour = directions[i].GetNextPos(current);
                    // Breadth-first order means each square is first reached by a shortest path,
                    // so a square two steps away gets 2 * stepCost.
                    if (!gc.Map.HasWall(current.X, current.Y, directions[i]) && !gc.Map.IsPit(neighbour.X, neighbour.Y) &&
                        (GetDistVal(neighbour, flagInd) == float.MinValue))
                    {
                        SetDistVal(neighbour, flagInd, curDist + stepCost);
                        q.Enqueue(neighbour);
                    }
                }
            }

            for (int x = 0; x < Map.SIZE; ++x)
            {
                for (int y = 0; y < Map.SIZE; ++y)
                {
                    for (int d = 0; d < NUM_DIRECTIONS; ++d)
                    {
                        Direction cur_dir = (Direction)d;
                        Position p1 = cur_dir.GetNextPos(new Position(x, y));
                        // The square must not be a pit, must have no wall on this side, and the
                        // square in front must hold an item.
                        if (!gc.Map.IsPit(x, y) && !gc.Map.HasWall(x, y, cur_dir) && gc.Map.HasItem(p1.X, p1.Y))
                        {
                            // Compares with the largest of the four facing values at the square
                            // ahead; some of those may already have been lowered earlier in this
                            // loop.
                            if (field[d][x, y].Value < GetMaxDistVal(p1, flagInd))
                            {
                                // stepCost is an int, as its use in DynaProgEngine shows, so this
                                // is integer division: a stepCost of 5 lowers the value by 2. With
                                // stepCost 10, a square at 30 facing an item square at 40 drops to
                                // 25 for that facing only.
                                field[d][x, y].Value -= stepCost / 2;
                            }
                        }
                    }
                }
            }
        }


        private void ClearDistVals(int flagInd)
        {
            PositionQuality[][,] field = positionValues[flagInd];

            for (int d = 0; d < NUM_DIRECTIONS; ++d)
            {
                for (int x = 0; x < Map.SIZE; ++x)
                {
                    for (int y = 0; y < Map.SIZE; ++y)
                    {
                        field[d][x, y].Value = float.MinValue;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one value to all four facings of the square, so the search ignores which way the
        /// robot faces.
        /// </summary>
        private void SetDistVal(Position pos, int flagInd, float val)
        {
            positionValues[flagInd][0][pos.X, pos.Y].Value = val;
            positionValues[flagInd][1][pos.X, pos.Y].Value = val;
            positionValues[flagInd][2][pos.X, pos.Y].Value = val;
            positionValues[flagInd][3][pos.X, pos.Y].Value = val;
        }

        private float GetDistVal(Position pos, int flagInd)
        {
            return positionValues[flagInd][0][pos.X, pos.Y].Value;
        }

        /// <summary>
        /// Returns the largest of the square's four facing values.
        /// </summary>
        private float GetMaxDistVal(Position pos, int flagInd)
        {
            return Math.Max(positionValues[flagInd][0][pos.X, pos.Y].Value, Math.Max(positionValues[flagInd][1][pos.X, pos.Y].Value,
                Math.Max(positionValues[flagInd][2][pos.X, pos.Y].Value, positionValues[flagInd][3][pos.X, pos.Y].Value)));
        }
    }
}
