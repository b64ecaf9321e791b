/*
 * Shows one MapContainer per map name from Maps in a horizontal strip, 580 pixels apart, and
 * scrolls the strip with a scroll bar whose units are 10 pixels. OK yields DialogResult.OK only
 * once a map has been selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RoboRally {
	public partial class LoadBFForm : Form {
		List<MapContainer> l = new List<MapContainer>();

		Maps maps;
		string selectedMap = null;

		/// <summary>
		/// Setting a map clears every container's highlight first.
		/// </summary>
		public string SelectedMap { get { return selectedMap; } set { foreach (MapContainer m in l) m.MakeBackColorDefault(); selectedMap = value; } }

		public LoadBFForm(Maps m) {
			InitializeComponent();
			maps = m;
			this.MouseWheel += new MouseEventHandler(LoadBFForm_MouseWheel);
		}

		void LoadBFForm_MouseWheel(object sender, MouseEventArgs e) {
			int v = hScrollBar1.Value;
			if (e.Delta < 0) v += 10;
			else if (e.Delta > 0) v -= 10;

			// Clamped because a scroll bar Value outside Minimum..Maximum throws.
			if (v < hScrollBar1.Minimum) v = hScrollBar1.Minimum;
			else if (v > hScrollBar1.Maximum) v = hScrollBar1.Maximum;

			hScrollBar1.Value = v;
		}

		private void LoadBFForm_Load(object sender, EventArgs e) {
			string[] mapNames = maps.GetAllNames();
			while (l.Count < mapNames.Length) l.Add(new MapContainer(this, 540));
			while (l.Count > mapNames.Length) l.RemoveAt(0);

			foreach (MapContainer mc in l) mc.MakeBackColorDefault();
			
			int i = 0;
			
			foreach (MapContainer mc in l) {
				Bitmap b = maps.GetMap(mapNames[i]);
				mc.Number = i;
				mc.SetMap(mapNames[i], b);
				i++;
			}

			hScrollBar1.Minimum = 0;

			int lg = 580 * l.Count;
			// E.g. 3 maps in a 987-pixel-wide client give 1740 - 987 + 100 = 853 pixels, so
			// Maximum becomes 85.
			lg = lg - this.ClientRectangle.Width + 100;

			if (lg < 0) hScrollBar1.Maximum = 0;
			else hScrollBar1.Maximum = lg / 10;

			hScrollBar1.Value = 0;
			
			UpdateLocations();
			
			selectedMap = null;
		}

		void UpdateLocations() {
			int w = 10 * hScrollBar1.Value;
			foreach (MapContainer m in l) {
				// Number 2 at Value 5 lands at 1160 + 10 - 50 = 1120.
				int g = m.Number * 580 + 10 - w;
				m.SetPos(g, 5);
			}
		}

		private void button1_Click(object sender, EventArgs e) {
			if (selectedMap != null) DialogResult = DialogResult.OK;
			else DialogResult = DialogResult.Cancel;
		}

		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			UpdateLocations();
		}
	}
}
