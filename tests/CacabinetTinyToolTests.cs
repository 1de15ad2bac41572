using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvaVio;
using AlvaVio.Tools.CacabinetTinyTool;
using Xunit;

namespace Tests
{
    public class CacabinetTinyToolTests : Ui
    {
        /// <summary>
        /// The tool autosaves to this fixed file under the common application data folder.
        /// </summary>
        private static readonly string AutoSaveFile = Path.Combine(Application.CommonAppDataPath, "autosave.cacab");

        // A new cabinet, from the New button.
        private static CacabinetTinyTool NewCabinet()
        {
            CacabinetTinyTool tool = ShowTool();
            Get<Button>(tool, "buttonNewCabinet").PerformClick();
            return tool;
        }

        [Fact]
        public void NewCabinetShowsOneControllerAndIsAutosaved()
        {
            // Deleting it first proves that the new cabinet itself wrote the file.
            File.Delete(AutoSaveFile);
            CacabinetTinyTool tool = NewCabinet();

            Assert.Single(Nodes<ControllerTreeNode>(tool));
            // Each controller has 8 outputs.
            Assert.Equal(8, Nodes<ControllerOutputTreeNode>(tool).Count);
            Assert.Contains(CacabinetResources.Cabinet_DefaultName, File.ReadAllText(AutoSaveFile));
            Assert.Equal(AutoSaveFile, CacabinetSettings.Default.LastSavedFile);
        }

        [Fact]
        public void SelectingANodeShowsItsObjectAndCard()
        {
            CacabinetTinyTool tool = NewCabinet();
            PropertyGrid grid = Get<PropertyGrid>(tool, "propertyGridMain");
            PictureBox card = Get<PictureBox>(tool, "pictureBoxCard");
            ControllerTreeNode controller = Nodes<ControllerTreeNode>(tool)[0];

            Click(tool, controller);
            // A Teensy controller through its descriptor: the Wemos-only values are hidden.
            Assert.Contains("ComPortName", GridItems(grid).Select(I => I.Label));
            Assert.DoesNotContain("BaudRate", GridItems(grid).Select(I => I.Label));
            // The card is told apart by its image size.
            Assert.Equal(CacabinetResources.Teensy40.Size, card.Image.Size);

            Click(tool, Tree(tool).Nodes[0]);
            // The cabinet root shows the CabinetSetup itself and no card.
            Assert.Same(Get<CabinetSetupHandler>(tool, "Handler").Setup, grid.SelectedObject);
            Assert.Null(card.Image);
        }

        [Fact]
        public void GridEditIsAutosavedAndFollowedByTheCard()
        {
            CacabinetTinyTool tool = NewCabinet();
            PropertyGrid grid = Get<PropertyGrid>(tool, "propertyGridMain");
            Click(tool, Nodes<ControllerTreeNode>(tool)[0]);

            EditInGrid(grid, "CardType", ControllerSetup.CardTypeEnum.Wemos);

            Assert.Equal(CacabinetResources.Wemos.Size, Get<PictureBox>(tool, "pictureBoxCard").Image.Size);
            Assert.Contains("\"CardType\": \"wemos\"", File.ReadAllText(AutoSaveFile));
            // Selected again, the controller shows its Wemos values; the output names follow the card.
            Click(tool, Nodes<ControllerTreeNode>(tool)[0]);
            Assert.Contains("BaudRate", GridItems(grid).Select(I => I.Label));
            // Output names carry the pin label of the selected card.
            Assert.Equal("Output 1 [D5]", Nodes<ControllerOutputTreeNode>(tool)[0].Text);
        }

        [Fact]
        public void ControllersAreAddedAndRemovedFromTheirMenus()
        {
            CacabinetTinyTool tool = NewCabinet();
            MenuItem(tool, Tree(tool).Nodes[0], "OnAddController");
            Assert.Equal(2, Nodes<ControllerTreeNode>(tool).Count);

            ControllerTreeNode first = Nodes<ControllerTreeNode>(tool)[0];
            MenuItem(tool, first, "OnRemoveController");
            ControllerTreeNode left = Assert.Single(Nodes<ControllerTreeNode>(tool));
            // The first controller is gone, so the one left is the one added later.
            Assert.NotSame(first.Setup, left.Setup);
            // The remaining controller is renumbered to the base LedWiz number.
            Assert.Equal(ControllerSetup.LedwizEquivalentBase, left.LedwizNum);
        }

        [Fact]
        public void LedstripsAreAddedWithUniqueNamesAndDeleted()
        {
            CacabinetTinyTool tool = NewCabinet();
            MenuItem(tool, Nodes<ControllerOutputTreeNode>(tool)[2], "OnAddLedstrip");
            MenuItem(tool, Nodes<ControllerOutputTreeNode>(tool)[2], "OnAddLedstrip");
            // New strips are named from 0 upward so that names stay unique.
            Assert.Equal(new[] { "Ledstrip 0", "Ledstrip 1" }, Nodes<LedstripTreeNode>(tool).Select(L => L.Setup.Name));

            MenuItem(tool, Nodes<LedstripTreeNode>(tool)[0], "OnDeleteLedstrip");
            // Deleting a strip removes it from the setup as well as from the tree.
            Assert.Equal("Ledstrip 1", Assert.Single(Nodes<ControllerTreeNode>(tool)[0].Setup.Outputs[2]).Name);
            Assert.Equal("Ledstrip 1", Assert.Single(Nodes<LedstripTreeNode>(tool)).Setup.Name);
        }

        // Drags the strip onto the target node, through the tree's drag handlers.
        private static DragDropEffects Drag(CacabinetTinyTool tool, LedstripTreeNode strip, TreeNode target, bool drop = true)
        {
            // Two pixels in from the node's corner lands the point inside its bounds.
            Point p = Tree(tool).PointToScreen(new Point(target.Bounds.X + 2, target.Bounds.Y + 2));
            DragEventArgs e = new DragEventArgs(new DataObject(strip), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move);
            Call(tool, "treeViewCabinet_DragOver", Tree(tool), e);
            // The drop only runs when DragOver accepted a move, as a real drag would.
            if (drop && e.Effect == DragDropEffects.Move)
                Call(tool, "treeViewCabinet_DragDrop", Tree(tool), e);
            return e.Effect;
        }

        [Fact]
        public void DraggedLedstripMovesWithinItsController()
        {
            CacabinetTinyTool tool = NewCabinet();
            for (int i = 0; i < 3; i++)
                MenuItem(tool, Nodes<ControllerOutputTreeNode>(tool)[0], "OnAddLedstrip");
            // A second controller gives the test an output that belongs to another controller.
            MenuItem(tool, Tree(tool).Nodes[0], "OnAddController");
            ControllerSetup controller = Nodes<ControllerTreeNode>(tool)[0].Setup;
            LedstripTreeNode Strip(string name) => Nodes<LedstripTreeNode>(tool).First(L => L.Setup.Name == name);

            // Onto a strip: after it.
            Drag(tool, Strip("Ledstrip 0"), Strip("Ledstrip 2"));
            Assert.Equal(new[] { "Ledstrip 1", "Ledstrip 2", "Ledstrip 0" }, controller.Outputs[0].Select(L => L.Name));
            Drag(tool, Strip("Ledstrip 0"), Strip("Ledstrip 1"));
            Assert.Equal(new[] { "Ledstrip 1", "Ledstrip 0", "Ledstrip 2" }, controller.Outputs[0].Select(L => L.Name));
            // Onto an output: first on it.
            Drag(tool, Strip("Ledstrip 2"), Nodes<ControllerOutputTreeNode>(tool)[3]);
            Assert.Equal("Ledstrip 2", controller.Outputs[3].Single().Name);
            Assert.Same(Strip("Ledstrip 2"), Tree(tool).SelectedNode);
            // Never onto another controller.
            Assert.Equal(DragDropEffects.None, Drag(tool, Strip("Ledstrip 2"), Nodes<ControllerOutputTreeNode>(tool)[9], false));
        }

        [Fact]
        public void TreeIconsAndTooltipsFollowValidation()
        {
            CacabinetTinyTool tool = NewCabinet();
            PropertyGrid grid = Get<PropertyGrid>(tool, "propertyGridMain");
            BaseTreeNode cabinet = Tree(tool).Nodes[0] as BaseTreeNode;
            MenuItem(tool, Nodes<ControllerOutputTreeNode>(tool)[0], "OnAddLedstrip");
            MenuItem(tool, Nodes<ControllerOutputTreeNode>(tool)[0], "OnAddLedstrip");
            // "Empty" is the image key of a node without errors.
            Assert.Equal("Empty", cabinet.ImageKey);
            Click(tool, Nodes<LedstripTreeNode>(tool)[1]);

            // Two strips with the same name mark the cabinet and both strips.
            EditInGrid(grid, "Name", "Ledstrip 0");
            Assert.Equal("Error", cabinet.ImageKey);
            Assert.Equal(CacabinetResources.CabinetTreeNode_DuplicatedLedstripNames, cabinet.ToolTipText);
            Assert.All(Nodes<LedstripTreeNode>(tool), L => Assert.Equal(CacabinetResources.LedstripTreeNode_DuplicatedName, L.ToolTipText));

            // As the second piece of "Ledstrip 0", it is valid.
            EditInGrid(grid, "Split", 2);
            Assert.All(Nodes<BaseTreeNode>(tool).Append(cabinet), N => Assert.Equal("Empty", N.ImageKey));

            // A row arrangement's pieces need the same width.
            EditInGrid(grid, "Width", 5);
            Assert.Equal(CacabinetResources.ControllerTreeNode_Discontinuity + "\n" + CacabinetResources.Ledstrip_DiscontinuityTips, Nodes<ControllerTreeNode>(tool)[0].ToolTipText);
            Assert.All(Nodes<LedstripTreeNode>(tool), L => Assert.Equal("Error", L.SelectedImageKey));

            EditInGrid(grid, "Name", "");
            // StartsWith is used because other messages follow the no-name message.
            Assert.StartsWith(CacabinetResources.LedstripTreeNode_NoName, Nodes<LedstripTreeNode>(tool)[1].ToolTipText);
        }

        [Fact]
        public void LastSavedFileIsLoadedWithTheControl()
        {
            string file = Path.GetTempFileName();
            CabinetSetupHandler handler = new CabinetSetupHandler();
            handler.NewSetup();
            handler.Setup.Name = "Autoloaded";
            handler.SaveCacabinet(file);

            CacabinetTinyTool tool = ShowTool(file);

            Assert.Equal("Autoloaded", (Tree(tool).Nodes[0] as CabinetTreeNode).Setup.Name);
            Assert.Single(Nodes<ControllerTreeNode>(tool));
        }

        [Fact]
        public void MenuOpensTheAboutBoxAndOneHelpWindow()
        {
            CacabinetTinyTool tool = ShowTool();
            // The about box is modal, and its caption is the title.
            Assert.Equal(new[] { CacabinetResources.Title }, CloseModals(() => tool.ToolMenu.DropDownItems[0].PerformClick()));

            tool.ToolMenu.DropDownItems[1].PerformClick();
            // A second click must not open a second help window.
            tool.ToolMenu.DropDownItems[1].PerformClick();
            Assert.Single(Application.OpenForms.OfType<LedArrangementHelpForm>());
        }

        [Fact]
        public void UpdateCultureSetsTheResourcesCulture()
        {
            CultureInfo culture = CacabinetResources.Culture;
            // The second culture is the one the resources follow.
            ShowTool().UpdateCulture(CultureInfo.GetCultureInfo("fr-FR"), CultureInfo.GetCultureInfo("de-DE"));
            Assert.Equal("de-DE", CacabinetResources.Culture.Name);
            // The resources culture is shared, so it is put back for later tests.
            CacabinetResources.Culture = culture;
        }
    }
}
