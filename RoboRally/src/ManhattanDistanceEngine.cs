/*
 * Computes a cost for every cell toward one flag with a breadth-first search from the flag, adding
 * stepCost per move and giving all four facings the same value. A move is blocked by a wall on the
 * current cell's side or by a pit on the target cell, and unreached cells keep float.MinValue. A
 * second pass then lowers a facing's value by half a step where that facing looks, with no wall
 * between, at a cell holding an item whose best facing value is higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoboRally
{
    public class ManhattanDistanceEngine : BaseRobotEngine
    {
        private Direction[] directions = new Direction[] {Direction.Up, Direction.Right, Direction.Down, Direction.Left, };

        #region Constructors
        public ManhattanDistanceEngine()
            : base()
        {
        }

        public ManhattanDistanceEngine(string fileName)
            : base(fileName)
        {
        }
        #endregion

        #region BaseRobotEngine implementation
        protected override void InitiatePathCosts(int flagInd, GameCore gc)
        {
            ClearDistVals(flagInd);
            FlagInfo flg = flags[flagInd];
            Queue<Position> q = new Queue<Position>();
            
            SetDistVal(new Position(flg.X, flg.Y), flagInd, 0);
            q.Enqueue(new Position(flg.X, flg.Y));

            while (q.Count > 0)
            {
                Position curr = q.Dequeue();
                float currVal = GetDistVal(curr, flagInd);

                // For all neighbors
                for (int i = 0; i < directions.Length; i++)
                {
                    Position neighbor = directions[i].GetNextPos(curr);
                    // A cell is unexplored while its value is still float.MinValue, so each cell
                    // is enqueued at most once, at its first and shortest distance.
                    if (!gc.Map.HasWall(curr.X, curr.Y, directions[i]) && !gc.Map.IsPit(neighbor.X, neighbor.Y) &&
                        GetDistVal(neighbor, flagInd) == float.MinValue) // if we haven't explored it yet
                    {
                        SetDistVal(neighbor, flagInd, currVal + stepCost);
                        q.Enqueue(neighbor);
                    }
                }
            }

            for (int x = 0; x < Map.SIZE; x++)
            {
                for (int y = 0; y < Map.SIZE; y++)
                {
                    for (int direction = 0; direction < NUM_DIRECTIONS; direction++)
                    {
                        Direction dir = (Direction)direction;
                        Position itemPos = dir.GetNextPos(new Position(x, y));
                        
                        // is there an item in that direction without a wall in between,
                        // and is the value here below the item's value
                        if (!gc.Map.IsPit(x, y) && !gc.Map.HasWall(x, y, dir) && gc.Map.HasItem(itemPos.X, itemPos.Y))
                        {
                            // Only this one facing is changed. stepCost / 2 is integer division,
                            // so a stepCost of 5 subtracts 2.
                            if (positionValues[flagInd][direction][x, y].Value < GetMaxDistVal(itemPos, flagInd))
                                positionValues[flagInd][direction][x, y].Value -= (stepCost / 2);
                        }
                    }
                }
            }

        }
        private void ClearDistVals(int flagInd)
        {
            PositionQuality[][,] posVals = positionValues[flagInd];
            for (int dir = 0; dir < NUM_DIRECTIONS; dir++)
            {
                for (int x = 0; x < Map.SIZE; x++)
                {
                    for (int y = 0; y < Map.SIZE; y++)
                    {
                        posVals[dir][x, y].Value = float.MinValue;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the same value to all four facing layers, which is why GetDistVal can read layer
        /// 0 alone during the search.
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
        /// Returns the best of the four facing values at a cell; after the second pass these can
        /// differ.
        /// </summary>
        private float GetMaxDistVal(Position pos, int flagInd)
        {
            return Math.Max(positionValues[flagInd][0][pos.X, pos.Y].Value,
                Math.Max(positionValues[flagInd][1][pos.X, pos.Y].Value,
                Math.Max(positionValues[flagInd][2][pos.X, pos.Y].Value,
                positionValues[flagInd][3][pos.X, pos.Y].Value)));
        }
        #endregion
    }
}
