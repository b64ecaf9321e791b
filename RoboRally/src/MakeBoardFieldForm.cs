/*
 * Sets up a new game's map and settings. The form owns one BoardPanel, one BoardField drawn with
 * it, and a Maps catalogue over the same panel. Child dialogs load a saved map into that field or
 * edit its flags in place. BoardField, Lives, Direction and TimeForProgramming are exposed for
 * reading. OK closes the dialog only once CheckMap reports nothing missing. The designer limits
 * lives to 1 to 10 and the time to 0 to 600.
 */
using System;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// The map of a new game: boards dragged from the board panel onto the 3x3 field,
    /// maps loaded, edited and saved, and the game's lives, direction and time.
    /// </summary>
    public partial class MakeBoardFieldForm : Form
    {
        private BoardField bf;
        private BoardPanel bp;
        private Maps maps;

        public MakeBoardFieldForm()
        {
            InitializeComponent();
            // The panel is made first so the field and the catalogue can both be given the same
            // instance.
            bp = new BoardPanel(this);
            bf = new BoardField(this);
            bf.BP = bp;
            maps = new Maps(bp);
            foreach (Direction d in Enum.GetValues(typeof(Direction)))
                directionComboBox.Items.Add(new DirWrapper(d));
            // Index 0 is the first Direction value in declaration order, so the dialog starts with
            // a valid selection and the Direction property never casts a null item.
            directionComboBox.SelectedIndex = 0;
        }

        public BoardField BoardField { get { return bf; } }

        public int Lives { get { return (int)livesUpDown.Value; } }

        public Direction Direction { get { return ((DirWrapper)directionComboBox.SelectedItem).Dir; } }

        /// <summary>
        /// Seconds for programming the registers, 0 = no limit.
        /// </summary>
        public int TimeForProgramming { get { return (int)timeUpDown.Value; } }

        /// <summary>
        /// Says what the map lacks for a game, null when it can be played.
        /// </summary>
        public string CheckMap()
        {
            if (!bf.IsMapContinuous())
                return "The map needs at least one board and all its boards must be joined to each other.";
            int x = 0, y = 0;
            bool hasFlag = false;
            // The coordinates written through ref are not used; only whether any flag from 1 to
            // MAX_FLAGS exists matters, so a map with only flag 2 passes.
            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i)
                if (bf.GetFlag(i, ref x, ref y)) hasFlag = true;
            if (!hasFlag)
                return "The map needs at least one flag (Edit flags).";
            // Unlike flags, every start position is required, and the first missing number is
            // named. With position 3 absent the message names 3, even if later ones are missing
            // too.
            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i)
                if (!bf.GetStartPos(i, ref x, ref y))
                    return "The map needs all " + MapViewer.MAX_FLAGS + " start positions; start position " + i + " is missing (Edit flags).";
            return null;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string problem = CheckMap();
            // On a problem DialogResult stays unset, so the modal dialog remains open for the user
            // to correct the map.
            if (problem != null)
                MessageBox.Show(problem, "RoboRally");
            else
                DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void loadMapButton_Click(object sender, EventArgs e)
        {
            LoadBFForm f = new LoadBFForm(maps);
            // A Cancel or a closed dialog with no pick leaves the current field untouched.
            if (f.ShowDialog() == DialogResult.OK && f.SelectedMap != null)
            {
                bf.LoadFromFile(f.SelectedMap, false);
                // Showing the loaded name lets Save write the map back under the same name.
                nameTextBox.Text = bf.Name;
            }
            f.Dispose();
        }

        private void editFlagsButton_Click(object sender, EventArgs e)
        {
            EditBFForm f = new EditBFForm();
            f.BF = bf;
            f.ShowDialog();
            f.Dispose();
        }

        private void saveMapButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            // Trim runs first, so a name of only spaces counts as empty and is refused. A name
            // with a character that Path.GetInvalidFileNameChars lists is also refused.
            if (name.Length == 0 || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show("Type a name for the map (letters, digits and spaces).", "RoboRally");
                return;
            }
            // The name is stored on the field before saving, even when the save then fails.
            bf.Name = name;
            if (!bf.SaveToFile(name, false))
                MessageBox.Show("The map could not be saved.", "RoboRally");
        }
    }
}
