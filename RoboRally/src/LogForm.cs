using System.Collections.Generic;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// The game log. It is given the whole growing log and adds the lines it has not shown yet.
    /// Closing it only hides it.
    /// </summary>
    public partial class LogForm : Form
    {
        private int shownLines = 0;

        public LogForm()
        {
            InitializeComponent();
        }

        public void ClearLog()
        {
            listBox1.Items.Clear();
            shownLines = 0;
        }

        public void AppendLog(List<string> lines)
        {
            listBox1.BeginUpdate();
            // shownLines survives between calls, so only entries past the last count are added.
            // Callers must pass the same growing list, and must call ClearLog before a new log
            // starts.
            for (; shownLines < lines.Count; shownLines++)
                listBox1.Items.Add(lines[shownLines]);
            listBox1.EndUpdate();
            if (listBox1.Items.Count > 0)
                listBox1.TopIndex = listBox1.Items.Count - 1;
        }

        private void LogForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into hiding. Other close reasons, such as the
            // application exiting, still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
