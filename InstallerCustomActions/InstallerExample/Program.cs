using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

namespace InstallerCustomActions.Example
{
    //! Example host doing the installer's part: runs each custom action of the library on an
    //! install folder, as an installer does with the folder in Context.Parameters["path"]
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: InstallerExample.exe <install folder>");
                return 1;
            }
            Install(args[0]);
            return 0;
        }

        public static void Install(string path)
        {
            foreach (Type type in typeof(CleanupOldWemosDrivers).Assembly.GetTypes()
                .Where(T => typeof(Installer).IsAssignableFrom(T) && (T.GetCustomAttribute<RunInstallerAttribute>()?.RunInstaller ?? false)))
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                installer.Context.Parameters["path"] = path;
                Console.WriteLine($"{type.Name}: Install on {path}");
                installer.Install(new Hashtable());
            }
        }
    }
}
