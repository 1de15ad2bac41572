using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlvaVio;
using AlvaVio.Tools.CacabinetTinyTool;
using Xunit;

namespace Tests
{
    public class CabinetSetupHandlerTests : Ui
    {
        /// <summary>
        /// GetTempFileName creates each file empty; the tests overwrite it or delete it.
        /// </summary>
        private readonly string File1 = Path.GetTempFileName();
        private readonly string File2 = Path.GetTempFileName();

        internal static LedStripSetup Strip(string name, int width, int height, int split = 1, LedStripSetup.LedArrangementEnum arrangement = LedStripSetup.LedArrangementEnum.LeftRightTopDown)
        {
            return new LedStripSetup { Name = name, Width = width, Height = height, Split = split, LedArrangement = arrangement };
        }

        // A Teensy with "Bar" split over two outputs, and a Wemos with "Side" split over two.
        private static CabinetSetupHandler Cabinet()
        {
            CabinetSetupHandler handler = new CabinetSetupHandler();
            handler.NewSetup();
            handler.Setup.Name = "Pincab";
            ControllerSetup teensy = handler.Setup.ControllerSetups[0];
            teensy.Name = "T";
            teensy.ComPortName = "COM3";
            teensy.Outputs[0].Add(Strip("Bar", 10, 2));
            // Split 2 on the next output makes this the second piece of "Bar". Together the pieces
            // export as 10 x 5.
            teensy.Outputs[1].Add(Strip("Bar", 10, 3, 2));
            teensy.Outputs[1].Add(Strip("Spot", 4, 1));
            ControllerSetup wemos = new ControllerSetup { CardType = ControllerSetup.CardTypeEnum.Wemos, Name = "W", ComPortName = "COM4" };
            wemos.Outputs[0].Add(Strip("Side", 1, 20, 1, LedStripSetup.LedArrangementEnum.TopDownAlternateLeftRight));
            wemos.Outputs[1].Add(Strip("Side", 1, 20, 2, LedStripSetup.LedArrangementEnum.TopDownAlternateLeftRight));
            handler.Setup.ControllerSetups.Add(wemos);
            return handler;
        }

        [Fact]
        public void SaveWritesJsonAndRemembersTheFile()
        {
            Cabinet().SaveCacabinet(File1);

            string json = File.ReadAllText(File1);
            Assert.Contains("\"FileVersion\": 1", json);
            Assert.Contains("\"CardType\": \"wemos\"", json);
            // FileName is not stored in the file; loading takes it from the path.
            Assert.DoesNotContain("FileName", json);
            Assert.Equal(File1, CacabinetSettings.Default.LastSavedFile);
        }

        [Fact]
        public void LoadGivesBackTheSavedCabinet()
        {
            Cabinet().SaveCacabinet(File1);
            CabinetSetupHandler loaded = new CabinetSetupHandler();

            loaded.LoadCacabinet(File1);
            loaded.SaveCacabinet(File2);

            // Loading and saving again gives the same text, so the load dropped nothing that is
            // saved.
            Assert.Equal(File.ReadAllText(File1), File.ReadAllText(File2));
            // Bar, Bar and Spot: the loaded pieces stay separate.
            Assert.Equal(3, loaded.Setup.ControllerSetups[0].Outputs.Sum(O => O.Count));
            Assert.Same(loaded.Setup.ControllerSetups[0], loaded.SelectedController);
        }

        [Fact]
        public void BrokenFileShowsItsErrorAndGivesANewCabinet()
        {
            File.WriteAllText(File1, "{ \"Name\": ");
            CacabinetSettings.Default.LastSavedFile = File2;
            CabinetSetupHandler handler = Cabinet();

            // A broken file shows one error box and leaves a new default cabinet instead of the
            // old one.
            Assert.Equal(new[] { "Autoload Error" }, CloseModals(() => handler.LoadCacabinet(File1)));
            Assert.Equal(CacabinetResources.Cabinet_DefaultName, handler.Setup.Name);
            Assert.Single(handler.Setup.ControllerSetups);
            // A failed load does not change the last saved file.
            Assert.Equal(File2, CacabinetSettings.Default.LastSavedFile);
        }

        [Fact]
        public void ConverterAppliesCardTypeBeforeTheOtherValues()
        {
            // CardType comes after BaudRate and Outputs. Applied in file order, the Wemos card
            // would reset both.
            File.WriteAllText(File1, @"{ ""ControllerSetups"": [ { ""BaudRate"": 115200, ""Outputs"": [ [ { ""Name"": ""Bar"" } ], [], [], [], [], [], [], [] ],
                ""CardType"": ""Wemos"", ""Name"": ""W"" } ], ""Name"": ""Pincab"" }");
            CabinetSetupHandler handler = new CabinetSetupHandler();

            handler.LoadCacabinet(File1);

            ControllerSetup controller = Assert.Single(handler.Setup.ControllerSetups);
            Assert.Equal(ControllerSetup.CardTypeEnum.Wemos, controller.CardType);
            Assert.Equal(115200, controller.BaudRate);
            Assert.Equal("Bar", controller.Outputs[0].Single().Name);
            Assert.Equal(File1, handler.Setup.FileName);
        }

        [Fact]
        public void ExportWritesControllersMergedStripsAndLedWizEquivalents()
        {
            CabinetSetupHandler handler = Cabinet();
            handler.ExportToCabinet(File1);

            XElement cabinet = XDocument.Load(File1).Root;
            string Values(IEnumerable<XElement> elements, string name) => string.Join(",", elements.Select(E => E.Element(name).Value));
            XElement teensy = cabinet.Element("OutputControllers").Element("TeensyStripController");
            XElement wemos = cabinet.Element("OutputControllers").Element("WemosD1MPStripController");
            Assert.Equal("T,20,34,0,0,0,0,0,0,COM3,200", string.Join(",", teensy.Elements().Select(E => E.Value)));
            // Only the Wemos controller writes a baud rate.
            Assert.Null(teensy.Element("ComPortBaudRate"));
            Assert.Equal("2000000", wemos.Element("ComPortBaudRate").Value);
            IEnumerable<XElement> strips = cabinet.Element("Toys").Elements("LedStrip");
            Assert.Equal("Bar,Spot,Side", Values(strips, "Name"));
            Assert.Equal("10,4,2", Values(strips, "Width"));
            // Bar is 2 + 3 = 5 high. Side's two columns give 1 + 1 = 2 wide.
            Assert.Equal("5,1,20", Values(strips, "Height"));
            // Spot starts after Bar's 10 x 5 = 50 leds, at 51. Side starts again at 1 on its own
            // controller.
            Assert.Equal("1,51,1", Values(strips, "FirstLedNumber"));
            IEnumerable<XElement> ledWizs = cabinet.Element("Toys").Elements("LedWizEquivalent");
            // One LedWiz equivalent per controller, numbered one after another.
            Assert.Equal("30,31", Values(ledWizs, "LedWizNumber"));
            Assert.Equal("Bar,Spot", Values(ledWizs.First().Element("Outputs").Elements(), "OutputName"));
            // The saved pieces keep their own sizes.
            Assert.Equal(2, handler.Setup.ControllerSetups[0].Outputs[0][0].Height);
        }

        [Fact]
        public void InvalidCabinetIsNotExported()
        {
            CabinetSetupHandler handler = Cabinet();
            // This clashes with the Teensy's COM3, because port checks ignore case.
            handler.Setup.ControllerSetups[1].ComPortName = "com3";
            File.Delete(File1);

            Assert.Equal(new[] { CacabinetResources.Cabinet_ValidationError }, CloseModals(() => handler.ExportToCabinet(File1)));
            // No file is written when validation fails.
            Assert.False(File.Exists(File1));
        }
    }
}
