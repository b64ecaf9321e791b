/*
 * Computes, for one flag, a cost for every cell and facing by spreading probability backwards from
 * the flag through reversedGraph, whose predecessor links each carry a float weight. Each cell and
 * facing has a ProbNode recording the card count at which it was first reached. For each later
 * card count it also records the probability mass and the laser exposure arriving at that count.
 * InitiatePathCosts resets the nodes, seeds the flag cell, runs up to 100 propagation passes and
 * then folds each node's distribution into positionValues.
 */
using System.Collections.Generic;
using System.Linq;

namespace RoboRally
{
    public class DynaProgEngine : BaseRobotEngine
    {
        private const int MAX_PASSES_PER_NODE = 100;
        private Direction[] directions = new Direction[] {Direction.Up, Direction.Right, Direction.Down, Direction.Left,};
        /// <summary>
        /// There is one ProbNode per facing and map cell. They are allocated once by the
        /// constructors and reset, not reallocated, for each flag.
        /// </summary>
        private ProbNode[, ,] probs = new ProbNode[NUM_DIRECTIONS, Map.SIZE, Map.SIZE];

        #region Constructors
        public DynaProgEngine()
            : base()
        {
            CreateProbNodes();
        }

        public DynaProgEngine(string fileName)
            : base(fileName)
        {
            CreateProbNodes();
        }

        private void CreateProbNodes()
        {
            for (int i = 0; i < NUM_DIRECTIONS; i++)
            {
                for (int j = 0; j < Map.SIZE; j++)
                {
                    for (int k = 0; k < Map.SIZE; k++)
                    {
                        probs[i, j, k] = new ProbNode();
                    }
                }
            }
        }
        #endregion

        #region BaseRobotEngine implementation
        protected override void InitiatePathCosts(int flagInd, GameCore gc)
        {
            ClearDistVals(flagInd);
            PositionQuality[][,] posVals = positionValues[flagInd];
            FlagInfo flg = flags[flagInd];

            Queue<Position> q = new Queue<Position>();
            List<KeyValuePair<ProbNode, ReverseNode>> updated = new List<KeyValuePair<ProbNode, ReverseNode>>();

            // first initialize the flag nodes
            for (int i = 0; i < NUM_DIRECTIONS; i++)
            {
                ProbNode pn = probs[i, flg.X, flg.Y];
                pn.MinCardDist = 0;
                // All four facings on the flag cell start at card count 0 with probability 1 and
                // no lasers.
                pn.Probs[0] = 1f;
                pn.AverageLasers[0] = 0f;
                updated.Add(new KeyValuePair<ProbNode,ReverseNode>(pn, reversedGraph[i][flg.X][flg.Y]));
            }

            // Pass cardDist pushes the mass that reaches the flag in exactly cardDist cards one
            // card further back. count is read before the inner loop, so nodes first reached
            // during a pass are appended to updated but processed only in the next pass.
            for (int cardDist = 0; cardDist < MAX_PASSES_PER_NODE; ++cardDist)
            {
                // For cardDist = 0, we start from 0
                // For cardDist != 0, the flag nodes are skipped
                int startInd = (cardDist == 0 ? 0 : NUM_DIRECTIONS);
                int count = updated.Count;
                sbyte newCardDist = (sbyte)(cardDist + 1);

                for (int indInQueue = startInd; indInQueue < count; ++indInQueue)
                {
                    KeyValuePair<ProbNode, ReverseNode> qVal = updated[indInQueue];
                    // This is the node's array slot for exactly cardDist cards. For example, a
                    // node first reached at card 3 uses slot 2 in pass 5. Nodes with no mass in
                    // that slot are skipped.
                    int newInd = cardDist - qVal.Key.MinCardDist;

                    if (newInd >= MAX_PASSES_PER_NODE || qVal.Key.Probs[newInd] == 0f)
                        continue;

                    // For all predecessors
                    for (int i = 0; i < qVal.Value.Predecessors.Count; ++i)
                    {
                        KeyValuePair<ReverseNode, float> pred = qVal.Value.Predecessors[i];
                        ProbNode predProbNode = probs[(int)pred.Key.Direction, pred.Key.X, pred.Key.Y];

                        // Flag nodes have MinCardDist 0 and never receive mass back.
                        if (predProbNode.MinCardDist == 0)
                            continue;

                        int distInd;
                        if (predProbNode.MinCardDist == -1)
                        {
                            // On first reach, this pass fixes the node's minimum card count, and
                            // its laser count is read from the map item on its cell, if there is
                            // one.
                            predProbNode.MinCardDist = newCardDist;

                            BoardItem item = gc.Map.GetItem(pred.Key.X, pred.Key.Y);
                            if (item != null)
                                predProbNode.numPassingLasers = item.GetNumPassingLasers();

                            distInd = 0;
                            updated.Add(new KeyValuePair<ProbNode, ReverseNode>(predProbNode, pred.Key));
                        }
                        else
                        {
                            // For a node reached earlier, the mass lands further along its array,
                            // and mass past the 100-slot window is dropped.
                            distInd = newCardDist - predProbNode.MinCardDist;
                            if (MAX_PASSES_PER_NODE <= distInd)
                                continue;
                        }

                        // Added mass is the link weight times the successor's mass. The laser sum
                        // adds the successor's accumulated lasers plus the lasers on the
                        // successor's own cell, weighted by the successor's mass.
                        predProbNode.Probs[distInd] += pred.Value * qVal.Key.Probs[newInd];
                        predProbNode.AverageLasers[distInd] += (qVal.Key.AverageLasers[newInd] + qVal.Key.numPassingLasers) * qVal.Key.Probs[newInd];
                    }
                }
            }

            for (int direction = 0; direction < NUM_DIRECTIONS; ++direction)
            {
                for (int x = 0; x < Map.SIZE; ++x)
                {
                    for (int y = 0; y < Map.SIZE; ++y)
                    {
                        float newMove = 0;
                        ProbNode tmpProb = probs[direction, x, y];

                        // the sum of all probabilities for that position
                        float probSum = 0;
                        for (int i = 0; i < MAX_PASSES_PER_NODE; i++)
                        {
                            probSum += tmpProb.Probs[i];
                        }
                        // A position with no mass at all keeps the float.MinValue set by
                        // ClearDistVals.
                        if (probSum == 0)
                            continue;

                        // move cost for the shortest path to that node
                        int moveCost = stepCost * tmpProb.MinCardDist;
                        // for all other paths, those are longer
                        for (int i = 0; i < MAX_PASSES_PER_NODE; i++)
                        {
                            // percentage comming out of this path
                            newMove += moveCost * (tmpProb.Probs[i] / probSum) + tmpProb.AverageLasers[i] * initLaserCost;
                            moveCost += stepCost;
                        }
                        posVals[direction][x, y].Value = newMove;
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
                        probs[dir, x, y].Reset();
                    }
                }
            }
        }
        #endregion

        private class ProbNode
        {
            /// <summary>
            /// -1 means not yet reached and 0 marks a flag node. The value fits in an sbyte because
            /// passes stop at 100 cards.
            /// </summary>
            public sbyte MinCardDist = -1;
            public float[] Probs = new float[MAX_PASSES_PER_NODE];
            public float[] AverageLasers = new float[MAX_PASSES_PER_NODE];
            public int numPassingLasers = 0;
            public void Reset()
            {
                MinCardDist = -1;
                for (int i = 0; i < Probs.Length; i++)
                {
                    Probs[i] = 0f;
                    AverageLasers[i] = 0f;
                }
            }
        }
    }
}
