using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Shown while a computer robot is being programmed.
    /// </summary>
    public partial class ThinkingForm : Form
    {
        public ThinkingForm()
        {
            // The layout, the message text and the topmost, taskbar-hidden style come from the
            // designer file.
            InitializeComponent();
        }
    }
}
