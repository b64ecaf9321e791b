/*
 * A dialog that lets the user set, for each robot, a player name, a mode (inactive, human or
 * computer) and a start position. Once the rows pass validation, it turns the active ones into
 * RobotStartInfo entries in Robots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace RoboRally
{
   public partial class ChooseRobotsForm : Form
   {
        public ChooseRobotsForm()
        {
            InitializeComponent();

            robotNames = new Label[Robot.NUM_ROBOTS];
            playersNames = new TextBox[Robot.NUM_ROBOTS];
            states = new ComboBox[Robot.NUM_ROBOTS];
            positions = new DomainUpDown[Robot.NUM_ROBOTS];

            // Each robot gets one row, spaced 30 pixels apart, with columns aligned to the
            // designer's header labels.
            for (int i = 0; i < Robot.NUM_ROBOTS; ++i)
            {
                robotNames[i] = new Label();
                robotNames[i].Parent = this;
                robotNames[i].AutoSize = true;
                robotNames[i].Text = Robot.GetName(i);
                robotNames[i].Left = label1.Left;
                robotNames[i].Top = 38 + i * 30;

                playersNames[i] = new TextBox();
                playersNames[i].Parent = this;
                playersNames[i].Text = RrApp.GetString("CRF_Player") + (i + 1);
                playersNames[i].Left = label2.Left;
                playersNames[i].Top = 35 + i * 30;

                states[i] = new ComboBox();
                states[i].Parent = this;
                states[i].Left = label3.Left;
                states[i].Top = 35 + i * 30;
                states[i].Items.Add(RrApp.GetString("CRF_Inactive"));
                states[i].Items.Add(RrApp.GetString("CRF_Player"));
                states[i].Items.Add(RrApp.GetString("CRF_Computer"));
                states[i].SelectedIndex = 0;
                states[i].DropDownStyle = ComboBoxStyle.DropDownList;


                positions[i] = new DomainUpDown();
                positions[i].Parent = this;
                positions[i].Left = label4.Left;
                positions[i].Top = 35 + i * 30;
                // Positions are listed from NUM_STARTS down to 1, so index k holds NUM_STARTS - k
                // and the chosen index gives robot i position i + 1. This needs NUM_ROBOTS to be
                // no larger than NUM_STARTS.
                for (int j = StartPos.NUM_STARTS; j >= 1; --j)
                    positions[i].Items.Add(j);
                positions[i].SelectedIndex = StartPos.NUM_STARTS - i - 1;
                positions[i].ReadOnly = true;
            }

            Robots = new List<RobotStartInfo>();
        }

        public List<RobotStartInfo> Robots { get; private set; }

        private Label[] robotNames;
        private TextBox[] playersNames;
        private ComboBox[] states;
        private DomainUpDown[] positions;

        /// <summary>
        /// Robots is rebuilt on each click. A row counts when its mode is not Inactive, and it then
        /// needs a non-empty name and a start position that no earlier row has taken, checked
        /// through the selected index. Mode index 2 (Computer) attaches a DynaProgEngine, and the
        /// dialog closes with OK only when at least two robots are active.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var usedPositions = new bool[StartPos.NUM_STARTS];
            int howManyPlayers = 0;
            Robots.Clear();
            for (int i = 0; i < Robot.NUM_ROBOTS; ++i)
            {
                if (states[i].SelectedIndex != 0)
                {
                    ++howManyPlayers;
                    if (playersNames[i].Text == "")
                    {
                        MessageBox.Show(RrApp.GetString("CRF_EveryRobotNeedsPlayer"));
                        return;
                    }
                    if (usedPositions[positions[i].SelectedIndex])
                    {
                        MessageBox.Show(RrApp.GetString("CRF_EveryRobotUniquePos"));
                        return;
                    }
                    usedPositions[positions[i].SelectedIndex] = true;

                    // The position stored is the item's value, not its index.
                    var newrobot = new RobotStartInfo(i, playersNames[i].Text, (int)positions[i].SelectedItem);
                    if (states[i].SelectedIndex == 2)
                    {
                        newrobot.Engine = new DynaProgEngine();
                    }
                    Robots.Add(newrobot);
                }
            }
            if (howManyPlayers < 2)
            {
                MessageBox.Show(RrApp.GetString("CRF_AtLeastTwo"));
            }
            else
                DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
