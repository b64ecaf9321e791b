/*
 * Shows the given saved games in a list box, replacing earlier entries. GameToLoad is the selected
 * entry or null. Load or a double-click closes the dialog with OK.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Lists the saved games to pick one to load.
    /// </summary>
    public partial class LoadGameForm : Form
    {
        public LoadGameForm()
        {
            InitializeComponent();
        }

        public void SetSavedGames(ReadOnlyCollection<SavedGame> games)
        {
            listBox1.Items.Clear();
            foreach (SavedGame g in games)
                listBox1.Items.Add(g);
        }

        public SavedGame GameToLoad { get { return listBox1.SelectedItem as SavedGame; } }

        private void listBox1_DoubleClick(object sender, System.EventArgs e)
        {
            // Without a selection the double-click leaves the dialog open.
            if (GameToLoad != null) DialogResult = DialogResult.OK;
        }
    }
}
