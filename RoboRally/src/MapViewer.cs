/*
 * Renders the game board into an off-screen bitmap shown through a PictureViewer and turns mouse
 * input there into board cell positions. Refresh paints the map and then every living robot from
 * GameCore over a gray fill; the bitmap is sized for zoom level 5 at construction. Clicks and
 * moves subtract the scroll-bar width and add the image offset before dividing by the cell size of
 * the current zoom. Selected cells are kept both as highlights on the map and in a list so
 * UnselectAll can clear them. MapChanged fires whenever the viewer is resized or its image
 * scrolled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;

namespace RoboRally {
	class MapViewer : IDisposable {
		public const int MAX_FLAGS = 8;

		PictureViewer pv;
		GameCore gc;

		Map map;

		ToolTip toolTip;

		int zoom;

		public delegate void MapClickEvent(MapViewer mw, Position pos);
		public MapClickEvent Click;

		public int Zoom {
			get {
				return zoom;
			}
			set {
				// Out-of-range levels are ignored; for a valid level the shown area becomes the
				// board size at the new cell size.
				if (value >= 0 && value < BoardItem.ZOOMS) {
					map.Zoom = value;
					zoom = value;
					Refresh();
					int w = Map.SIZE * BoardItem.GetSizeFromZoom(zoom);
					pv.ShownSize = new Point(w, w);
				}
			}
		}

		public int Left { get { return pv.Left; } set { pv.Left = value; } }
		public int Top { get { return pv.Top; } set { pv.Top = value; } }
		public Size Size { get { return pv.Size; } set { pv.Size = value; } }
		public Point ImagePosition {
			get
			{
				return pv.ImagePosition;
			}
			set
			{
				pv.ImagePosition = value;
			}
		}
		public Point ShownSize
		{
			get
			{
				return pv.ShownSize;
			}
		}
		/// <summary>
		/// Pixels left after removing one bar width on each side.
		/// </summary>
		public Size ClientSize {
			get {
				int b = pv.BarWidth * 2;
				Size s = pv.Size;
				return new Size(s.Width - b, s.Height - b);
			}
		}
		
		public Map Map {
			get
			{
				return map;
			}
		}

		public GameCore GameCore
		{
			get
			{
				return gc;
			}
		}

		public delegate void MapChangedEvent();

		public MapChangedEvent MapChanged;
		
		Position lastMMPos = new Position(-1, -1);
		List<Position> selected = new List<Position>();

		public MapViewer(Form f, GameCore gc) {
			int n = Map.SIZE * BoardItem.GetSizeFromZoom(5);

			Bitmap b = new Bitmap(n, n);

			pv = new PictureViewer();
			pv.Parent = f;
			pv.Image = b;
			pv.MouseClick += new MouseEventHandler(MapClick);
			// Both events share MapClick, so a double click reaches Click as well as the single
			// click before it.
			pv.MouseDoubleClick += new MouseEventHandler(MapClick);
			pv.SizeChanged += new EventHandler(OnPVSizeChanged);
			pv.ImagePositionChanged += new PictureViewer.ImagePositionChangedEvent(ImagePositionChange);
			pv.MouseMove += new MouseEventHandler(MouseMove);
			
			this.gc = gc;

			this.map = gc.Map;
			this.Zoom = 3;

			toolTip = new ToolTip();
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 1000;
			toolTip.ReshowDelay = 300;
			toolTip.SetToolTip(pv, "");
		}

		public void Refresh() {
			Graphics g = Graphics.FromImage(pv.Image);

			g.FillRectangle(Brushes.Gray, 0, 0, pv.Image.Width, pv.Image.Height);

			map.Draw(g);
			List<Robot> lr = gc.GetAlive();
			for (int i = 0; i < lr.Count; i++) {
				lr[i].Draw(g);
			}
			
			g.Dispose();

			pv.Invalidate();
		}

		public void Invalidate() {
			pv.Invalidate();
		}

		public void InvalidateImmediately() {
			pv.Refresh();
		}
		
		void MapClick(object sender, MouseEventArgs e) {
			if (Click != null) {
				int bw = pv.BarWidth;
				Size s = pv.ClientSize;

				if (e.X > bw && e.X < s.Width - bw && e.Y > bw && e.Y < s.Height - bw) {
					
					int isz = BoardItem.GetSizeFromZoom(map.Zoom);
					Point imgPos = pv.ImagePosition;
					
					// Say the cell size is 20, bar width 2 and image offset 100: a click at X = 45
					// gives (45 - 2 + 100) / 20 = 7.
					int x = (e.X - bw + imgPos.X) / isz;
					int y = (e.Y - bw + imgPos.Y) / isz;

					if (x >= 0 && x < Map.SIZE && y >= 0 && y < Map.SIZE) {
						Click(this, new Position(x, y));
					}
				}
			}
		}

		void MouseMove(object sender, MouseEventArgs e) {
			int bw = pv.BarWidth;
			Size s = pv.ClientSize;

			if (e.X > bw && e.X < s.Width - bw && e.Y > bw && e.Y < s.Height - bw) {
				int isz = BoardItem.GetSizeFromZoom(map.Zoom);
				Point imgPos = pv.ImagePosition;
				
				int x = (e.X - bw + imgPos.X) / isz;
				int y = (e.Y - bw + imgPos.Y) / isz;

				// The tooltip is reset only when the pointer enters another cell; lastMMPos starts
				// at (-1, -1), so the first move inside always sets it.
				if (x != lastMMPos.X || y != lastMMPos.Y) {
					lastMMPos = new Position(x, y);
					if (map.HasItem(x, y)) {
						BoardItem b = map.GetItem(x, y);
						toolTip.SetToolTip(pv, b.ToString());
					} else {
						toolTip.SetToolTip(pv, "Nothing here");
					}
				}
			}
		}

		void OnPVSizeChanged(object sender, EventArgs e) {
			if (MapChanged != null) {
				MapChanged();
			}
		}

		void ImagePositionChange(Point imgPos) {
			OnPVSizeChanged(null, null);
		}

		/// <summary>
		/// Walks zoom down from the current level until the bounding box of all positions fits
		/// inside the view, then centers the box. If nothing fits by zoom 1, the box is aligned to
		/// the top-left instead. An empty collection only invalidates. Returns the zoom it settled
		/// on.
		/// </summary>
		public int TargetPositions(ReadOnlyCollection<Position> positions) {
			if (positions.Count > 0) {
				int z = map.Zoom;

				Point reqImgPos = new Point(0, 0);
				
				// If map.Zoom is already 0, the body never runs and the view moves to (0, 0) at
				// zoom 0.
				for (; z > 0; z--) {
					int isz = BoardItem.GetSizeFromZoom(z);

					int minX = isz * (positions[0].X);
					int maxX = minX;
					int minY = isz * (positions[0].Y);
					int maxY = minY;
					
					for (int i = 1; i < positions.Count; i++) {
						int x = positions[i].X * isz;
						if (x > maxX) {
							maxX = x;
						} else if (x < minX) {
							minX = x;
						}
						
						x = positions[i].Y * isz;
						if (x > maxY) {
							maxY = x;
						} else if (x < minY) {
							minY = x;
						}
					}

					int cw = pv.Width - 2 * pv.BarWidth;
					int ch = pv.Height - 2 * pv.BarWidth;
 
					int w = maxX - minX + isz;
					int h = maxY - minY + isz;

					if (cw >= w && ch >= h) {
						// E.g. cells (2,3) and (6,5) at size 10 give a 50x30 box; in a 100x80 view
						// the offset is (20 - 25, 30 - 25) = (-5, 5).
						reqImgPos.X = minX - (cw - w) / 2;
						reqImgPos.Y = minY - (ch - h) / 2;
						break;
					} else if (z == 1) {
						reqImgPos.X = minX;
						reqImgPos.Y = minY;
						break;
					}
				}

				map.Zoom = z;
				pv.ImagePosition = reqImgPos;

			}
			Invalidate();
			return map.Zoom;
		}

		public void TargetPoint(Position p) {
			pv.TargetPoint(p);
		}

		public void UnselectAll() {
			for (int i = 0; i < selected.Count; i++) {
				map.UnselectItem(selected[i].X, selected[i].Y);
			}
			selected.Clear();
		}

		public void SelectItems(Position[] poss) {
			if (poss != null) {
				for (int i = 0; i < poss.Length; i++) {
					SelectItem(poss[i]);
				}
			}
		}

		public void SelectItem(Position p) {
			map.SelectItem(p.X, p.Y);
			selected.Add(p);
		}

		public void UnselectItem(Position p) {
			map.UnselectItem(p.X, p.Y);
			selected.Remove(p);
		}

		/// <summary>
		/// Reads the item's Highlight flag on the map, not the selected list.
		/// </summary>
		public bool IsSelected(Position p) {
			BoardItem b = map.GetItem(p.X, p.Y);
			return b != null && b.Highlight;
		}

		public void Dispose() {
			pv.Dispose();
		}
	}
}
