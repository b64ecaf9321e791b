using System;
using System.Text;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Shows the robots that finished, in order, and the robots that died.
    /// </summary>
    public partial class ConclusionForm : Form
    {
        private int shownChampions = 0;
        private int shownDead = 0;

        public ConclusionForm()
        {
            InitializeComponent();
        }

        public GameCore GameCore { get; set; }

        /// <summary>
        /// Takes the present results as already shown.
        /// </summary>
        public void Reset()
        {
            // Records the current counts as seen. HasChanged compares counts only.
            shownChampions = GameCore == null ? 0 : GameCore.ChampionRobots.Count;
            shownDead = GameCore == null ? 0 : GameCore.DeadRobots.Count;
        }

        /// <summary>
        /// Whether robots finished or died since the results were last shown.
        /// </summary>
        public bool HasChanged()
        {
            return GameCore != null &&
                (GameCore.ChampionRobots.Count != shownChampions || GameCore.DeadRobots.Count != shownDead);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The text is rebuilt only when the form becomes visible.
            if (!Visible) return;
            StringBuilder sb = new StringBuilder();
            if (GameCore != null)
            {
                sb.AppendLine("Finished:");
                for (int i = 0; i < GameCore.ChampionRobots.Count; i++)
                    sb.AppendLine((i + 1) + ". " + GameCore.ChampionRobots[i].FullName);
                sb.AppendLine();
                sb.AppendLine("Destroyed:");
                for (int i = 0; i < GameCore.DeadRobots.Count; i++)
                    sb.AppendLine(GameCore.DeadRobots[i].FullName);
            }
            textBox1.Text = sb.ToString();
            // After showing, HasChanged stays false until a robot finishes or dies.
            Reset();
        }
    }
}
