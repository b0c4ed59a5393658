/*
 * Lists the TAPs found beside the executable. For the chosen TAP it shows the screenshot template
 * recoloured through the current SkinFile, next to the list of that TAP's elements. Clicking a
 * template pixel selects the element it belongs to. Once any dialog is confirmed, the file and
 * edit commands other than Exit call a SkinFile method and then UpdateView. UpdateView redraws the
 * preview from the untouched template and refreshes the Edit menu and the title. The list's
 * indices are the SkinFile's element indices, which color_Click and preview_MouseClick both rely
 * on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace SkinBuilder
{
    /// <summary>
    /// The main window: the TAP choice, the remapped preview, the element list and the menus that
    /// drive SkinFile.
    /// </summary>
    public class MainForm : Form
    {
        private IContainer components;
        private MenuExtender menuExtender;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem newMenuItem;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem saveAsMenuItem;
        private ToolStripMenuItem revertMenuItem;
        private ToolStripSeparator fileSeparator;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem undoMenuItem;
        private ToolStripMenuItem redoMenuItem;
        private ToolStripSeparator editSeparator;
        private ToolStripMenuItem colorMenuItem;
        private ToolStripMenuItem adjustHSVMenuItem;
        private ToolStripMenuItem tapMenuItem;
        private ToolStrip tapToolStrip;
        private Panel previewPanel;
        private PictureBox preview;
        private ListBox elementList;
        private ColorDialog colorDialog;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// The SkinFile of the selected TAP; it is replaced on every TAP click.
        /// </summary>
        private SkinFile skin;
        /// <summary>
        /// The TAP's screenshot, which is never drawn on; each redraw starts from it, so
        /// recolourings do not pile up.
        /// </summary>
        private Bitmap template;
        /// <summary>
        /// Reused between redraws and filled in place by GetColorMapArray; null asks it to build a
        /// new one.
        /// </summary>
        private ColorMap[] remapTable;
        private ImageAttributes attributes = new ImageAttributes();

        public MainForm()
        {
            InitializeComponent();
            FindTAPs();
        }

        // One menu item and one toolbar button per TAP, all in radio group 0; the pair of a TAP
        // shares a command ID, so clicking either checks both.
        private void FindTAPs()
        {
            const string suffix = ".Screenshot.mcf";
            string[] files = Directory.GetFiles(Application.StartupPath, "*" + suffix);
            // Command IDs follow this sorted order, so the menu and the toolbar list the TAPs in
            // the same order.
            Array.Sort(files);

            for (int id = 0; id < files.Length; id++)
            {
                string tap = Path.GetFileName(files[id]);
                // Keeps only the TAP name, so "Foo.Screenshot.mcf" becomes "Foo". The same name is
                // the prefix of the .Screenshot.png that tap_Click loads.
                tap = tap.Substring(0, tap.Length - suffix.Length);
                ToolStripItem[] pair = { new ToolStripMenuItem(tap), new ToolStripButton(tap) };
                foreach (ToolStripItem item in pair)
                {
                    item.Tag = tap;
                    item.Click += new EventHandler(tap_Click);
                    menuExtender.SetRadioGroup(item, 0);
                    menuExtender.SetCommandID(item, id);
                }
                tapMenuItem.DropDownItems.Add(pair[0]);
                tapToolStrip.Items.Add(pair[1]);
            }

            if (tapMenuItem.DropDownItems.Count > 0)
            {
                // Loads the first TAP through tap_Click so that a skin and a preview exist when
                // the window opens; with no matching files nothing is loaded.
                tapMenuItem.DropDownItems[0].PerformClick();
            }
        }

        private void tap_Click(object sender, EventArgs e)
        {
            string tap = (string)((ToolStripItem)sender).Tag;
            skin = new SkinFile(tap);
            // Null only on the first load; otherwise both bitmaps of the previous TAP are released
            // before being replaced.
            if (template != null)
            {
                template.Dispose();
                preview.Image.Dispose();
            }
            template = new Bitmap(Path.Combine(Application.StartupPath, tap + ".Screenshot.png"));
            // A blank bitmap the size of the template, which UpdateView paints into.
            preview.Image = new Bitmap(template.Width, template.Height);
            // Cleared so GetColorMapArray builds a table sized for the new TAP's element count
            // instead of refilling the old one.
            remapTable = null;
            elementList.Items.Clear();
            elementList.Items.AddRange(skin.elementName.ToArray());
            UpdateView();
        }

        // Shows what the SkinFile now holds: preview colours, undo and redo names, title.
        private void UpdateView()
        {
            // Each entry maps a template colour to that element's current colour, so drawing the
            // whole template through this remap table recolours every element in one pass.
            skin.GetColorMapArray(ref remapTable);
            attributes.SetRemapTable(remapTable);
            using (Graphics g = Graphics.FromImage(preview.Image))
            {
                g.DrawImage(template, new Rectangle(Point.Empty, template.Size),
                    0, 0, template.Width, template.Height, GraphicsUnit.Pixel, attributes);
            }
            // Drawing into the bitmap does not repaint the PictureBox by itself.
            preview.Invalidate();
            undoMenuItem.Enabled = skin.CanUndo();
            undoMenuItem.Text = skin.CanUndo() ? "&Undo " + skin.GetUndoName() : "&Undo";
            redoMenuItem.Enabled = skin.CanRedo();
            redoMenuItem.Text = skin.CanRedo() ? "&Redo " + skin.GetRedoName() : "&Redo";
            Text = skin.FileTitle + (skin.IsDirty ? "*" : "") + " - SkinBuilder";
        }

        private void preview_MouseClick(object sender, MouseEventArgs e)
        {
            // The preview is sized to the template, so every click lies on one of its pixels.
            if (template != null)
            {
                // ConvertToColorElements returns -1 for a colour that is no element's template
                // colour, and that index clears the list selection.
                elementList.SelectedIndex = skin.ConvertToColorElements(template.GetPixel(e.X, e.Y));
            }
        }

        private void color_Click(object sender, EventArgs e)
        {
            // Reached from the Colour menu item and from double-clicking the list; with no
            // selection there is nothing to edit.
            int index = elementList.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            colorDialog.Color = skin.GetColor(index);
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                skin.SetColor(index, colorDialog.Color);
                UpdateView();
            }
        }

        private void new_Click(object sender, EventArgs e)
        {
            skin.Load();
            UpdateView();
        }

        private void open_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                skin.Load(openFileDialog.FileName);
                UpdateView();
            }
        }

        private void save_Click(object sender, EventArgs e)
        {
            // With no file name yet there is nowhere to save, so the Save As dialog asks for one.
            if (skin.FileName.Length == 0)
            {
                saveAs_Click(sender, e);
                return;
            }
            SaveTo(skin.FileName);
        }

        private void saveAs_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveTo(saveFileDialog.FileName);
            }
        }

        // A failed save is reported and leaves the scheme as it was.
        private void SaveTo(string fileName)
        {
            try
            {
                skin.Save(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "SkinBuilder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after success and after failure alike; after a successful save the title shows
            // the new file name without the asterisk.
            UpdateView();
        }

        private void revert_Click(object sender, EventArgs e)
        {
            skin.Revert();
            UpdateView();
        }

        private void exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void undo_Click(object sender, EventArgs e)
        {
            skin.Undo();
            UpdateView();
        }

        private void redo_Click(object sender, EventArgs e)
        {
            skin.Redo();
            UpdateView();
        }

        private void adjustHSV_Click(object sender, EventArgs e)
        {
            using (AdjustHSVForm dialog = new AdjustHSVForm())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The deltas are read while the dialog is still inside the using block, before
                    // it is disposed.
                    skin.AdjustHSV(dialog.DeltaHue, dialog.DeltaSaturation, dialog.DeltaBrightness);
                    UpdateView();
                }
            }
        }

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            // components was passed to the MenuExtender's constructor in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.menuExtender = new MenuExtender(this.components);
            this.menuStrip = new MenuStrip();
            this.fileMenuItem = new ToolStripMenuItem();
            this.newMenuItem = new ToolStripMenuItem();
            this.openMenuItem = new ToolStripMenuItem();
            this.saveMenuItem = new ToolStripMenuItem();
            this.saveAsMenuItem = new ToolStripMenuItem();
            this.revertMenuItem = new ToolStripMenuItem();
            this.fileSeparator = new ToolStripSeparator();
            this.exitMenuItem = new ToolStripMenuItem();
            this.editMenuItem = new ToolStripMenuItem();
            this.undoMenuItem = new ToolStripMenuItem();
            this.redoMenuItem = new ToolStripMenuItem();
            this.editSeparator = new ToolStripSeparator();
            this.colorMenuItem = new ToolStripMenuItem();
            this.adjustHSVMenuItem = new ToolStripMenuItem();
            this.tapMenuItem = new ToolStripMenuItem();
            this.tapToolStrip = new ToolStrip();
            this.previewPanel = new Panel();
            this.preview = new PictureBox();
            this.elementList = new ListBox();
            this.colorDialog = new ColorDialog();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.menuStrip.SuspendLayout();
            this.previewPanel.SuspendLayout();
            this.SuspendLayout();
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.tapMenuItem});
            this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.newMenuItem,
            this.openMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem,
            this.revertMenuItem,
            this.fileSeparator,
            this.exitMenuItem});
            this.fileMenuItem.Text = "&File";
            this.newMenuItem.Text = "&New";
            this.newMenuItem.Click += new EventHandler(this.new_Click);
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new EventHandler(this.open_Click);
            this.saveMenuItem.Text = "&Save";
            this.saveMenuItem.Click += new EventHandler(this.save_Click);
            this.saveAsMenuItem.Text = "Save &As...";
            this.saveAsMenuItem.Click += new EventHandler(this.saveAs_Click);
            this.revertMenuItem.Text = "&Revert";
            this.revertMenuItem.Click += new EventHandler(this.revert_Click);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new EventHandler(this.exit_Click);
            this.editMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.undoMenuItem,
            this.redoMenuItem,
            this.editSeparator,
            this.colorMenuItem,
            this.adjustHSVMenuItem});
            this.editMenuItem.Text = "&Edit";
            this.undoMenuItem.Text = "&Undo";
            this.undoMenuItem.Click += new EventHandler(this.undo_Click);
            this.redoMenuItem.Text = "&Redo";
            this.redoMenuItem.Click += new EventHandler(this.redo_Click);
            this.colorMenuItem.Text = "&Colour...";
            this.colorMenuItem.Click += new EventHandler(this.color_Click);
            this.adjustHSVMenuItem.Text = "&Hue, saturation, brightness...";
            this.adjustHSVMenuItem.Click += new EventHandler(this.adjustHSV_Click);
            this.tapMenuItem.Text = "&TAP";
            this.previewPanel.AutoScroll = true;
            this.previewPanel.Controls.Add(this.preview);
            this.previewPanel.Dock = DockStyle.Fill;
            this.preview.SizeMode = PictureBoxSizeMode.AutoSize;
            this.preview.MouseClick += new MouseEventHandler(this.preview_MouseClick);
            this.elementList.Dock = DockStyle.Right;
            this.elementList.IntegralHeight = false;
            this.elementList.Width = 180;
            this.elementList.DoubleClick += new EventHandler(this.color_Click);
            this.openFileDialog.Filter = "Skin files (*.mcf)|*.mcf";
            this.saveFileDialog.DefaultExt = "mcf";
            this.saveFileDialog.Filter = "Skin files (*.mcf)|*.mcf";
            this.ClientSize = new Size(720, 480);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.elementList);
            this.Controls.Add(this.tapToolStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Text = "SkinBuilder";
            this.menuStrip.ResumeLayout(false);
            this.previewPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
