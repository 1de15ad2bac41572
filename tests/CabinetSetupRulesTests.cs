using System.ComponentModel;
using System.Linq;
using AlvaVio;
using AlvaVio.Tools.CacabinetTinyTool;
using Xunit;
using static AlvaVio.LedStripSetup.LedArrangementEnum;
using static Tests.CabinetSetupHandlerTests;

namespace Tests
{
    public class CabinetSetupRulesTests
    {
        [Fact]
        public void PiecesMergeAlongTheirArrangement()
        {
            // Rows stack: same width, the height grows.
            LedStripSetup rows = Strip("Bar", 10, 2);
            Assert.True(Strip("Bar", 10, 3, 2).CanMerge(rows, true));
            Assert.False(Strip("Bar", 9, 3, 2).CanMerge(rows, true));
            // Rows merge by height: 2 + 3 = 5.
            Assert.True(Strip("Bar", 10, 3, 2).Merge(rows));
            Assert.Equal((10, 5), (rows.Width, rows.Height));
            // Columns line up: same height, the width grows.
            LedStripSetup columns = Strip("Side", 1, 20, 1, BottomUpRightLeft);
            Assert.False(Strip("Side", 1, 19, 2, BottomUpRightLeft).CanMerge(columns, true));
            // Columns merge by width: 1 + 2 = 3.
            Assert.True(Strip("Side", 2, 20, 2, BottomUpRightLeft).Merge(columns));
            Assert.Equal((3, 20), (columns.Width, columns.Height));
            // Only the next piece merges exactly; a later one merges into a merged copy.
            Assert.False(Strip("Bar", 10, 1, 3).CanMerge(Strip("Bar", 10, 1), true));
            Assert.True(Strip("Bar", 10, 1, 3).CanMerge(Strip("Bar", 10, 1), false));
            // Name, arrangement and Dof port must match.
            Assert.False(Strip("bar", 10, 1, 2).CanMerge(Strip("Bar", 10, 1), true));
            Assert.False(Strip("Bar", 10, 1, 2, RightLeftTopDown).CanMerge(Strip("Bar", 10, 1), true));
            Assert.False(new LedStripSetup(Strip("Bar", 10, 1, 2)) { DofOutputPort = 2 }.CanMerge(Strip("Bar", 10, 1), true));
        }

        [Fact]
        public void SplitPiecesMustFollowTheirPreviousPiece()
        {
            ControllerSetup controller = new ControllerSetup();
            LedStripSetup first = Strip("Bar", 10, 1), second = Strip("Bar", 10, 1, 2), other = Strip("Spot", 1, 1);
            controller.Outputs[0].Add(first);
            controller.Outputs[2].Add(second);
            controller.Outputs[3].Add(other);
            // Empty outputs between two pieces do not break continuity.
            Assert.True(controller.ValidateLedstripSplitContinuity(true));
            Assert.Single(controller.GetMergedLedStrips(), L => L.Name == "Bar");

            // Spot's second piece sits between Bar's pieces and comes before Spot's first piece.
            controller.Outputs[1].Add(Strip("Spot", 1, 1, 2));
            Assert.False(controller.ValidateLedstripSplitContinuity(true));
            // Checking one strip looks at it and the piece right after it only.
            Assert.False(controller.ValidateLedstripSplitContinuity(true, first));
            // Spot 1 is the last piece, so nothing follows it to check.
            Assert.True(controller.ValidateLedstripSplitContinuity(true, other));
            // A discontinuous controller shows the continuity error and merges to nothing.
            Assert.Equal(new[] { CacabinetResources.Controller_ContinuityError }, Ui.CloseModals(() => Assert.Empty(controller.GetMergedLedStrips())));
        }

        [Fact]
        public void NamesAndPortsMustBeUnique()
        {
            CabinetSetup cabinet = new CabinetSetup();
            cabinet.ControllerSetups.Add(new ControllerSetup { Name = "A", ComPortName = "COM3" });
            cabinet.ControllerSetups.Add(new ControllerSetup { Name = "a", ComPortName = "COM4" });
            LedStripSetup first = Strip("Bar", 1, 1), later = Strip("Bar", 1, 1, 2);
            cabinet.ControllerSetups[0].Outputs[0].Add(first);
            cabinet.ControllerSetups[1].Outputs[0].Add(later);
            // Controller names are case-sensitive, later pieces share their strip's name.
            Assert.True(cabinet.ValidateControllerNames(true));
            Assert.True(cabinet.ValidateLedstripNames(true));

            LedStripSetup twin = Strip("Bar", 1, 1);
            cabinet.ControllerSetups[1].Outputs[1].Add(twin);
            Assert.False(cabinet.ValidateLedstripNames(true));
            // Only the second first piece named "Bar" is reported, not the later piece.
            Assert.False(cabinet.ValidateLedstripNames(true, twin));
            Assert.True(cabinet.ValidateLedstripNames(true, later));

            // Ports ignore case.
            cabinet.ControllerSetups[1].ComPortName = "com3";
            Assert.False(cabinet.ValidateControllerPorts(true));
        }

        [Fact]
        public void LaterPiecesHideWhatTheExportTakesFromTheFirst()
        {
            string[] Shown(LedStripSetup setup, bool hide) => TypeDescriptor.GetProperties(new LedStripSetupTypeDescriptor(setup, hide)).Cast<PropertyDescriptor>().Select(P => P.Name).ToArray();

            Assert.Contains("Brightness", Shown(Strip("Bar", 1, 1), true));
            // With hiding on, later pieces lose the values that the export takes from the first
            // piece.
            Assert.Empty(new[] { "ColorOrder", "FadingCurve", "Brightness" }.Intersect(Shown(Strip("Bar", 1, 1, 2), true)));
            // With hiding off, every value is shown.
            Assert.Contains("ColorOrder", Shown(Strip("Bar", 1, 1, 2), false));
        }
    }
}
