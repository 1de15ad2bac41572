using System;
using AlvaVio.Tools.CacabinetTinyTool;

namespace AlvaVio
{
    public class ControllerOutputTreeNode : BaseTreeNode
    {
        public ControllerSetup ControllerSetup;

        /// <summary>
        /// Index in ControllerSetup.Outputs, from 0.
        /// </summary>
        public int NumOutput;

        public ControllerOutputTreeNode(int numOutput, ControllerSetup setup)
        {
            NumOutput = numOutput;
            ControllerSetup = setup;
            Rebuild();
        }

        /// <summary>
        /// One child per strip of this output, in list order.
        /// </summary>
        public override void Rebuild()
        {
            Nodes.Clear();
            foreach (LedStripSetup ledstrip in ControllerSetup.Outputs[NumOutput])
            {
                Nodes.Add(new LedstripTreeNode(ledstrip));
            }
            Refresh();
        }

        public override void Refresh(bool recursive = false)
        {
            base.Refresh(recursive);
            // Numbered from 1 as in the export; a Wemos output also shows its pin on the board.
            Text = String.Format("Output {0}", NumOutput + 1);
            if (ControllerSetup.CardType == ControllerSetup.CardTypeEnum.Wemos)
            {
                Text += String.Format(" [{0}]", ControllerSetup.WemosRealOutputNames[NumOutput]);
            }
        }
    }
}
