/*
 * Dialog panel that edits FFT settings. The constructor lays out three labelled controls in rows
 * 30 pixels apart and fills the choices of point count and display mode. SetArguments loads the
 * current FftSettings into the controls, and GetResults builds a new FftSettings from them.
 * SetArguments must run first, since GetResults unboxes both selected items and an empty selection
 * can't be unboxed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GUIManager.Architecture;

namespace ScopeGUI.View
{
    /// <summary>
    /// The dialog panel of the FFT configuration (Constants.DialogPanelFftConfiguration): starting point, number of points
    /// and display mode. Argument: the current FftSettings; result: the new FftSettings.
    /// </summary>
    public class FftConfigurationPanel : UserControl, IDialogPanel
    {
        /// <summary>
        /// The upper bound of 100000 caps the starting point; larger incoming values are clamped in
        /// SetArguments.
        /// </summary>
        private readonly NumericUpDown startingPoint = new NumericUpDown { Maximum = 100000 };
        private readonly ComboBox numberOfPoints = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox displayMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        /// <summary>
        /// Initializes a new instance of the <see cref="FftConfigurationPanel"/> class.
        /// </summary>
        public FftConfigurationPanel()
        {
            Control[] controls = { this.startingPoint, this.numberOfPoints, this.displayMode };
            string[] labels = { "Starting point", "Number of points", "Display mode" };
            for (int i = 0; i < controls.Length; i++)
            {
                // Each label sits 4 pixels below its control's top: in row 1 the label is at y=42
                // and the control at y=38, both to the right of x=8 or at x=140.
                this.Controls.Add(new Label { Text = labels[i], Location = new Point(8, 12 + (30 * i)), AutoSize = true });
                controls[i].Location = new Point(140, 8 + (30 * i));
                this.Controls.Add(controls[i]);
            }

            // Adds the doubling counts 128, 256, 512 and 1024.
            for (int points = 128; points <= 1024; points *= 2)
            {
                this.numberOfPoints.Items.Add(points);
            }

            this.displayMode.Items.AddRange(new object[] { FftDisplayMode.Linear, FftDisplayMode.Logarithmic });
        }

        /// <inheritdoc />
        public void SetArguments(object[] arguments)
        {
            FftSettings settings = (FftSettings)arguments[0];
            // Clamps the incoming value: a starting point of 200000 is shown as 100000.
            this.startingPoint.Value = Math.Min(settings.StartingPoint, this.startingPoint.Maximum);
            // A count outside the preset list, for example 2048, is appended so that it can still
            // be selected and returned; Contains compares items with Equals.
            if (!this.numberOfPoints.Items.Contains(settings.NumberOfPoints))
            {
                this.numberOfPoints.Items.Add(settings.NumberOfPoints);
            }

            this.numberOfPoints.SelectedItem = settings.NumberOfPoints;
            this.displayMode.SelectedItem = settings.FftDisplayMode;
        }

        /// <inheritdoc />
        public object[] GetResults()
        {
            // The casts fail when nothing is selected in a combo box.
            return new object[] { new FftSettings((int)this.startingPoint.Value, (int)this.numberOfPoints.SelectedItem, (FftDisplayMode)this.displayMode.SelectedItem) };
        }
    }
}
