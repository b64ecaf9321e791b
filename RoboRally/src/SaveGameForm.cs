/*
 * Lists saved games from the savedgames folder and lets the user save the current game under a
 * name or delete a save. Each save file is read as a FileRecord whose first string is its display
 * name; files that cannot be read or that fail the checksum are skipped, and the rest are sorted
 * by name. savedGames and the list box items stay in the same order, so one index addresses both.
 * Saving goes through MainForm.SaveGame, either to a newly generated file name or, after
 * confirmation, over the save with the same name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace RoboRally
{
	public class SavedGame {
		public string Name { get; set; }
		public string SaveFileName { get; set; }

		public override string ToString()
		{
			return Name;
		}

	}

	public partial class SaveGameForm : Form
	{
		static string savedGamesDir = "./savedgames";
		
		List<SavedGame> savedGames;

		MainForm mainForm;

		public MainForm MainForm
		{
			get { return mainForm; }
			set { mainForm = value; }
		}

		public SaveGameForm()
		{
			InitializeComponent();
			MainForm = null;
			savedGames = LoadSavedGames(savedGamesDir);

			for (int i = 0; i < savedGames.Count; i++)
			{
				listBox1.Items.Add(savedGames[i]);
			}
		}

		public ReadOnlyCollection<SavedGame> GetSavedGames()
		{
			return savedGames.AsReadOnly();
		}

		static List<SavedGame> LoadSavedGames(string sgDirPath)
		{
			DirectoryInfo dir = new DirectoryInfo(sgDirPath);

            // Make sure the folder exists.
			
			dir.Create();

			List<SavedGame> lsg = new List<SavedGame>();

			FileInfo[] files = dir.GetFiles();

			for (int i = 0; i < files.Length; i++)
			{
				try
				{
					BinaryReader br = new BinaryReader(File.Open(files[i].FullName, FileMode.Open));
					SavedGame sg = new SavedGame();
					FileRecord fr = new FileRecord();
					if (!fr.ReadFromFile(br))
					{
						continue;
					}
					sg.Name = fr.ReadString();
					sg.SaveFileName = files[i].FullName;
					lsg.Add(sg);
					br.Close();
				}
				catch (Exception)
				{

				}
			}

			lsg.Sort(delegate(SavedGame sv1, SavedGame sv2) { return sv1.Name.CompareTo(sv2.Name); });

			return lsg;
		}

		/// <summary>
		/// Returns prefix plus the lowest number not used by a file in dir: with save0 and save1
		/// present, it gives save2.
		/// </summary>
		string GenFileName(string dir, string prefix) {
			DirectoryInfo d = new DirectoryInfo(dir);
			FileInfo[] files = d.GetFiles();

			for (int i = 0; i < int.MaxValue; i++)
			{
				string fn = prefix + i;
				if (files.FirstOrDefault(f => f.Name == fn) == null)
				{
					return fn;
				}
			}

			return "bad file";
		}

		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// -1 means nothing is selected, as after TextChanged finds no match.
			if (this.listBox1.SelectedIndex != -1)
			{
				this.textBox1.Text = this.savedGames[this.listBox1.SelectedIndex].Name;
			}
		}

		/// <summary>
		/// Keeps the list selection in step with the typed text using exact, case-sensitive
		/// matching; no match clears the selection.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			for (int i = 0; i < savedGames.Count; i++)
			{
				if (savedGames[i].Name == this.textBox1.Text)
				{
					this.listBox1.SelectedIndex = i;
					return;
				}
			}
			this.listBox1.SelectedIndex = -1;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// Nothing is saved while MainForm is unset.
			if (MainForm != null)
			{
				// Check if exists

				int n = -1;

				for (int i = 0; i < savedGames.Count; i++)
				{
					if (savedGames[i].Name == this.textBox1.Text)
					{
						n = i;
						break;
					}
				}

				// Create
				
				if (n == -1)
				{
					SavedGame s = new SavedGame();
					s.Name = this.textBox1.Text;
					s.SaveFileName = savedGamesDir+"/" +GenFileName(savedGamesDir, "save");
					
					MainForm.SaveGame(s.SaveFileName, s.Name);

					// New saves are appended at the end, after the sorted loaded ones.
					this.savedGames.Add(s);
					this.listBox1.Items.Add(s);
				}
				else
				{
					if (MessageBox.Show("Are you sure you want to override chosen save?", "RoboRally", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						MainForm.SaveGame(savedGames[n].SaveFileName, savedGames[n].Name);
					}
				}
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			if (this.listBox1.SelectedIndex != -1)
			{
				if (MessageBox.Show(("Are you sure you want to delete: "+savedGames[listBox1.SelectedIndex]), "RoboRally", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// savedGames is trimmed before the list box, while SelectedIndex still points
					// at the chosen item.
					SavedGame s = savedGames[listBox1.SelectedIndex];
					File.Delete(s.SaveFileName);
					this.savedGames.RemoveAt(listBox1.SelectedIndex);
					this.listBox1.Items.RemoveAt(listBox1.SelectedIndex);
				}
			}
			else
			{
				MessageBox.Show("You must choose some save to delete.");
			}
		}
	}
}
