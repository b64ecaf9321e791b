/*
 * A board square with a direction of travel: one output side, a set of input sides and an express
 * flag. Rotation turns these together with the base square's pictures, elements and lasers.
 */
using System;

namespace RoboRally
{
	//Loopbanden waar een robot over kan rijden
	public class ConveyorBelt : BoardItem
	{
        private bool express;
        public bool Express
        {
            get { return this.express; }
        }

        public override string ToString()
        {
            if (this.express)
                return "Express conveyor belt" + this.ElementsToString();
            else
                return "Conveyor belt" + this.ElementsToString();
        }
      
		private bool[] inputs = new bool[4];

        private Direction output;
        public Direction Output
        {
            get { return this.output; }
            private set { this.output = value; }
        }

        public bool IsInput(Direction d)
        {
            bool r = this.inputs[(int)d];
            return r;
        }

        /// <summary>
        /// par holds the output letter, a single space, then the input letters, so "r ul" sets the
        /// output from 'r' and marks inputs for 'u' and 'l'. An empty first word means output Up,
        /// and with no second word only inputs[0] is set.
        /// </summary>
        public ConveyorBelt(string pictures, string par, bool express)
        {
            this.LoadPictures(pictures);
            this.express = express;
            string[] p = par.Split(new char[] { ' ' });
            if (p[0].Length == 0)
            {
                this.Output = Direction.Up;
            }
            else
            {
                this.Output = DirectionExtensions.Letter2Direction(p[0][0]);
            }
            if (p.Length > 1)
            {
                for (int i = 0; i < p[1].Length; ++i)
                {
                    this.inputs[(int)DirectionExtensions.Letter2Direction(p[1][i])] = true;
                }
            }
            else
            {
                this.inputs[0] = true;
            }
        }

        private ConveyorBelt(){}



		/// <summary>
		/// Copies the belt's own fields first, then the base state; the inputs array is copied, not
		/// shared.
		/// </summary>
		public override BoardItem CloneNB ()
		{
			ConveyorBelt cb = new ConveyorBelt();
			cb.express = this.express;
			cb.Output = this.Output;
			Array.Copy(this.inputs, cb.inputs, this.inputs.Length);
			
			BoardItem.CopyBaseBoardItem(cb, this);
			return cb;            
		}


        public override BoardItem Clone()
		{
            BoardItem cb = this.CloneNB();
            BoardItem.CopyBitmaps(cb, this);
			return cb;
		}
        
        
        /// <summary>
        /// Inputs shift like the base laser counts, [a, b, c, d] becoming [d, a, b, c], while the
        /// output moves by NextCW.
        /// </summary>
        public override void Rotate90DegClockwise()
        {
            base.Rotate90DegClockwise();
            this.Output = this.Output.NextCW();
            bool tmp = this.inputs[3];
            for (int i = 3; i > 0; --i)
            {
                this.inputs[i] = this.inputs[i - 1];
            }
            this.inputs[0] = tmp;
        }

        public override void Rotate90DegCounterClockwise()
        {
            base.Rotate90DegCounterClockwise();
            this.Output = this.Output.NextCCW();

            bool tmp = this.inputs[0];
            for (int i = 0; i < 3; ++i)
            {
                this.inputs[i] = this.inputs[i + 1];
            }
            this.inputs[3] = tmp;
        }   
    }
}
