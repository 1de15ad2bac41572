/*
 * Tree node for one controller: it labels the controller with its name, card type and number,
 * validates its setup, and owns a single outputs child.
 */
using System;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public class ControllerTreeNode : BaseTreeNode
    {
        public ControllerSetup Setup;
        
        public int LedwizNum;
        public ControllerOutputsTreeNode Outputs { get; private set; }

        public ControllerTreeNode(ControllerSetup setup, int ledwiznum)
        {
            Setup = setup;
            LedwizNum = ledwiznum;
            Rebuild();
        }
        public override void Validate()
        {
            if (String.IsNullOrEmpty(Setup.Name))
            {
                validationMessages.Add(CacabinetResources.ControllerTreeNode_NoName);
            }
            if (!Setup.ValidateLedstripSplitContinuity(true))
            {
                validationMessages.Add(CacabinetResources.ControllerTreeNode_Discontinuity);
                // A discontinuity adds two tooltip lines, one for the problem and one for a hint.
                validationMessages.Add(CacabinetResources.Ledstrip_DiscontinuityTips);
            }
        }

        public override void Rebuild()
        {
            Nodes.Clear();
            // Each rebuild replaces the Outputs node, so any reference to the previous one is left
            // detached.
            Outputs = new ControllerOutputsTreeNode(Setup);
            Nodes.Add(Outputs);
            Refresh();
        }

        public override void Refresh(bool recursive = false)
        {
            base.Refresh(recursive);
            // A controller named Left with card type Wemos and number 2 reads "Controller : Left
            // [Wemos] [LedwizEquivalent 2]".
            Text = String.Format("Controller : {0} [{1}] [LedwizEquivalent {2}]", Setup.Name, Setup.CardType, LedwizNum);
        }

    }
}
