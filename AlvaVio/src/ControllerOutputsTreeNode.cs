/*
 * Node under a controller that holds one ControllerOutputTreeNode per output, numbered from 0 to
 * NbOutputs - 1.
 */
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public class ControllerOutputsTreeNode : BaseTreeNode
    {
        public ControllerSetup ControllerSetup;
        
        public ControllerOutputsTreeNode(ControllerSetup setup)
        {
            ControllerSetup = setup;
            // Unlike the cabinet node, it builds its children at construction. It adds no
            // validation, so its icon is always the empty one.
            Rebuild();
        }

        public override void Rebuild()
        {
            Nodes.Clear();
            for (int OutputNb = 0; OutputNb< ControllerSetup.NbOutputs; OutputNb++)
            {
                Nodes.Add(new ControllerOutputTreeNode(OutputNb, ControllerSetup));
            }
            Refresh();
        }

        public override void Refresh(bool recursive = false)
        {
            base.Refresh(recursive);
            Text = "Controller Outputs";
        }

    }
}
