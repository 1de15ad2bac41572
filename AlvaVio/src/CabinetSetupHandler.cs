/*
 * Holds a LED cabinet layout of serial controllers and moves it between a JSON file, a WinForms
 * tree view and an exported XML cabinet file. Each controller has an array of outputs, and each
 * output holds a list of LED strip pieces. CabinetSetupHandler owns the current CabinetSetup:
 * NewSetup or LoadCacabinet replaces it, SaveCacabinet writes it back as JSON, and ExportToCabinet
 * validates it before writing XML. Validation runs at cabinet level (unique controller names,
 * ports and strip names) and per controller (split pieces must follow each other). Before export,
 * pieces that share a name and have rising Split numbers are merged on copies into one larger
 * strip, and LED numbers and LedWiz-equivalent numbers are derived from list order.
 */
using AlvaVio.Tools.CacabinetTinyTool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;
using System.Xml;

namespace AlvaVio
{
    //! Json serialization class
    //! Contains information about a Cabinet Setup
    //! Contains Ledstrips definition and Controllers
    public class CabinetSetup
    {
        // ! Serialization File Version
        [Browsable(false)]
        public int FileVersion => 1;

        // ! Cabinet Setup name
        public string Name { get; set; } = string.Empty;

        // ! File Name
        [Browsable(false)]
        public string FileName = string.Empty;

        // ! List of Controllers attached to the cabinet
        [Browsable(false)]
        public List<ControllerSetup> ControllerSetups { get; set; } = new List<ControllerSetup>();

        // ! Validate the current setup
        internal bool Validate(bool silent = false)
        {
            // The checks are combined with &= rather than &&, so every check runs even after one
            // fails. Each failing check shows its own message box unless silent, so the user may
            // see several errors from one call.
            bool success = ValidateControllerNames(silent);
            success &= ValidateControllerPorts(silent);
            success &= ValidateLedstripNames(silent);
            // Each controller then checks the split continuity of its own strips.
            foreach (ControllerSetup S in ControllerSetups)
                success &= S.Validate(silent);
            return success;
        }

        // ! Validate led strip naming
        internal bool ValidateLedstripNames(bool silent = false, LedStripSetup compareSetup = null)
        {
            // ** Gather all ledstrip sorted by names
            List<LedStripSetup> namesList = new();
            // Only pieces with Split 1 are gathered. Later pieces of a split strip carry the first
            // piece's name, since CanMerge requires equal names, so counting them would report
            // every split strip as a duplicate.
            foreach (ControllerSetup cSetup in ControllerSetups)
                foreach (List<LedStripSetup> lsetup in cSetup.Outputs)
                    namesList.AddRange(lsetup.FindAll(L => L.Split == 1));

            // ** Check the name uniqueness
            if ((compareSetup != null) && (!namesList.Contains(compareSetup)))
                return true;
            // With compareSetup given, only that one strip is compared. A piece with Split above
            // 1, or one not in this setup, already returned true above.
            if (compareSetup != null)
            {
                // LedStripSetup does not override Equals, so this is reference identity: the strip
                // itself is skipped and any other head piece with the same name fails.
                // string.Compare here is case-sensitive while FindLedstrip ignores case, so
                // "Panel" and "panel" pass this check.
                if (namesList.Any(L => (!L.Equals(compareSetup)) && (string.Compare(compareSetup.Name, L.Name) == 0)))
                {
                    if (!silent)
                        MessageBox.Show(string.Format(CacabinetResources.Cabinet_LedstripNamesErrorMessage, compareSetup.ToString()), CacabinetResources.Cabinet_ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                // Without compareSetup, every head piece is compared with all the others. The
                // first duplicate found ends the method, so at most one message is shown.
                foreach (LedStripSetup compareSetupLocal in namesList)
                {
                    if (namesList.Any(L => (!L.Equals(compareSetupLocal)) && (string.Compare(compareSetupLocal.Name, L.Name) == 0)))
                    {
                        // ** Same name found
                        if (!silent)
                            MessageBox.Show(string.Format(CacabinetResources.Cabinet_LedstripNamesErrorMessage, compareSetupLocal.ToString()), CacabinetResources.Cabinet_ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false at the first controller whose name exactly equals another controller's
        /// name (case-sensitive, invariant culture). An empty or one-controller list passes.
        /// </summary>
        internal bool ValidateControllerNames(bool silent = false)
        {
            // ** Gather all controller names
            foreach (ControllerSetup controllerSetup in ControllerSetups)
                if (ControllerSetups.Any(C => (C != controllerSetup) && (string.Compare(C.Name, controllerSetup.Name, StringComparison.InvariantCulture) == 0)))
                {
                    // ** Same name found
                    if (!silent)
                        MessageBox.Show(string.Format(CacabinetResources.Cabinet_ControllerNames, controllerSetup.Name), CacabinetResources.Cabinet_ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            return true;
        }

        /// <summary>
        /// Same pattern as ValidateControllerNames, but port names are compared ignoring case, so
        /// "com3" and "COM3" count as the same port.
        /// </summary>
        internal bool ValidateControllerPorts(bool silent = false)
        {
            // ** Gather all controller ports
            foreach (ControllerSetup controllerSetup in ControllerSetups)
                if (ControllerSetups.Any(C => (C != controllerSetup) && (string.Compare(C.ComPortName, controllerSetup.ComPortName, StringComparison.InvariantCultureIgnoreCase) == 0)))
                {
                    // ** Same port found
                    if (!silent)
                        MessageBox.Show(string.Format(CacabinetResources.Cabinet_ControllerPorts, controllerSetup.ComPortName), CacabinetResources.Cabinet_ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            return true;
        }
    }

    //! Cabinet setup handling
    //! Non serialzable shareable data
    public class CabinetSetupHandler
    {
        // ! Current Setup
        public CabinetSetup Setup { get; private set; }

        // ! Selected Controller
        public ControllerSetup SelectedController;

        // ! Return a unique Ledstrip name
        public string GetUniqueLedStripName()
        {
            // Tries the resource text followed by " 0", " 1", " 2" and so on, and returns the
            // first name that no piece in any controller uses. For example, with names ending in 0
            // and 1 already taken, it returns the one ending in 2. FindLedstrip ignores case, so a
            // taken name in other casing also blocks an index. Setup must not be null.
            for (int index = 0; index < int.MaxValue; index++)
            {
                string nextLedName = $"{CacabinetResources.LedstripSetup_NewLedstrip} {index}";
                bool found = false;

                foreach (ControllerSetup ctrlSetup in Setup.ControllerSetups)
                    if (ctrlSetup.FindLedstrip(nextLedName))
                    {
                        found = true;
                        break;
                    }

                if (!found)
                    return nextLedName;
            }

            // Reached only if every index below int.MaxValue is taken.
            return string.Empty;
        }

        /// <summary>
        /// Replaces the whole setup with one default-named controller, which gets Teensy defaults
        /// from the ControllerSetup constructor. SelectedController is left as it was.
        /// </summary>
        public void NewSetup()
        {
            Setup = new CabinetSetup
            {
                Name = CacabinetResources.Cabinet_DefaultName,
            };

            Setup.ControllerSetups.Add(new ControllerSetup { Name = CacabinetResources.Controller_DefaultName });
        }

        public void PopulateTreeView(TreeView treeView, bool expand)
        {
            // BeginUpdate and EndUpdate suspend redrawing while all nodes are cleared and rebuilt.
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            CabinetTreeNode root = new(Setup);
            treeView.Nodes.Add(root);

            // The controller at index i is labelled LedwizEquivalentBase + i, the number the
            // export gives its LedWizEquivalent.
            for (int index = 0; index < Setup.ControllerSetups.Count; index++)
                root.Nodes.Add(new ControllerTreeNode(Setup.ControllerSetups[index], ControllerSetup.LedwizEquivalentBase + index));

            root.Refresh(true);
            treeView.EndUpdate();
            if (expand)
                treeView.ExpandAll();
            treeView.Refresh();
        }

        /// <summary>
        /// Writes an element named name with one value. Strings go through WriteString so markup
        /// characters are escaped; other values go through WriteValue, which writes them in XML
        /// schema form, e.g. a bool as true or false and an int without culture separators.
        /// </summary>
        private void WriteElement<T>(XmlWriter writer, string name, T elt)
        {
            writer.WriteStartElement(name);
            if (elt is string)
                writer.WriteString(elt as string);
            else
                writer.WriteValue(elt);
            writer.WriteEndElement();
        }

        internal void SaveCacabinet(string fileName)
        {
            // Nothing is written without a setup or with an empty file name.
            if (Setup == null) return;
            if (fileName != string.Empty)
            {
                // Enums are written as camelCase names; the true argument lets the reader also
                // accept numeric enum values.
                JsonSerializerOptions options = new()
                {
                    WriteIndented = true,
                    Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true) },
                };
                // FileName is a field, and System.Text.Json skips fields by default, so the path
                // is not stored in the file. NbOutputs is excluded by JsonIgnore, while the
                // read-only FileVersion is written.
                string jsonString = JsonSerializer.Serialize(Setup, typeof(CabinetSetup), options);
                File.WriteAllText(fileName, jsonString);
                // FileName and the last-saved-file setting change only after the write succeeded;
                // a failing WriteAllText throws out of this method before reaching them.
                Setup.FileName = fileName;
                CacabinetSettings.Default.LastSavedFile = fileName;
                CacabinetSettings.Default.Save();
            }
        }

        internal void LoadCacabinet(string fileName)
        {
            // An empty file name leaves the current setup untouched.
            if (fileName == string.Empty) return;
            string jsonString = string.Empty;
            try
            {
                // The whole file is read into a string first, so a read failure is reported
                // separately from a parse failure below.
                StreamReader JsonFile = new(fileName);
                jsonString = JsonFile.ReadToEnd();
                JsonFile.Close();
                JsonFile.Dispose();
            }
            catch (Exception E)
            {
                // A file that cannot be read keeps the current setup; a new one is made only when
                // there is none yet.
                MessageBox.Show($"Could not read Cacabinet Setup file.\nFile : {fileName}\n\n{E.Message}", "Autoload Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (Setup == null) NewSetup();
                return;
            }
            try
            {
                // Loading adds CabinetSetupJsonConverter to the same enum converter used when
                // saving.
                JsonSerializerOptions options = new()
                {
                    Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true), new CabinetSetupJsonConverter() },
                };
                // The ControllerSetup.CardType setter reinitialises Outputs and the communication
                // values. Within each controller, any of those values read before CardType are
                // overwritten. CardType is the first property declared in ControllerSetup.
                Setup = JsonSerializer.Deserialize<CabinetSetup>(jsonString, options);
                // The path is set here because it is not part of the JSON. The first controller
                // becomes the selected one; with no controllers, SelectedController keeps its
                // previous value.
                Setup.FileName = fileName;
                if (Setup.ControllerSetups.Count > 0)
                    SelectedController = Setup.ControllerSetups[0];
                CacabinetSettings.Default.LastSavedFile = fileName;
                CacabinetSettings.Default.Save();
            }
            catch (Exception E)
            {
                MessageBox.Show($"Could not deserialize Cacabinet Setup from JSon data.\nFile : {fileName}\n\n{jsonString}\n\n{E.Message}", "Autoload Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Unlike a read failure, a parse failure discards the current setup and replaces
                // it with a fresh default one.
                NewSetup();
            }
        }

        internal void ExportToCabinet(string fileName)
        {
            // Returns without a setup. An invalid setup also returns, after Validate has shown its
            // message boxes, and no file is written.
            if (Setup == null) return;

            // ** Validate cabinet setup before export
            if (!Setup.Validate())
                return;

            // The document is built in a MemoryStream and written to disk only at the end, so an
            // exception while building leaves any existing file unchanged.
            using (MemoryStream ms = new())
            {
                XmlTextWriter writer = new(ms, null)
                {
                    Formatting = Formatting.Indented,
                };

                writer.WriteStartDocument();
                writer.WriteStartElement("Cabinet");
                // Declares the xsi and xsd namespace prefixes on the root element.
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");

                WriteElement(writer, "Name", Setup.Name);

                // ** Controllers
                writer.WriteStartElement("OutputControllers");
                foreach (ControllerSetup controllerSetup in Setup.ControllerSetups)
                {
                    // Only two card types exist, so any controller that is not Teensy is written
                    // as the Wemos element.
                    writer.WriteStartElement((controllerSetup.CardType == ControllerSetup.CardTypeEnum.Teensy) ? "TeensyStripController" : "WemosD1MPStripController");
                    WriteElement(writer, "Name", controllerSetup.Name);
                    for (int index = 0; index < controllerSetup.NbOutputs; index++)
                    {
                        // Counts raw pieces before merging: each output's LED count is the sum of
                        // Width*Height over its pieces, e.g. a 10x1 piece and a 5x2 piece give 20.
                        // Element names count from 1, so output index 0 becomes
                        // NumberOfLedsStrip1.
                        int nbLeds = controllerSetup.Outputs[index].Sum(L => L.Width * L.Height);
                        WriteElement(writer, $"NumberOfLedsStrip{index + 1}", nbLeds);
                    }

                    // ** Communication
                    WriteElement(writer, "ComPortName", controllerSetup.ComPortName);
                    WriteElement(writer, "ComPortTimeOutMs", controllerSetup.TimeOutMs);
                    // Baud rate, the wait times and the three Wemos flags are exported only for
                    // Wemos controllers; a Teensy gets just the port and timeout.
                    if (controllerSetup.CardType == ControllerSetup.CardTypeEnum.Wemos)
                    {
                        WriteElement(writer, "ComPortBaudRate", controllerSetup.BaudRate);
                        WriteElement(writer, "ComPortOpenWaitMs", controllerSetup.OpenWaitMs);
                        WriteElement(writer, "ComPortHandshakeStartWaitMs", controllerSetup.HandShakeStartMs);
                        WriteElement(writer, "ComPortHandshakeEndWaitMs", controllerSetup.HandShakeEndMs);

                        // ** Wemos specific
                        WriteElement(writer, "SendPerLedstripLength", controllerSetup.SendPerLedStripLength);
                        WriteElement(writer, "UseCompression", controllerSetup.UseCompression);
                        WriteElement(writer, "TestOnConnect", controllerSetup.TestOnConnect);
                    }

                    writer.WriteEndElement(); // ** Controller
                }

                writer.WriteEndElement(); // ** OutputControllers

                // ** Ledstrips
                writer.WriteStartElement("Toys");

                // The merged lists are computed once per controller and reused in both the
                // LedStrip and the LedWizEquivalent sections, so both list the same strips in the
                // same order. GetMergedLedStrips validates again, but that shows nothing here
                // because Setup.Validate already succeeded.
                Dictionary<ControllerSetup, List<LedStripSetup>> mergedLedStripPerController = new();
                foreach (ControllerSetup controllerSetup in Setup.ControllerSetups)
                    mergedLedStripPerController[controllerSetup] = controllerSetup.GetMergedLedStrips();

                foreach (ControllerSetup controllerSetup in Setup.ControllerSetups)
                {
                    List<LedStripSetup> mergedLedstrips = mergedLedStripPerController[controllerSetup];
                    // FirstLedNumber is 1-based and keeps counting across all outputs of one
                    // controller, restarting at 1 for the next controller.
                    int stripNumber = 1;
                    foreach (LedStripSetup lsSetup in mergedLedstrips)
                    {
                        writer.WriteStartElement("LedStrip");
                        WriteElement(writer, "Name", lsSetup.Name);
                        WriteElement(writer, "Width", lsSetup.Width);
                        WriteElement(writer, "Height", lsSetup.Height);
                        // Enum values are written by member name, e.g. LeftRightTopDown, unlike
                        // the camelCase names in the JSON file.
                        WriteElement(writer, "LedStripArrangement", lsSetup.LedArrangement.ToString());
                        WriteElement(writer, "ColorOrder", lsSetup.ColorOrder.ToString());
                        WriteElement(writer, "FirstLedNumber", stripNumber);
                        WriteElement(writer, "FadingCurveName", lsSetup.FadingCurve.ToString());
                        WriteElement(writer, "Brightness", lsSetup.Brightness);
                        WriteElement(writer, "OutputControllerName", controllerSetup.Name);

                        // Advances by the merged strip's LED count, e.g. an 8x8 strip starting at
                        // 1 is followed by one starting at 65.
                        stripNumber += lsSetup.Width * lsSetup.Height;
                        writer.WriteEndElement(); // ** Ledstrip
                    }
                }

                // ** LedWizEquivalents
                int ledWizEquivalentNb = ControllerSetup.LedwizEquivalentBase;
                // One LedWizEquivalent per controller, numbered from the base in list order.
                foreach (ControllerSetup controllerSetup in Setup.ControllerSetups)
                {
                    writer.WriteStartElement("LedWizEquivalent");
                    WriteElement(writer, "Name", $"LedWizEquivalent {ledWizEquivalentNb}");
                    writer.WriteStartElement("Outputs");

                    foreach (LedStripSetup lsSetup in mergedLedStripPerController[controllerSetup])
                    {
                        writer.WriteStartElement("LedWizEquivalentOutput");
                        WriteElement(writer, "OutputName", lsSetup.Name);
                        // This is the merged strip's DOF port, taken from its first piece;
                        // CanMerge requires every piece to share it.
                        WriteElement(writer, "LedWizEquivalentOutputNumber", lsSetup.DofOutputPort);
                        writer.WriteEndElement(); // ** LedWizEquivalentOutput
                    }

                    writer.WriteEndElement(); // ** Outputs
                    // Matches the tree label set in PopulateTreeView, e.g. the second controller
                    // gets 31.
                    WriteElement(writer, "LedWizNumber", ledWizEquivalentNb);
                    writer.WriteEndElement(); // ** LedWizEquivalent
                    ledWizEquivalentNb++;
                }
                writer.WriteEndElement(); // ** Toys

                writer.WriteEndElement(); // ** Cabinet
                writer.WriteEndDocument();
                // Flush pushes the writer's buffered output into the stream before the stream is
                // rewound and read.
                writer.Flush();

                // ** Write into file
                ms.Position = 0;
                string xmlString = string.Empty;
                // The bytes are decoded with Encoding.Default and the string is written out by
                // File.WriteAllText, which encodes it as UTF-8.
                using (StreamReader reader = new(ms, Encoding.Default))
                {
                    xmlString = reader.ReadToEnd();
                }
                File.WriteAllText(fileName, xmlString);
            }
        }
    }

    //! Controller setup for Cabinet
    [XmlSerializable]
    public class ControllerSetup
    {
        // ! Supported controller types
        public enum CardTypeEnum
        {
            Wemos = 0,
            Teensy,
        }

        // ! Static base LedWiz  equivalent value
        public static readonly int LedwizEquivalentBase = 30;

        // ! Real output names on Wemos D1 Mini Pro
        public static readonly string[] WemosRealOutputNames = { "D5", "D6", "D7", "D8", "D1", "D4", "D2", "D3", };

        // ! Card type
        public CardTypeEnum CardType { get => _CardType; set { _CardType = value; SetInitialValues(); } }
        /// <summary>
        /// Defaults to Teensy. Any assignment to CardType, even of its current value, calls
        /// SetInitialValues. That replaces every output with an empty list and resets the
        /// communication values, so all strips on the controller are discarded.
        /// </summary>
        private CardTypeEnum _CardType = CardTypeEnum.Teensy;

        // ! Number of outputs
        [JsonIgnore]
        [Browsable(false)]
        public int NbOutputs
        {
            // Zero when Outputs is null; otherwise the array length, which SetInitialValues sets
            // to 8.
            get => Outputs == null ? 0 : Outputs.Length;
        }

        // ! Controller name
        public string Name { get; set; } = string.Empty;

        // ! Ledstrip count per output
        [Browsable(false)]
        public List<LedStripSetup>[] Outputs { get; set; }

        // ! Com port used for communication with controller
        [Category("Communication")]
        public string ComPortName { get; set; } = "COM1";

        /// <summary>
        /// These initial values equal the Teensy branch of SetInitialValues, which the constructor
        /// runs after them anyway.
        /// </summary>
        [Category("Communication")]
        public int BaudRate { get; set; } = 9600;
        [Category("Communication")]
        public int TimeOutMs { get; set; } = 200;
        [Category("Communication")]
        public int OpenWaitMs { get; set; } = 50;
        [Category("Communication")]
        public int HandShakeStartMs { get; set; } = 20;
        [Category("Communication")]
        public int HandShakeEndMs { get; set; } = 50;

        // ! If true, the Strip Per Controller Count (NbFrameBytesPerOutputStrip256Group)
        //! is sent along with the command 'Send Output'
        [Category("Wemos")]
        public bool SendPerLedStripLength { get; set; } = true;

        // ! Use compression before sendinf light frame
        [Category("Wemos")]
        public bool UseCompression { get; set; } = true;

        // ! Test server connectivity on device connect
        [Category("Wemos")]
        public bool TestOnConnect { get; set; } = true;

        // ! Constructor
        public ControllerSetup()
        {
            // Runs with the default Teensy card type, so a new controller starts with eight empty
            // outputs and Teensy timing.
            SetInitialValues();
        }

        // ! Set initial values for board type
        public void SetInitialValues()
        {
            if (CardType == CardTypeEnum.Wemos)
            {
                // Both card types get eight outputs; only the serial values differ, e.g. Wemos
                // uses 2000000 baud against 9600 for Teensy.
                Outputs = new List<LedStripSetup>[8];
                BaudRate = 2000000;
                TimeOutMs = 300;
                OpenWaitMs = 300;
                HandShakeStartMs = 100;
                HandShakeEndMs = 100;
            }
            else
            {
                Outputs = new List<LedStripSetup>[8];
                BaudRate = 9600;
                TimeOutMs = 200;
                OpenWaitMs = 50;
                HandShakeStartMs = 20;
                HandShakeEndMs = 50;
            }

            // Every output gets a new empty list, so the previous lists and their strips are
            // dropped.
            for (int index = 0; index < Outputs.Length; index++)
                Outputs[index] = new List<LedStripSetup>();
        }

        /// <summary>
        /// Case-insensitive ordinal search over every piece of every output, split pieces included.
        /// </summary>
        internal bool FindLedstrip(string name)
        {
            foreach (List<LedStripSetup> lsList in Outputs)
                foreach (LedStripSetup lsSetup in lsList)
                    if (string.Compare(lsSetup.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
            return false;
        }

        /// <summary>
        /// Returns an empty list when split continuity fails (after a message box), so the export
        /// would then list no strips for this controller.
        /// </summary>
        internal List<LedStripSetup> GetMergedLedStrips()
        {
            List<LedStripSetup> setups = new();
            if (Validate())
            {
                // previous is carried across output boundaries, so a strip's pieces may continue
                // from one output into the next.
                LedStripSetup previous = null;
                foreach (List<LedStripSetup> lsList in Outputs)
                    foreach (LedStripSetup lsSetup in lsList)
                    {
                        // Merge grows only the accumulator copy, never the setup's own pieces. The
                        // copy keeps the first piece's Split, which is why Merge uses non-exact
                        // mode: a piece with Split 3 is compared against Split 1. Example: "Panel"
                        // 8x4 Split 1 followed by "Panel" 8x4 Split 2, both LeftRightTopDown, give
                        // one 8x8 entry.
                        if (!lsSetup.Merge(previous))
                        {
                            // A piece that does not merge starts a new accumulator, copied so that
                            // later merges cannot change the original piece.
                            previous = new LedStripSetup(lsSetup);
                            setups.Add(previous);
                        }
                    }
            }
            return setups;
        }

        // ! Validate current controller
        internal bool Validate(bool silent = false)
        {
            // Only split continuity is checked per controller; name and port uniqueness are
            // checked across controllers by CabinetSetup.
            return ValidateLedstripSplitContinuity(silent);
        }

        // ! Validate ledstrip continuity
        internal bool ValidateLedstripSplitContinuity(bool silent = false, LedStripSetup checkSetup = null)
        {
            LedStripSetup previous = null;
            foreach (List<LedStripSetup> lsList in Outputs)
                foreach (LedStripSetup lsSetup in lsList)
                {
                    // Without checkSetup every piece is checked. With it, only two pairs are
                    // checked: checkSetup against the piece before it, and the piece after it
                    // against checkSetup.
                    if ((checkSetup == null) || (checkSetup == lsSetup) || (checkSetup == previous))
                    {
                        // ** Ledstrip valid to merge ?
                        if (lsSetup.Split > 1 && !lsSetup.CanMerge(previous, true))
                        {
                            if (!silent)
                            {
                                // ** Not valid
                                List<string> messageList = new();
                                // previous?.ToString() is null for the first piece, which
                                // string.Format renders as empty text.
                                messageList.Add(string.Format(CacabinetResources.Controller_ContinuityErrorMessage, lsSetup.ToString(), previous?.ToString()));
                                messageList.Add(CacabinetResources.Ledstrip_DiscontinuityTips);
                                MessageBox.Show(string.Join("\n", messageList), CacabinetResources.Controller_ContinuityError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return false;
                        }
                    }
                    previous = lsSetup;
                }
            return true;
        }
    }

    // ! Cabinet Strip XML Setup
    [XmlSerializable]
    public class LedStripSetup
    {
        // ! Ledtype platform choice combo values
        public enum ColorOrderEnum
        {
            /// <summary>
            /// ColorOrder is exported by member name, so these names become the XML values.
            /// </summary>
            RGB = 0,
            RBG,
            GRB,
            GBR,
            BRG,
            BGR,
        }

        // ! Arrangment Combo values
        public enum LedArrangementEnum
        {
            /// <summary>
            /// LeftRight and RightLeft members merge pieces by Height; TopDown and BottomUp members
            /// merge by Width (see GetLedArrangementExtension).
            /// </summary>
            LeftRightTopDown = 0,
            LeftRightBottomUp,
            RightLeftTopDown,
            RightLeftBottomUp,
            TopDownLeftRight,
            TopDownRightLeft,
            BottomUpLeftRight,
            BottomUpRightLeft,
            LeftRightAlternateTopDown,
            LeftRightAlternateBottomUp,
            RightLeftAlternateTopDown,
            RightLeftAlternateBottomUp,
            TopDownAlternateLeftRight,
            TopDownAlternateRightLeft,
            BottomUpAlternateLeftRight,
            BottomUpAlternateRightLeft,
        }

        // ! Brightness Curve combo
        public enum CurveTypeEnum
        {
            /// <summary>
            /// Exported by member name as FadingCurveName.
            /// </summary>
            Linear = 0,
            Linear0To224,
            Linear0To192,
            Linear0To160,
            Linear0To128,
            Linear0To96,
            Linear0To64,
            Linear0To32,
            Linear0To16,
            InvertedLinear,
            SwissLizardsLedCurve,
        }

        // ! Ledstrip Name
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Width and Height are LED counts; the export multiplies them to get LED totals and
        /// numbering.
        /// </summary>
        [Category("Dimensions")]
        public int Width { get; set; } = 1;
        [Category("Dimensions")]
        public int Height { get; set; } = 1;

        // ! Split position in strip, 1 based
        [Category("Dimensions")]
        public int Split { get; set; } = 1;

        // ! Ledstrip Dof Config
        private int _DofOutputPort = 1;

        [Category("Leds")]
        public CurveTypeEnum FadingCurve { get; set; } = CurveTypeEnum.SwissLizardsLedCurve;
        [Category("Leds")]
        public int Brightness { get; set; } = 100;

        // ! Default constructor
        public LedStripSetup()
        {
        }

        // ! Copy constructor
        public LedStripSetup(LedStripSetup src)
        {
            // Copies every setting, so a merged accumulator keeps this piece's colour order, curve
            // and brightness. CanMerge does not compare those values for later pieces, so theirs
            // are not used in the merged strip.
            Name = src.Name;
            DofOutputPort = src.DofOutputPort;
            Width = src.Width;
            Height = src.Height;
            Split = src.Split;
            LedArrangement = src.LedArrangement;
            ColorOrder = src.ColorOrder;
            FadingCurve = src.FadingCurve;
            Brightness = src.Brightness;
        }

        /// <summary>
        /// Values below 1 are stored as 1, e.g. 0 or -5 become 1.
        /// </summary>
        [Category("Dof Config")]
        public int DofOutputPort { get => _DofOutputPort; set => _DofOutputPort = Math.Max(value, 1); }

        // ! Ledstrip Graphical Settings
        [Category("Leds")]
        public LedArrangementEnum LedArrangement { get; set; }
        [Category("Leds")]
        public ColorOrderEnum ColorOrder { get; set; }

        // ! String to display
        public override string ToString()
        {
            // Multi-line text used in the validation message boxes.
            return $"Name {Name}, Dof {DofOutputPort}, Split {Split}\n[{Width} * {Height}], {LedArrangement}\n{ColorOrder}, {FadingCurve}, Brightness {Brightness}";
        }

        // ! Ledstrip merging possibility
        enum MergeExtension
        {
            /// <summary>
            /// Width and Height say which dimension grows when pieces are joined; Invalid blocks
            /// merging.
            /// </summary>
            Width = 0,
            Height,
            Invalid,
        }

        // ! Extension from arrangement
        MergeExtension GetLedArrangementExtension(LedArrangementEnum ledArrangement)
        {
            // Arrangements starting LeftRight or RightLeft map to Height, so pieces stack and need
            // equal Width. Those starting TopDown or BottomUp map to Width, so pieces sit side by
            // side and need equal Height.
            switch (ledArrangement)
            {
                case LedArrangementEnum.LeftRightTopDown:
                case LedArrangementEnum.LeftRightBottomUp:
                case LedArrangementEnum.RightLeftTopDown:
                case LedArrangementEnum.RightLeftBottomUp:
                case LedArrangementEnum.LeftRightAlternateTopDown:
                case LedArrangementEnum.LeftRightAlternateBottomUp:
                case LedArrangementEnum.RightLeftAlternateTopDown:
                case LedArrangementEnum.RightLeftAlternateBottomUp:
                    return MergeExtension.Height;
                case LedArrangementEnum.TopDownLeftRight:
                case LedArrangementEnum.TopDownRightLeft:
                case LedArrangementEnum.BottomUpLeftRight:
                case LedArrangementEnum.BottomUpRightLeft:
                case LedArrangementEnum.TopDownAlternateLeftRight:
                case LedArrangementEnum.TopDownAlternateRightLeft:
                case LedArrangementEnum.BottomUpAlternateLeftRight:
                case LedArrangementEnum.BottomUpAlternateRightLeft:
                    return MergeExtension.Width;
            }

            // Any value outside the listed members, such as an integer cast to the enum, makes
            // merging impossible.
            return MergeExtension.Invalid;
        }

        // ! Next setup is merble with this
        public bool CanMerge(LedStripSetup previous, bool exactMerge)
        {
            // Nothing can merge with a missing previous piece, so a piece with Split above 1 at
            // the start of a controller fails continuity.
            if (previous == null) return false;

            // Names are compared case-sensitively. exactMerge, used by validation, demands a Split
            // exactly one above. Otherwise any higher Split is enough, because the merge
            // accumulator keeps the Split of its first piece.
            bool merge = ((string.Compare(Name, previous.Name) == 0) &&
                (exactMerge ? (Split == previous.Split + 1) : (Split > previous.Split)) &&
                (LedArrangement == previous.LedArrangement) &&
                (DofOutputPort == previous.DofOutputPort));

            if (merge)
            {
                // The cross dimension must match: pieces stacked by Height need equal Width, e.g.
                // 8x4 and 8x2 can merge but 8x4 and 6x2 cannot.
                switch (GetLedArrangementExtension(previous.LedArrangement))
                {
                    case MergeExtension.Height:
                        merge &= previous.Width == Width;
                        break;
                    case MergeExtension.Width:
                        merge &= (previous.Height == Height);
                        break;
                    default:
                        return false;
                }

            }
            return merge;
        }

        // ! Merge with previous setup
        public bool Merge(LedStripSetup previous)
        {
            // On success the accumulator previous is grown in place, e.g. 8x4 plus 8x2 under a
            // LeftRight arrangement becomes 8x6; this piece itself stays unchanged. When CanMerge
            // refuses, nothing changes and false is returned.
            if (CanMerge(previous, false))
            {
                switch (GetLedArrangementExtension(previous.LedArrangement))
                {
                    case MergeExtension.Height:
                        previous.Height += Height;
                        break;
                    case MergeExtension.Width:
                        previous.Width += Width;
                        break;
                    default:
                        return false;

                }
                return true;

            }
            return false;
        }
    }
}
