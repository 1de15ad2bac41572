/*
 * Runs as an installer step that, after the base install, empties the wemos\drivers folder under
 * the "path" install parameter. It deletes every file and every subfolder with its contents, but
 * keeps the folder itself.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

namespace InstallerCustomActions
{
    [RunInstaller(true)]
    public class CleanupOldWemosDrivers : Installer
    {
        public CleanupOldWemosDrivers()
        {
        }

        private void CleanupInstallDirectory()
        {
            // The "path" parameter must be supplied, since Path.Combine throws on null. If the
            // folder does not exist, enumeration throws and the install fails.
            string rootPath = Path.Combine(Context.Parameters["path"], @"wemos\drivers");

            foreach (string f in Directory.EnumerateFiles(rootPath))
            {
                File.Delete(f);
            }

            foreach (string d in Directory.EnumerateDirectories(rootPath))
            {
                Directory.Delete(d, true);
            }
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            CleanupInstallDirectory();
        }
    }
}
