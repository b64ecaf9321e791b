/*
 * A panel holding a square picture with its name label underneath. A click on the panel, the
 * picture or the label stores the map's name as the owning LoadBFForm's SelectedMap and colours
 * the panel. MakeBackColorDefault is the only way the colour returns, since Choose never clears
 * other containers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// One map's picture and name in LoadBFForm; a click chooses the map.
    /// </summary>
    class MapContainer : Panel
    {
        private static Color selectedColor = Color.SteelBlue;
        private LoadBFForm form;
        private PictureBox pictureBox;
        private Label nameLabel;
        private string mapName;

        public MapContainer(LoadBFForm f, int size)
        {
            form = f;
            // Leaves a 5-pixel margin around the picture and room below for the 22-pixel label at
            // size+8. A size of 100 gives a 110 by 135 panel.
            Size = new Size(size + 10, size + 35);
            pictureBox = new PictureBox();
            pictureBox.Parent = this;
            pictureBox.Location = new Point(5, 5);
            pictureBox.Size = new Size(size, size);
            nameLabel = new Label();
            nameLabel.Parent = this;
            nameLabel.AutoSize = false;
            nameLabel.TextAlign = ContentAlignment.MiddleCenter;
            nameLabel.Location = new Point(5, size + 8);
            nameLabel.Size = new Size(size, 22);
            Click += Choose;
            pictureBox.Click += Choose;
            nameLabel.Click += Choose;
            // Setting Parent places the container on the form at once, so creating it is enough to
            // show it.
            Parent = f;
        }

        public int Number { get; set; }

        public void SetMap(string name, Bitmap bitmap)
        {
            mapName = name;
            nameLabel.Text = name;
            pictureBox.Image = bitmap;
        }

        public void SetPos(int x, int y)
        {
            Location = new Point(x, y);
        }

        public void MakeBackColorDefault()
        {
            BackColor = SystemColors.Control;
        }

        private void Choose(object sender, EventArgs e)
        {
            // Before SetMap is called mapName is null, so a click then chooses null.
            form.SelectedMap = mapName;
            BackColor = selectedColor;
        }
    }
}
