/*
 * Lists the files in the maps folder and renders a map's picture by loading it into a fresh
 * BoardField drawn with the shared BoardPanel.
 */
using System;
using System.Drawing;
using System.IO;

namespace RoboRally
{
    /// <summary>
    /// The saved maps in ./maps/ and their pictures.
    /// </summary>
    public class Maps
    {
        private BoardPanel bp;

        public Maps(BoardPanel bp)
        {
            this.bp = bp;
        }

        public string[] GetAllNames()
        {
            DirectoryInfo di = new DirectoryInfo(BoardField.MAPS_PATH);
            // Create does nothing when the folder exists. When it is absent, an empty list is
            // returned instead of GetFiles throwing.
            di.Create();
            FileInfo[] files = di.GetFiles();
            string[] names = new string[files.Length];
            for (int i = 0; i < files.Length; i++)
                names[i] = files[i].Name;
            // Ordinal case-insensitive order puts "b.map" after "A.map".
            Array.Sort(names, StringComparer.OrdinalIgnoreCase);
            return names;
        }

        public Bitmap GetMap(string name)
        {
            BoardField bf = new BoardField(null);
            bf.BP = bp;
            bf.LoadFromFile(name, false);
            return bf.GetPicture();
        }
    }
}
