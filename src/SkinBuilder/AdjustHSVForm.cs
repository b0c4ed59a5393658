/*
 * Modal dialog with three spinners, each limited to -255..255, and OK and Cancel buttons that
 * close it with the matching DialogResult and also answer Enter and Escape. The Delta properties
 * read the spinners' current values, so the caller reads them after ShowDialog returns OK, as
 * MainForm does before passing them on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SkinBuilder
{
    /// <summary>
    /// Asks for the hue, saturation and brightness deltas that SkinFile.AdjustHSV applies.
    /// </summary>
    public class AdjustHSVForm : Form
    {
        private NumericUpDown hueUpDown;
        private NumericUpDown saturationUpDown;
        private NumericUpDown brightnessUpDown;
        private Button okButton;
        private Button cancelButton;

        public AdjustHSVForm()
        {
            InitializeComponent();
        }

        public int DeltaHue
        {
            get { return (int)hueUpDown.Value; }
        }

        public int DeltaSaturation
        {
            get { return (int)saturationUpDown.Value; }
        }

        public int DeltaBrightness
        {
            get { return (int)brightnessUpDown.Value; }
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.hueUpDown = new NumericUpDown();
            this.saturationUpDown = new NumericUpDown();
            this.brightnessUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            //
            // the three deltas, each with its label
            //
            NumericUpDown[] upDowns = { this.hueUpDown, this.saturationUpDown, this.brightnessUpDown };
            string[] labels = { "&Hue:", "&Saturation:", "&Brightness:" };
            for (int i = 0; i < upDowns.Length; i++)
            {
                Label label = new Label();
                label.AutoSize = true;
                label.Location = new Point(12, 14 + 30 * i);
                label.Text = labels[i];
                upDowns[i].Location = new Point(100, 12 + 30 * i);
                upDowns[i].Minimum = -255;
                upDowns[i].Maximum = 255;
                upDowns[i].Width = 80;
                this.Controls.Add(label);
                this.Controls.Add(upDowns[i]);
            }
            //
            // okButton
            //
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(24, 108);
            this.okButton.Text = "OK";
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(105, 108);
            this.cancelButton.Text = "Cancel";
            //
            // AdjustHSVForm
            //
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(194, 143);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Hue, saturation, brightness";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
