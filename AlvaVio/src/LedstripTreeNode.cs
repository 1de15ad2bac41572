using System;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public class LedstripTreeNode : BaseTreeNode
    {
        public LedStripSetup Setup;

        public LedstripTreeNode(LedStripSetup setup)
        {
            Setup = setup;
            Rebuild();
        }

        /// <summary>
        /// A strip has no children.
        /// </summary>
        public override void Rebuild()
        {
            Nodes.Clear();
            Refresh();
        }

        public override void Validate()
        {
            if (String.IsNullOrEmpty(Setup.Name))
            {
                validationMessages.Add(CacabinetResources.LedstripTreeNode_NoName);
            }
            // Before the node is added to the tree, the cabinet and controller cannot be reached
            // and those checks wait for the next refresh.
            CabinetTreeNode cabinetNode = GetParent(typeof(CabinetTreeNode)) as CabinetTreeNode;
            // A later split piece may share its strip's name. Only another strip with the same
            // name fails the check.
            if (cabinetNode != null && !cabinetNode.Setup.ValidateLedstripNames(true, Setup))
            {
                validationMessages.Add(CacabinetResources.LedstripTreeNode_DuplicatedName);
            }
            ControllerOutputTreeNode outputNode = GetParent(typeof(ControllerOutputTreeNode)) as ControllerOutputTreeNode;
            // Only this piece and the piece right after it are checked.
            if (outputNode != null && !outputNode.ControllerSetup.ValidateLedstripSplitContinuity(true, Setup))
            {
                validationMessages.Add(CacabinetResources.LedstripTreeNode_Discontinuity);
                validationMessages.Add(CacabinetResources.Ledstrip_DiscontinuityTips);
            }
        }

        public override void Refresh(bool recursive = false)
        {
            base.Refresh(recursive);
            // Text is set after the base refresh so that it shows the current Setup, for example
            // after a name edit in the grid.
            Text = Setup.ToString();
        }
    }
}
