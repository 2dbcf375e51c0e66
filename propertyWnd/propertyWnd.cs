/*
 * Shows one object in a property grid above OK and Cancel buttons; each button closes a modal
 * showing of the form with its dialog result, and SelectObject sets what the grid edits.
 */
using System.Windows.Forms;

namespace propertyWnd
{
    /// <summary>The module's property window: the selected object in a property grid, with OK and Cancel.</summary>
    internal class propertyWnd : Form
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };

        internal propertyWnd()
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // The grid is added before the buttons so that the bottom-docked buttons claim their
            // room first and Fill takes only what remains.
            Controls.Add(grid);
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        internal void SelectObject(object selected) => grid.SelectedObject = selected;
    }
}
