/*
 * Runs Program.Install on a fresh temporary folder through CloseModals, which closes any modal
 * window the install opens and returns their captions. The first test seeds a drivers folder and a
 * firmwares folder, then checks that drivers ends empty and that only four firmware files remain.
 * The second test gives the install no firmwares folder and expects an IOException.
 */
using System.IO;
using System.Linq;
using InstallerCustomActions.Example;
using Xunit;

namespace Tests
{
    public class InstallerTests : Ui
    {
        /// <summary>
        /// Set per test instance, so each test gets its own random folder under the temp path.
        /// </summary>
        private readonly string InstallFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private string Folder(string name)
        {
            // Creates the "wemos" parent as needed and returns the full path, even if the folder
            // already exists.
            return Directory.CreateDirectory(Path.Combine(InstallFolder, "wemos", name)).FullName;
        }

        [Fact]
        public void InstallEmptiesDriversAndKeepsOnlyTheFourFirmwares()
        {
            string drivers = Folder("drivers");
            File.WriteAllText(Path.Combine(drivers, "old.inf"), "");
            Directory.CreateDirectory(Path.Combine(drivers, "x64", "sub"));
            File.WriteAllText(Path.Combine(drivers, "x64", "sub", "old.sys"), "");
            string firmwares = Folder("firmwares");
            string[] kept = { "WemosD1MPLedstripController_ZALRARA_WS2811_RGB.bin", "wemosd1mpledstripcontroller_zalrara_ws2812_grb.BIN",
                "WemosD1MPLedstripController_ZALRARA_WS2812B_GRB.elf", "WemosD1MPLedstripController_ZALRARA_WS2813_GRB" };
            foreach (string name in kept.Concat(new[] { "WemosD1MPLedstripController_ZALRARA_WS2815_GRB.bin", "Old.bin" }))
                File.WriteAllText(Path.Combine(firmwares, name), "");

            var boxes = CloseModals(() => Program.Install(InstallFolder));

            Assert.Empty(Directory.EnumerateFileSystemEntries(drivers));
            // Both sides are sorted, so file enumeration order does not affect the comparison.
            Assert.Equal(kept.OrderBy(N => N), Directory.EnumerateFiles(firmwares).Select(Path.GetFileName).OrderBy(N => N));
            // An install must run unattended.
            Assert.Empty(boxes);
        }

        [Fact]
        public void FirmwaresCleanupFailsWithoutItsFolder()
        {
            // Only drivers exists here, so the install finds no firmwares folder.
            Folder("drivers");
            Assert.ThrowsAny<IOException>(() => CloseModals(() => Program.Install(InstallFolder)));
        }
    }
}
