/*
 * Runs as an installer step that, after the base install, deletes the files in the wemos\firmwares
 * folder under the "path" install parameter. Four named firmware images are kept. Subfolders and
 * their contents are left untouched.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

namespace InstallerCustomActions
{
    [RunInstaller(true)]
    public class CleanupOldWemosFirmwares : Installer
    {
        public CleanupOldWemosFirmwares()
        {
        }

        private void CleanupInstallDirectory()
        {
            foreach (string f in Directory.EnumerateFiles(Path.Combine(Context.Parameters["path"], @"wemos\firmwares")))
            {
                // Matching ignores the extension and letter case. For example, both
                // "WemosD1MPLedstripController_ZALRARA_WS2811_RGB.bin" and "..._ws2811_rgb.hex"
                // are kept, while any other name is deleted.
                if (!Path.GetFileNameWithoutExtension(f).Equals("WemosD1MPLedstripController_ZALRARA_WS2811_RGB", StringComparison.InvariantCultureIgnoreCase)
                    && !Path.GetFileNameWithoutExtension(f).Equals("WemosD1MPLedstripController_ZALRARA_WS2812_GRB", StringComparison.InvariantCultureIgnoreCase)
                        && !Path.GetFileNameWithoutExtension(f).Equals("WemosD1MPLedstripController_ZALRARA_WS2812B_GRB", StringComparison.InvariantCultureIgnoreCase)
                            && !Path.GetFileNameWithoutExtension(f).Equals("WemosD1MPLedstripController_ZALRARA_WS2813_GRB", StringComparison.InvariantCultureIgnoreCase))
                {
                    File.Delete(f);
                }
            }
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // The cleanup runs after base.Install completes. If the firmwares folder is missing,
            // enumeration throws and the install fails.
            CleanupInstallDirectory();
        }
    }
}
