using System.Configuration;

namespace AlvaVio.Tools.CacabinetTinyTool
{
    //! User settings of the cabinet tool, kept from one start to the next
    internal sealed partial class CacabinetSettings : ApplicationSettingsBase
    {
        private static CacabinetSettings defaultInstance = (CacabinetSettings)Synchronized(new CacabinetSettings());

        public static CacabinetSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        // ! Last cabinet file saved or loaded, autoloaded at start
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastSavedFile
        {
            get
            {
                return ((string)(this["LastSavedFile"]));
            }
            set
            {
                this["LastSavedFile"] = value;
            }
        }
    }
}
