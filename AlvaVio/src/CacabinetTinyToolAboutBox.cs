using System.Windows.Forms;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public partial class CacabinetTinyToolAboutBox : Form
    {
        public CacabinetTinyToolAboutBox()
        {
            InitializeComponent();
            Text = CacabinetResources.Title;
            labelTitle.Text = CacabinetResources.Title;
            // The version is read from the assembly that holds this form.
            labelVersion.Text = string.Format(CacabinetResources.AboutBox_Version, GetType().Assembly.GetName().Version);
        }
    }
}
