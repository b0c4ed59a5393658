/*
 * Holds one skin's color scheme: named elements with template colors read from a screenshot
 * definition file, plus a current color for each element that is loaded from and saved to
 * name=R,G,B text files. The constructor reads the screenshot file first, because it fixes the
 * element list and sizes the color array that every load, save and edit indexes by position.
 * SetColor and AdjustHSV push the previous colors onto an undo stack. Undo and Redo swap stored
 * colors between the two stacks, and saving clears both, so IsDirty is true only while unsaved
 * undo entries remain.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SkinBuilder
{
	class SkinFile
	{
		string filename;
		string tapname;
		Color[] color;
		/// <summary>
		/// One stored color for the element at index, restored on undo or redo.
		/// </summary>
		private struct ColorItem
		{
			public int index;
			public Color color;
		};
		private struct UndoItem
		{
			public string Text;			
			public ColorItem[] colors;	
		};
		Stack<UndoItem> undoStack;
		Stack<UndoItem> redoStack;
        public List<string> elementName;
        public List<Color> elementTemplateColor;

		public SkinFile(string tapname)
		{
			// A capacity of 20 is only the starting size, and both stacks grow as needed.
			undoStack = new Stack<UndoItem>(20);
			redoStack = new Stack<UndoItem>(20);
			this.tapname = tapname;
			LoadScreenshotSkin();
			Load();
		}

		public bool Load()
		{
			Load(string.Format("{0}\\{1}.Default.mcf", Application.StartupPath, tapname));
			// Cleared after loading the defaults so FileTitle reads "Untitled" and Revert reloads
			// the defaults.
			filename = "";
			return true;
		}

		public bool Load(string filename)
		{
			using(StreamReader reader = new StreamReader(filename))
			{
				if(Load(reader) == false)
					return false;
			}
			// Set only after the reader finishes, so an exception while reading leaves the
			// previous name.
			this.filename = filename;

			return true;
		}

		public bool Save()
		{
			using(StreamWriter writer = new StreamWriter(filename))
			{
				writer.WriteLine("// TAP Skin Definitions");
				writer.WriteLine("// {0}", tapname);

				for(int i=0;i<elementName.Count;i++)
					writer.WriteLine("{0}={1},{2},{3}",
								elementName[i], color[i].R, color[i].G, color[i].B);
			}
			// Saving empties the undo stack, so IsDirty becomes false and earlier edits can no
			// longer be undone.
			undoStack.Clear();
			redoStack.Clear();
			return true;
		}

		public bool Save(string filename)
		{
			string previous = this.filename;
			this.filename = filename;
			try
			{
				return Save();
			}
			catch(Exception)
			{
				// The save failed, so the scheme keeps its old name.
				this.filename = previous;
				throw;
			}
		}

		public bool Revert()
		{
			if(this.filename.Length == 0)
				return Load();

			return Load(this.filename);
		}

		public string FileName
		{
			get { return filename; }
		}

		public string FileTitle
		{
			get { return ((filename.Length != 0) ? Path.GetFileNameWithoutExtension(filename) : "Untitled"); }
		}

		public string TAPName
		{
			get { return tapname; }
			set { 
				tapname = value;
			}
		}

		public bool Undo()
		{
			if(undoStack.Count == 0)
				return false;

			UndoItem item;

			item = undoStack.Pop();

			UndoItem redo;
			redo.Text = item.Text;
			redo.colors = new ColorItem[item.colors.Length];
			// Each entry swaps colors: the current color goes into the redo item and the stored
			// one comes back; for example, undoing a change of index 3 from red to blue puts blue
			// on the redo stack and red back in color[3].
			for(int i=0; i<item.colors.Length; i++)
			{
				redo.colors[i].index = item.colors[i].index;
				redo.colors[i].color = color[item.colors[i].index];
				color[item.colors[i].index] = item.colors[i].color;
			}
			redoStack.Push(redo);
			return true;
		}

		public bool Redo()
		{
			if(redoStack.Count == 0)
				return false;

			UndoItem item;
	
			item = redoStack.Pop();

			UndoItem undo;
			undo.Text = item.Text;
			undo.colors = new ColorItem[item.colors.Length];
			// Mirror of Undo: current colors move into the undo item as the stored ones are
			// reapplied.
			for(int i=0; i<item.colors.Length; i++)
			{
				undo.colors[i].index = item.colors[i].index;
				undo.colors[i].color = color[item.colors[i].index];
				color[item.colors[i].index] = item.colors[i].color;
			}
			undoStack.Push(undo);
			return true;
		}

		public bool CanUndo()
		{
			return undoStack.Count > 0;
		}

		public bool CanRedo()
		{
			return redoStack.Count > 0;
		}

		public string GetUndoName()
		{
			return undoStack.Count > 0 ? undoStack.Peek().Text : "Undo";
		}

		public string GetRedoName()
		{
			return redoStack.Count > 0 ? redoStack.Peek().Text : "Redo";
		}

		public void SetColor(int index, Color c)
		{
			UndoItem undo;

			undo.colors = new ColorItem[1];

			// The element name labels the undo item and is what GetUndoName returns.
			undo.Text = elementName[index];
			undo.colors[0].index = index;
			undo.colors[0].color = color[index];

			undoStack.Push(undo);
			// A new edit discards redo history, which no longer follows from the current colors.
			redoStack.Clear();

			color[index] = c;
		}

		public Color GetColor(int index)
		{
			return color[index];
		}

		public Color ScreenColor(int index)
		{
			// Clears the low two bits of each channel, so 255 becomes 252 and 7 becomes 4.
			return Color.FromArgb(color[index].R & 0xfc, color[index].G & 0xfc, color[index].B & 0xfc);
		}

		public bool IsDirty
		{
			get { return undoStack.Count > 0; }
		}

		private bool Load(TextReader reader)
		{
			undoStack.Clear();
			redoStack.Clear();

			Dictionary<string, string> dict = new Dictionary<string, string>();

			string s;

			while((s = reader.ReadLine()) != null)
			{
				// Lines starting with "//" are skipped, and other lines count only if they split
				// into exactly two parts at '='. The first occurrence of a key wins.
				if(s.StartsWith("//") == false)
				{
					string[] group = s.Split(new char[] {'='});
					if(group.Length == 2 && dict.ContainsKey(group[0]) == false)
						dict.Add(group[0], group[1]);
				}
			}

			for(int j=0;j<elementName.Count;j++)
			{
				// Elements missing from the file, or whose value does not parse as three in-range
				// integers, keep the color they had before this load.
				if(dict.ContainsKey(elementName[j]))
				{
					try
					{
						string[] triple = dict[elementName[j]].Split(new char[] {','});
						color[j] = Color.FromArgb(Int32.Parse(triple[0]), Int32.Parse(triple[1]), Int32.Parse(triple[2]));
					}
					catch(Exception)
					{
					}
				}
			}
			return true;
		}

		public void GetColorMapArray(ref ColorMap[] remapTable)
		{
			// The table is built once from the template colors when the caller passes null; later
			// calls reuse it and only refresh each NewColor.
			if(remapTable == null)
			{
				remapTable = new ColorMap[elementName.Count];

				for(int j=0;j<elementName.Count;j++)
				{
					ColorMap map = new ColorMap();
					map.OldColor = elementTemplateColor[j];
					remapTable[j] = map;
				}
			}

			for(int j=0;j<elementName.Count;j++)
			{
				remapTable[j].NewColor = ScreenColor(j);
			}
		}

		private void LoadScreenshotSkin() //check to get the the tap template colours.
		{
			using(TextReader reader = new StreamReader(string.Format("{0}\\{1}.Screenshot.mcf", 
				Application.StartupPath, tapname)))
			{
				elementName = new List<string>();
				elementTemplateColor = new List<Color>();

				string s;
				while((s = reader.ReadLine()) != null)
				{
					if(s.StartsWith("//") == false)
					{
						string[] group = s.Split(new char[] {'='});
						// Names and template colors are added together only after the color
						// parses, which keeps both lists aligned by index; a duplicate name keeps
						// its first entry.
						if(group.Length == 2 && elementName.Contains(group[0]) == false)
						{
							try
							{
								string[] triple = group[1].Split(new char[] {','});
								elementTemplateColor.Add(Color.FromArgb(Int32.Parse(triple[0]), Int32.Parse(triple[1]), Int32.Parse(triple[2])));
								elementName.Add(group[0]);
							}
							catch(Exception)
							{
							}
						}
					}
				}
			}

			// One slot per element, filled later by Load.
			color = new Color[elementName.Count];
		}

		public int ConvertToColorElements(Color c)
		{
			// Only colors with every channel a multiple of 8 and not all channels below 8 are
			// looked up; for example, (16,0,8) is checked against the templates, while (0,0,0) or
			// (17,0,8) gives -1 at once. Otherwise the first template with equal RGB gives the
			// index.
			if(c.R % 8 != 0 || c.G % 8 != 0 || c.B % 8 != 0 || (c.R < 8 && c.G < 8 && c.B < 8))
				return -1;

			int index = 0;

			foreach(Color templateColor in elementTemplateColor)
			{
                if (c.R == templateColor.R && c.G == templateColor.G && c.B == templateColor.B)
					return index;
				index++;
			}

			return -1;
		}

		public void AdjustHSV(int deltaH, int deltaS, int deltaV)
		{
			List<ColorItem> colors = new List<ColorItem>();
		
			for(int i=0;i<color.Length;i++)
			{
				ColorHandler.HSV hsv = new ColorHandler.RGB(color[i]).ToHSV();
				// Elements whose names contain "Foreground" or "Icon" are left unchanged and are
				// not recorded for undo.
				if(elementName[i].Contains("Foreground") == false && elementName[i].Contains("Icon") == false)
				{
					ColorItem item;

					item.index = i;
					item.color = color[i];
					colors.Add(item);
				// Each component wraps into 0..255: hue 250 plus 10 gives 260 % 256 = 4, and 5
				// minus 10 gives -5, which +256 and % 256 turn into 251.
				color[i] = new ColorHandler.HSV(((hsv.Hue + deltaH) %256 + 256) %256,
												((hsv.Saturation + deltaS)%256 + 256) %256, 
												((hsv.value+ deltaV) %256 + 256) %256).ToColor();
				}
			}
			// One undo item covers the whole adjustment so that a single Undo restores it; the
			// item is pushed even if no element changed.
			UndoItem undo;
			undo.Text = "Hue, saturation, brightness";
			undo.colors = colors.ToArray();
			undoStack.Push(undo);
			redoStack.Clear();
		}
	}
}
