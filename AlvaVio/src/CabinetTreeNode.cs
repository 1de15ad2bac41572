/*
 * Root node of the cabinet tree: it shows the cabinet name and file, reports cabinet-wide
 * validation problems, and rebuilds one controller child per ControllerSetup.
 */
using System;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public class CabinetTreeNode:BaseTreeNode
    {
        public CabinetSetup Setup;

        public CabinetTreeNode(CabinetSetup setup)
        {
            Setup = setup;
            // Only refreshes; controller children exist only after Rebuild is called.
            Refresh();
        }

        public override void Rebuild()
        {
            Nodes.Clear();
            for (int idx = 0; idx < Setup.ControllerSetups.Count; idx++)
            {
                // Each controller gets idx + ControllerSetup.LedwizEquivalentBase as its number,
                // e.g. the third one (idx 2) gets that base plus 2.
                Nodes.Add(new ControllerTreeNode(Setup.ControllerSetups[idx], idx + ControllerSetup.LedwizEquivalentBase));
            }
            Refresh();
        }

        public override void Validate()
        {
            // Each failed check adds its own message, so several problems can show in the tooltip
            // at once.
            if (String.IsNullOrEmpty(Setup.Name))
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_NoName);
            }
            if (String.IsNullOrEmpty(Setup.FileName))
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_NotSaved);
            }
            if (Setup.ControllerSetups.Count==0)
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_NoControllers);
            }

            if (!Setup.ValidateLedstripNames(true))
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_DuplicatedLedstripNames);
            }

            if (!Setup.ValidateControllerNames(true))
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_ControllerNames);
            }

            if (!Setup.ValidateControllerPorts(true))
            {
                validationMessages.Add(CacabinetResources.CabinetTreeNode_ControllerPorts);
            }
        }

        public override void Refresh(bool recursive = false)
        {
            base.Refresh(recursive);
            // The label contains a line break, and shows empty brackets while FileName is empty.
            Text = "Cabinet : "+Setup.Name + " \n[" + Setup.FileName + "]";
        }

    }
}
