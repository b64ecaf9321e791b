/*
 * A Windows Forms control that shows one motion card in a frame whose colour reports its state,
 * and lets the user swap cards between holders by drag and drop. A holder may be tied to a
 * Register: attaching one pulls in its card and locked state, and every later card assignment is
 * written back to that register. Hidden and Locked decide both what is painted and whether the
 * holder may start or accept a drag, and AllowDrop is recomputed whenever either changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    //Hier staan kaarten, nabij een Register
    class CardHolder : Control
    {
         #region fields

        private static Color
            lockedBoundaryCol = Color.Red,
            emptyBoundaryCol = Color.Orange,
            fullBoundaryCol = Color.Green,
            selectedCol = Color.Aqua;

        private static int margin, selWidth;

        private static Bitmap hiddenCard, emptyCard;

        private static Size chSize;

        private bool hidden;

        private bool selected;

        private Register assoc_reg = null;

        private bool locked = false;

        private MotionCard card = null;
        #endregion

        #region Constructors

        static CardHolder()
        {
            margin = 4;
            selWidth = 4;
            // The client area is a 75 by 105 card area plus a 4-pixel margin on each side, giving
            // 83 by 113 pixels.
            chSize = new Size(75 + 2 * margin, 105 + 2 * margin);
            hiddenCard = new Bitmap("./cards/cannot_see_card.png");
            emptyCard = new Bitmap("./cards/empty_card.png");
        }

        public CardHolder()
        {

            Hidden = false;
            AllowDrop = true;
            ClientSize = chSize;
        }
        #endregion

        #region Properties
        // onthoudt of de cardholder geselecteerd is
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        // ieder cardholder staat gekoppeld aan een register
        public Register AssociatedRegister
        {
            get { return assoc_reg; }
            set
            {
                // Detaching first lets the Locked setter take effect and stops the Card setter
                // below from writing into the old register. The new register is attached only
                // after its card and lock have been copied.
                assoc_reg = null; //om locked te kunnen zetten
                if (value == null)
                {
                    Card = null;
                    Locked = false;
                }
                else
                {
                    Card = value.Card;
                    Locked = value.Locked;
                }
                assoc_reg = value;
            }
        }

        public bool Locked
        {
            get { return locked; }
            set
            {
                // While a register is attached, assignments are ignored, so the lock then changes
                // only by reassigning AssociatedRegister.
                if (assoc_reg == null)
                {
                    locked = value;
                    AllowDrop = !locked && !Hidden;
                }
            }
        }

        public MotionCard Card
        {
            get { return card; }
            set
            {
                card = value;
                // Writes through so the attached register holds the same card as the holder.
                if (assoc_reg != null)
                {
                    assoc_reg.Card = value;
                }
            }
        }

        public bool Hidden
        {
            get { return hidden; }
            set 
            { 
                hidden = value; 
                AllowDrop = !locked && !Hidden; 
            }
        }
        #endregion

        #region private methods
        //tekent een gekleurde rand aan de binnenkant
        void DrawMargin(Graphics g, Color c, int width)
        {
            Brush b = new SolidBrush(c);
            g.FillRectangle(b, 0, 0, chSize.Width, width);
            g.FillRectangle(b, 0, chSize.Height - width, chSize.Width, width);
            g.FillRectangle(b, 0, 0, width, chSize.Height);
            g.FillRectangle(b, chSize.Width - width, 0, width, chSize.Height);
        }        
        #endregion

        #region Protected methods
        protected override void OnPaint(PaintEventArgs e)
        {
            //basisklasse dit tekenen
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // A hidden, unlocked holder shows only the card back, while a hidden but locked holder
            // falls through to the normal branches and shows its card.
            if (Hidden && !Locked)
            {
                //als de kaart verborg is en niet gelockt is
                //teken een rood kader en tekent de verborgen kaart
                DrawMargin(g, lockedBoundaryCol, margin);
                g.DrawImage(hiddenCard, margin, margin);
            }
            else if (Card == null)
            {
                //als er geen kaart lig tekent een oranje rand en een lege kaart
                DrawMargin(g, emptyBoundaryCol, margin);
                g.DrawImage(emptyCard, margin, margin);
            }
            else
            {
                if (Locked)
                {
                    DrawMargin(g, lockedBoundaryCol, margin);
                }
                else
                {
                    DrawMargin(g, fullBoundaryCol, margin);
                }
                // The selection frame has the same width as the margin, so it replaces the state
                // colour.
                if (Selected)
                {
                    DrawMargin(g, selectedCol, selWidth);
                }
                //verplaatst het kader  margin pixels in de x-en y-richting
                g.TranslateTransform(margin, margin);
                card.Draw(g);
            }
        }
        #endregion

        #region interaction

        /// <summary>
        /// The holder passes itself as drag data, so the target can read and replace its card.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //gebruik maken van basis klasse
            base.OnMouseDown(e);
            //start drag-and-drop
            if (Card != null && !Hidden && !Locked)
                DoDragDrop(this, DragDropEffects.Move);
        }

        /// <summary>
        /// The Move effect is offered only when both holders are visible and unlocked and the
        /// source has a card; otherwise the drop is refused.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            //De waarde van CardHolder weergeven als een kaart er op wordt gesleept
            if (!Hidden && !Locked && drgevent.Data.GetDataPresent(typeof(CardHolder)))
            {
                CardHolder other = (CardHolder)drgevent.Data.GetData(typeof(CardHolder));
                if (other.Card != null && !other.Locked && !other.Hidden)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            // Swaps the two cards rather than moving one. Each assignment goes through Card, so
            // both attached registers are updated, and both controls repaint.
            if (!Hidden && !Locked && drgevent.Data.GetDataPresent(typeof(CardHolder)))
            {
                CardHolder other = (CardHolder)drgevent.Data.GetData(typeof(CardHolder));
                if (other.Card != null && !other.Locked && !other.Hidden)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    MotionCard temp = Card;
                    Card = other.Card;
                    other.Card = temp;
                    Invalidate();
                    other.Invalidate();

                }
            }
        }
        #endregion
    }
}
