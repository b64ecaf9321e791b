/*
 * Dialog that lists each robot's laser hits and collects how many shields it sacrifices. Robots
 * must be set before the form loads. On load, each row's combo box is filled either with the
 * choices 0 to min(hits, shields) for a robot that is not PC-driven, or with the PC robot's preset
 * value, shown disabled. Unused rows are hidden. On closing, by any means, each enabled box's
 * choice is written back to ShieldsUsed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RoboRally
{
    public partial class LaserForm : Form
    {
        private Label[][] labels;
        private ComboBox[] cBoxes;
        private List<Robot> robots;

        public LaserForm()
        {
            InitializeComponent();

            labels = new Label[Robot.NUM_ROBOTS][];
            cBoxes = new ComboBox[Robot.NUM_ROBOTS];

            // Builds one row per possible robot, 40 px apart, with each control aligned under its
            // header label.
            int top = label1.Bottom + 20;
            for (int i = 0; i < Robot.NUM_ROBOTS; i++)
            {
                labels[i] = new Label[2];
                for (int j = 0; j < 2; j++)
                {
                    labels[i][j] = new Label();
                    labels[i][j].Parent = this;
                    labels[i][j].Top = top;
                    labels[i][j].AutoSize = true;
                }
                labels[i][0].Left = label1.Left;
                labels[i][1].Left = label2.Left;

                cBoxes[i] = new ComboBox();
                cBoxes[i].Parent = this;
                cBoxes[i].Top = top;
                cBoxes[i].Left = label3.Left;
                cBoxes[i].Width = 50;
                cBoxes[i].DropDownStyle = ComboBoxStyle.DropDownList;

                top += 40;
            }
        }

        public List<Robot> Robots
        {
            get
            {
                return robots;
            }
            set
            {
                robots = value;
            }
        }

        private void LaserForm_Load(object sender, EventArgs e)
        {
            if (robots != null)
            {
                int i;
                for (i = 0; i < robots.Count && i < Robot.NUM_ROBOTS; i++)
                {
                    labels[i][0].Text = robots[i].FullName;
                    labels[i][1].Text = robots[i].LaserHits.ToString();
                    cBoxes[i].Items.Clear();
                    // Robots not driven by the PC may sacrifice up to the smaller of their hits
                    // and their shields.
                    if (!robots[i].PCDriven)
                    {
                        int max = Math.Min(robots[i].LaserHits, robots[i].Shields);
                        if (max > 0)
                        {
                            for (int j = 0; j <= max; j++)
                            {
                                cBoxes[i].Items.Add(j);
                                cBoxes[i].SelectedIndex = 0;
                            }
                            cBoxes[i].Enabled = true;
                        }
                        else
                        {
                            // With no hits or no shields there is nothing to choose, and
                            // ShieldsUsed is left unchanged on closing.
                            cBoxes[i].Enabled = false;
                        }
                    }
                    else
                    {
                        cBoxes[i].Items.Add(robots[i].ShieldsUsed);
                        cBoxes[i].SelectedIndex = 0;
                        cBoxes[i].Enabled = false;
                    }
                }
                // Hides the rows that have no robot.
                while (i < Robot.NUM_ROBOTS)
                {
                    labels[i][0].Visible = false;
                    labels[i][1].Visible = false;
                    cBoxes[i].Visible = false;
                    i++;
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs on every close, not only after OK, so the chosen values are always stored.
        /// </summary>
        private void LaserForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (robots == null)
                return;
            for (int i = 0; i < robots.Count && i < Robot.NUM_ROBOTS; i++)
            {
                if (cBoxes[i].Enabled)
                {
                    // Items hold boxed ints, so the selected item is unboxed directly.
                    robots[i].ShieldsUsed = (int)cBoxes[i].Items[cBoxes[i].SelectedIndex];
                }
            }
        }
    }
}
