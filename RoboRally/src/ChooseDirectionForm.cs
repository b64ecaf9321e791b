using System;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Asks which way a robot that returns to the board faces.
    /// </summary>
    public partial class ChooseDirectionForm : Form
    {
        public ChooseDirectionForm()
        {
            InitializeComponent();
            foreach (Direction d in Enum.GetValues(typeof(Direction)))
                comboBox1.Items.Add(new DirWrapper(d));
            // Selects an item so that ChosenDirection never casts a null SelectedItem.
            comboBox1.SelectedIndex = 0;
        }

        public Direction ChosenDirection { get { return ((DirWrapper)comboBox1.SelectedItem).Dir; } }
    }
}
