using System;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the conveyor belt tile
    /// </summary>
    public class ConveyorBelt : BoardItem
    {
        /// <summary>
        /// Gets the express status
        /// </summary>
        public bool Express
        {
            get
            {
                return express;
            }
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            if (express)
                return "Express conveyor belt" + ElementsToString();
            else
                return "Conveyor belt" + ElementsToString();
        }

        /// <summary>
        /// Express conveyor belt
        /// </summary>
        private bool express;

        /// <summary>
        /// The output direction of the conveyor bel
        /// </summary>
        private Direction output;

        /// <summary>
        /// Input directions
        /// </summary>
        private bool[] inputs = new bool[4];

        /// <summary>
        /// Gets or sets the direction of the output conveyor
        /// </summary>
        public Direction Output
        {
            get => output;
            private set => output = value;
        }

        /// <summary>
        /// Checks if the given direction is an input
        /// </summary>
        /// <param name="d">Direction</param>
        /// <returns>True if given direction is an input</returns>
        public bool IsInput(Direction d)
        {
            return inputs[(int)d];
        }

        /// <summary>
        /// Conctructor for the ConveyorBelt class
        /// </summary>
        /// <param name="pictures">The picture directory</param>
        /// <param name="par">The input-output parameters</param>
        /// <param name="express">This is an express conveyor belt</param>
        public ConveyorBelt(string pictures, string par, bool express)
        {
            LoadPictures(pictures);
            this.express = express;
            // The format is the output letter, a space, then the input letters. For example, "r
            // ud" gives output Right with inputs Up and Down. Only the first character of the
            // output part is used.
            string[] sep = par.Split(new char[] { ' ' });
            if (sep[0].Length == 0)
            {
                // An empty output part defaults to Up.
                Output = Direction.Up;
            }
            else
            {
                Output = DirectionExtensions.Letter2Direction(sep[0][0]);
            }
            if (sep.Length > 1)
            {
                for (int i = 0; i < sep[1].Length; i++)
                    inputs[(int)DirectionExtensions.Letter2Direction(sep[1][i])] = true;
            }
            else
            {
                // With no input part, only index 0 is an input.
                inputs[0] = true;
            }
        }

        /// <summary>
        /// Constructor for the ConveyorBelt class
        /// This is used for cloning the conveyor belt
        /// </summary>
        private ConveyorBelt()
        {
        }

        /// <summary>
        /// Gets the Clone of this object without bitmaps
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem CloneNB()
        {
            ConveyorBelt res = new ConveyorBelt();
            // express, output and inputs belong to this class and are not handled by
            // CopyBaseBoardItem, so they are copied here.
            res.express = express;
            res.Output = Output;
            Array.Copy(inputs, res.inputs, inputs.Length);
            CopyBaseBoardItem(res, this);
            return res;
        }

        /// <summary>
        /// Gets the Clone of this object
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem Clone()
        {
            BoardItem res = CloneNB();
            CopyBitmaps(res, this);
            return res;
        }

        /// <summary>
        /// Rotates the board item 90 degrees clockwise
        /// </summary>
        public override void Rotate90DegClockwise()
        {
            // The base call rotates pictures, elements, wall and passing lasers. Output and inputs
            // must turn the same way to stay aligned with the rotated picture.
            base.Rotate90DegClockwise();
            Output = Output.NextCW();
            // Inputs shift one index up with wrap, matching the base laser shift. For example,
            // {T,F,F,F} becomes {F,T,F,F}.
            bool temp = inputs[3];
            for (int i = 3; i > 0; i--)
            {
                inputs[i] = inputs[i - 1];
            }
            inputs[0] = temp;
        }

        /// <summary>
        /// Rotates the board item 90 degrees counter-clockwise
        /// </summary>
        public override void Rotate90DegCounterClockwise()
        {
            base.Rotate90DegCounterClockwise();
            Output = Output.NextCCW();
            // This is the inverse shift: each entry moves one index down and index 0 wraps to 3.
            bool temp = inputs[0];
            for (int i = 0; i < 3; i++)
            {
                inputs[i] = inputs[i + 1];
            }
            inputs[3] = temp;
        }
    }
}
