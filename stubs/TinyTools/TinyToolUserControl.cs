// Stand-in for the host framework's TinyToolUserControl, which no package registry serves.
// It holds only what the cabinet tool calls; the host program reads Title, Icon and ToolMenu.
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TinyTools
{
    public class TinyToolUserControl : UserControl
    {
        public string Title { get; protected set; }

        public Icon Icon { get; protected set; }

        public ToolStripMenuItem ToolMenu { get; protected set; }

        public virtual void UpdateCulture(CultureInfo culture, CultureInfo uiCulture)
        {
        }
    }
}
