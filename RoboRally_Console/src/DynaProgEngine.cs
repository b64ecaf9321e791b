/*
 * Computes an expected cost to one flag for every square and facing by running the reversed move
 * graph backwards from the flag. Each state collects a distribution over how many cards it needs
 * to reach the flag, along with laser totals. ClearDistVals runs first because the ProbNode grid
 * is shared and reused by every call, and it also marks every field entry with float.MinValue.
 * States the propagation never reaches keep that value. Propagation runs one pass per card, capped
 * at MAX_PASSES_PER_NODE. A final sweep turns each distribution into a weighted step cost plus a
 * laser cost stored in positionValues.
 */
using System.Collections.Generic;

namespace RoboRally
{
    public class DynaProgEngine : BaseRobotEngine
    {

        #region Constants

        //We assume that no card can have to be retried over 100 times.
        private const int MAX_PASSES_PER_NODE = 100;

        #endregion

        #region Helper classes

        /// <summary>
        /// Working data for one state. MinCardDist is one more than the pass on which the state was
        /// first reached, or -1 if it never was. Slot k of Probs and AverageLasers holds the
        /// probability mass and laser sum for reaching the flag in MinCardDist + k cards.
        /// </summary>
        private class ProbNode
        {
            public void Reset()
            {
                MinCardDist = -1;
                //Reset the probability part
                for (int i = 0; i < Probs.Length; ++i)
                {
                    Probs[i] = 0f;
                    AverageLasers[i] = 0;
                }
            }

            /// <summary>
            /// An sbyte is enough because the largest value stored is 100, the pass count plus one.
            /// </summary>
            public sbyte MinCardDist = -1;
            public float[] Probs = new float[MAX_PASSES_PER_NODE];

            public float[] AverageLasers = new float[MAX_PASSES_PER_NODE];

            /// <summary>
            /// Laser count of the square's item, set only when the state is first reached with an
            /// item present; Reset leaves it unchanged.
            /// </summary>
            public int numPassingLasers = 0;
        }

        #endregion

        private Direction[] directions = new Direction[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left };

        /// <summary>
        /// One node per facing and square, created once by the constructors and reset for each flag
        /// instead of being reallocated.
        /// </summary>
        private ProbNode[, ,] probs = new ProbNode[NUM_DIRECTIONS, Map.SIZE, Map.SIZE];

        #region Ctors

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
            for (int d = 0; d < NUM_DIRECTIONS; ++d)
            {
                for (int x = 0; x < Map.SIZE; ++x)
                {
                    for (int y = 0; y < Map.SIZE; ++y)
                    {
                        probs[d, x, y] = new ProbNode();
                    }
                }
            }
        }

        #endregion

        protected override void InitiatePathCosts(int flagInd, GameCore gc)
        {
            ClearDistVals(flagInd);

            PositionQuality[][,] field = positionValues[flagInd];
            FlagInfo flag = flags[flagInd];

            Queue<Position> positionQueue = new Queue<Position>();

            //At the flag we already know that the distance is 0
            List<KeyValuePair<ProbNode, ReverseNode>> processingNodes = new List<KeyValuePair<ProbNode, ReverseNode>>();
            // All four facings at the flag start at distance 0 with probability 1 in slot 0. They
            // are the first four entries of processingNodes, which startInd relies on to skip them
            // after pass 0.
            for (int d = 0; d < NUM_DIRECTIONS; ++d)
            {
                ProbNode node = probs[d, flag.X, flag.Y];
                node.MinCardDist = 0;
                node.Probs[0] = 1;
                node.AverageLasers[0] = 0;
                processingNodes.Add(new KeyValuePair<ProbNode, ReverseNode>(node, reversedGraph[d][flag.X][flag.Y]));
            }


            //For each node we loop sufficient number of times until the result is stabilized.
            for (int pass = 0; pass < MAX_PASSES_PER_NODE; ++pass)
            {
                // The count is captured before the loop, so nodes added during this pass are first
                // processed on the next pass, where pass - MinCardDist is 0; cardLen therefore
                // never goes negative.
                int endInd = processingNodes.Count;
                // On the first pass the four flag nodes are processed, on later passes they are skipped.
                int startInd = pass == 0 ? 0 : NUM_DIRECTIONS;
                for (int ind = startInd; ind < endInd; ++ind)
                {
                    KeyValuePair<ProbNode, ReverseNode> cur_node = processingNodes[ind];
                    // A state's mass in slot k is passed on during pass MinCardDist + k, so this
                    // selects the slot belonging to the current pass.
                    int cardLen = pass - cur_node.Key.MinCardDist;
                    // Skip nodes with no probability for this card length
                    if (cardLen < MAX_PASSES_PER_NODE && cur_node.Key.Probs[cardLen] != 0)
                    {
                        float prevProb = cur_node.Key.Probs[cardLen];
                        float prevAverageLasers = cur_node.Key.AverageLasers[cardLen];
                        int prevNumPassingLasers = cur_node.Key.numPassingLasers;

                        // Iterate over all the predecessors
                        for (int i = 0; i < cur_node.Value.Predecessors.Count; ++i)
                        {
                            // item.Value is the probability that the predecessor's move ends in
                            // the current state.
                            KeyValuePair<ReverseNode, float> item = cur_node.Value.Predecessors[i];

                            ProbNode predecessing_node = probs[(int)item.Key.Direction, item.Key.X, item.Key.Y];

                            //We already know that the distance to start is 0, there is no need to update anything.
                            if (predecessing_node.MinCardDist == 0)
                            {
                                continue;
                            }
                            //If this is the first time we are at that node, set the minimum distance, and add the node to the processing list.
                            int addLen;
                            if (predecessing_node.MinCardDist == -1)
                            {
                                // On first arrival the state gets one card more than this pass, so
                                // its earliest distance is fixed once and any later arrival lands
                                // in a higher slot.
                                predecessing_node.MinCardDist = (sbyte)(pass + 1);
                                BoardItem itemC = gc.Map.GetItem(item.Key.X, item.Key.Y);
                                if (itemC != null)
                                {
                                    predecessing_node.numPassingLasers = itemC.GetNumPassingLasers();
                                }
                                addLen = 0;

                                //Add the element as a processing element.
                                processingNodes.Add(new KeyValuePair<ProbNode, ReverseNode>(predecessing_node, item.Key));
                            }
                            else
                            {
                                // On a later arrival, for example a state first reached on pass 2
                                // (MinCardDist 3) and reached again on pass 4, the mass goes to
                                // slot 4 + 1 - 3 = 2, which means five cards.
                                addLen = pass + 1 - predecessing_node.MinCardDist;
                                //If we are out of bounds of the array, we can end as this card really does not matter.
                                if (addLen >= MAX_PASSES_PER_NODE)
                                {
                                    continue;
                                }
                            }
                            // Probability is multiplied along the path. The laser sum adds the
                            // current state's own laser count to what it carried, weighted by that
                            // state's slot probability rather than by the transition probability.
                            predecessing_node.Probs[addLen] += prevProb * item.Value;
                            predecessing_node.AverageLasers[addLen] += (prevAverageLasers + prevNumPassingLasers) * prevProb;
                        }
                    }
                }
            }

            for (int d = 0; d < NUM_DIRECTIONS; ++d)
            {
                for (int x = 0; x < Map.SIZE; ++x)
                {
                    for (int y = 0; y < Map.SIZE; ++y)
                    {
                        //copy the pertinent values to field
                        float avgStepCosts = 0;
                        ProbNode node = probs[d, x, y];
                        float probSum = 0;
                        for (int i = 0; i < MAX_PASSES_PER_NODE; ++i)
                        {
                            probSum += node.Probs[i];
                        }
                        // Zero total mass means the state was never reached, so its field value
                        // stays float.MinValue.
                        if (probSum != 0)
                        {
                            // Slot i costs stepCost times (MinCardDist + i), weighted by its share
                            // of the mass. For example, with MinCardDist 1, Probs 0.8 and 0.2, and
                            // stepCost s, the result is s*0.8 + 2s*0.2 = 1.2s. Each AverageLasers
                            // entry is then added times initLaserCost without dividing by probSum.
                            int lenCost = stepCost * node.MinCardDist;
                            for (int i = 0; i < MAX_PASSES_PER_NODE; ++i)
                            {
                                avgStepCosts += lenCost * (node.Probs[i] / probSum) + node.AverageLasers[i] * initLaserCost;
                                lenCost += stepCost;
                            }
                            field[d][x, y].Value = avgStepCosts;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Resets both the flag's field, to float.MinValue, and every ProbNode before a new
        /// propagation.
        /// </summary>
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
                        probs[d, x, y].Reset();
                    }
                }
            }
        }


    }
}
