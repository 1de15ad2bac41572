using System.Windows.Forms;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    //! Explains each value of LedStripSetup.LedArrangementEnum
    public partial class LedArrangementHelpForm : Form
    {
        public LedArrangementHelpForm()
        {
            InitializeComponent();
            Text = CacabinetResources.LedArrangementHelp_Title;
            // Split on '\n' so the lines break in the text box whatever the line ends of the resx.
            textBoxHelp.Lines = CacabinetResources.LedArrangementHelp_Text.Split('\n');
        }
    }
}
