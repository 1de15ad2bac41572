/*
 * User control that edits a cabinet setup held by a CabinetSetupHandler. A tree view mirrors the
 * setup, a property grid edits whatever the clicked node stands for, and a picture shows the
 * selected controller's card. Clicks and context menus change the handler's setup and selected
 * controller, then rebuild the affected subtree; each edit ends in AutoSave, which writes an
 * autosave file and refreshes all validation icons. LoadInProgress is set around loading so events
 * fired while the tree is repopulated do not save. Dragging moves a ledstrip to another position
 * or output under the same controller, with the drop marker drawn by hand in DragOver.
 */
using TinyTools;
using AlvaVio.Tools.CacabinetTinyTool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace AlvaVio
{
    public partial class CacabinetTinyTool : TinyToolUserControl
    {
        /// <summary>
        /// Kept so the menu opens one help window at a time; a new one is created only once the old
        /// one is disposed.
        /// </summary>
        private LedArrangementHelpForm LedArrangementHelp;

        /// <summary>
        /// Holds the loaded setup and the selected controller, shared by every handler in this
        /// control.
        /// </summary>
        private CabinetSetupHandler Handler = new CabinetSetupHandler();
        /// <summary>
        /// True while a file is being loaded; AutoSave returns early while it is set.
        /// </summary>
        private bool LoadInProgress;
        /// <summary>
        /// Node under which the drop marker was last drawn, so DragOver repaints only when the
        /// target changes.
        /// </summary>
        private BaseTreeNode HoverNodeTarget;

        public CacabinetTinyTool()
        {
            InitializeComponent();

            // Sets the resource culture before Title and the menu captions are read from
            // CacabinetResources.
            UpdateCulture(System.Threading.Thread.CurrentThread.CurrentCulture, System.Threading.Thread.CurrentThread.CurrentUICulture);
            Title = CacabinetResources.Title;
            Icon = null;
            ToolMenu = new ToolStripMenuItem(Title);
            ToolMenu.DropDownItems.Add(new ToolStripMenuItem(CacabinetResources.Menu_About, null, OnMenuAbout));
            ToolMenu.DropDownItems.Add(new ToolStripMenuItem(CacabinetResources.Menu_LedArrangement, null, OnMenuLedArrangement));
        }

        private void OnMenuAbout(object sender, EventArgs e)
        {
            using (CacabinetTinyToolAboutBox aboutbox = new CacabinetTinyToolAboutBox())
                aboutbox.ShowDialog(this);
        }
        
        private void OnMenuLedArrangement(object sender, EventArgs e)
        {
            // While the form is still open, a second click does nothing.
            if (LedArrangementHelp == null || LedArrangementHelp.IsDisposed)
            {
                LedArrangementHelp = new LedArrangementHelpForm();
                LedArrangementHelp.Show(this);
            }
        }

        public override void UpdateCulture(System.Globalization.CultureInfo culture, System.Globalization.CultureInfo uiCulture)
        {
            base.UpdateCulture(culture, uiCulture);
            CacabinetResources.Culture = uiCulture;
        }

        private void CacabinetTinyTool_Load(object sender, EventArgs e)
        {
            AutoLoad();
            // DoubleBuffered is not public on TreeView, so reflection sets it; AutoLoad has
            // already filled the tree by then.
            PropertyInfo pi = treeViewCabinet.GetType().GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);
            pi.SetValue(treeViewCabinet, true);
        }

        private void buttonNewCabinet_Click(object sender, EventArgs e)
        {
            Handler.NewSetup();
            Handler.PopulateTreeView(treeViewCabinet, true);
            // Writes the fresh setup to the autosave file and refreshes the validation icons.
            AutoSave();
        }

        private void treeViewCabinet_MouseClick(object sender, MouseEventArgs e)
        {
            TreeViewHitTestInfo info = treeViewCabinet.HitTest(e.Location);
            if (info.Node != null)
            {
                // TreeView does not change SelectedNode on a right click by itself; selecting here
                // makes the context-menu handlers, which read SelectedNode, act on the clicked
                // node.
                treeViewCabinet.SelectedNode = info.Node;
                treeViewCabinet.Refresh();
                // Cleared first so a node of an unhandled type leaves the grid empty.
                propertyGridMain.SelectedObject = null;
                if (info.Node is CabinetTreeNode CabinetNode) // Cabinet
                {
                    Handler.SelectedController = null;
                    UpdateCardTypeImage();
                    propertyGridMain.SelectedObject = CabinetNode.Setup;
                    if (e.Button == MouseButtons.Right)
                    {
                        var menu = new ContextMenu();
                        menu.MenuItems.Add(new MenuItem(CacabinetResources.Cabinet_AddController, OnAddController));
                        menu.Show(this.treeViewCabinet, e.Location);
                    }
                }
                else if (info.Node is ControllerTreeNode Controller) // Controller
                {
                    Handler.SelectedController = Controller.Setup;
                    UpdateCardTypeImage();
                    propertyGridMain.SelectedObject = new ControllerSetupTypeDescriptor(Controller.Setup, true);
                    if (e.Button == MouseButtons.Right)
                    {
                        var menu = new ContextMenu();
                        menu.MenuItems.Add(new MenuItem(CacabinetResources.Cabinet_RemoveController, OnRemoveController));
                        menu.Show(treeViewCabinet, e.Location);
                    }
                }
                else if (info.Node is ControllerOutputsTreeNode OutputsNode) // Outputs
                {
                    Handler.SelectedController = OutputsNode.ControllerSetup;
                    UpdateCardTypeImage();
                    propertyGridMain.SelectedObject = new ControllerSetupTypeDescriptor(OutputsNode.ControllerSetup, true);
                }
                else if (info.Node is LedstripTreeNode Led) // Ledstrip
                {
                    // A ledstrip node holds no controller, so the controller comes from its
                    // nearest ControllerOutputTreeNode ancestor; the strip must sit below one.
                    Handler.SelectedController = (Led.GetParent(typeof(ControllerOutputTreeNode)) as ControllerOutputTreeNode).ControllerSetup;
                    UpdateCardTypeImage();
                    propertyGridMain.SelectedObject = new LedStripSetupTypeDescriptor(Led.Setup, true);
                    UpdateCardTypeImage();
                    if (e.Button == MouseButtons.Right)
                    {
                        var menu = new ContextMenu();
                        menu.MenuItems.Add(new MenuItem(CacabinetResources.Ledstrip_Delete, OnDeleteLedstrip));
                        menu.Show(treeViewCabinet, e.Location);
                    }
                }
                else if (info.Node is ControllerOutputTreeNode Output)//Output
                {
                    Handler.SelectedController = Output.ControllerSetup;
                    UpdateCardTypeImage();
                    propertyGridMain.SelectedObject = new ControllerSetupTypeDescriptor(Output.ControllerSetup, true);

                    if (e.Button == MouseButtons.Right)
                    {
                        var menu = new ContextMenu();
                        menu.MenuItems.Add(new MenuItem(CacabinetResources.ControllerOutput_AddLedstrip, OnAddLedstrip));
                        menu.Show(this.treeViewCabinet, e.Location);
                    }
                }
            }
        }

        private void OnAddController(object sender, EventArgs e)
        {
            if (treeViewCabinet.SelectedNode is CabinetTreeNode node)
            {
                // A default controller is appended, then Rebuild recreates every controller node
                // so the numbers follow list order.
                node.Setup.ControllerSetups.Add(new ControllerSetup());
                node.Rebuild();
                node.ExpandAll();
                AutoSave();
            }
        }

        private void OnRemoveController(object sender, EventArgs e)
        {
            if (treeViewCabinet.SelectedNode is ControllerTreeNode ControllerNode)
            {
                // When the removed controller is the one shown, the selection and card image are
                // cleared first.
                if (ControllerNode.Setup == Handler.SelectedController)
                {
                    Handler.SelectedController = null;
                    UpdateCardTypeImage();
                }
                // Removes by reference from the handler's setup, then rebuilds the root, taken to
                // be Nodes[0].
                Handler.Setup.ControllerSetups.RemoveAll(delegate (ControllerSetup controller) { return controller == ControllerNode.Setup; });
                (treeViewCabinet.Nodes[0] as CabinetTreeNode).Rebuild();
                treeViewCabinet.Nodes[0].ExpandAll();
                AutoSave();
            }
        }

        private void OnAddLedstrip(object sender, EventArgs e)
        {
            if (treeViewCabinet.SelectedNode is ControllerOutputTreeNode OutputNode)
            {
                // The new strip goes to the end of this output's list, named by
                // Handler.GetUniqueLedStripName.
                OutputNode.ControllerSetup.Outputs[OutputNode.NumOutput].Add(new LedStripSetup() { Name = Handler.GetUniqueLedStripName() });
                OutputNode.Rebuild();
                OutputNode.Expand();
                AutoSave();
            }
        }

        private void OnDeleteLedstrip(object sender, EventArgs e)
        {
            // The strip's parent must be its output node, whose list it is removed from.
            if (treeViewCabinet.SelectedNode is LedstripTreeNode LedNode && treeViewCabinet.SelectedNode.Parent is ControllerOutputTreeNode OutputNode)
            {
                OutputNode.ControllerSetup.Outputs[OutputNode.NumOutput].Remove(LedNode.Setup);
                OutputNode.Rebuild();
                treeViewCabinet.SelectedNode = OutputNode;
                // The grid may still show the deleted strip, so it is cleared.
                propertyGridMain.SelectedObject = null;
                AutoSave();
            }
        }

        /// <summary>
        /// Loads the file named by the LastSavedFile setting; returns false and changes nothing
        /// when that file does not exist.
        /// </summary>
        private bool AutoLoad()
        {
            string filename = CacabinetSettings.Default.LastSavedFile;
            if (File.Exists(filename))
            {
                LoadInProgress = true;
                Handler.LoadCacabinet(filename);
                // After a load the grid shows the handler's selected controller, which may be
                // null.
                propertyGridMain.SelectedObject = Handler.SelectedController;
                Handler.PopulateTreeView(treeViewCabinet, true);
                UpdateCardTypeImage();
                LoadInProgress = false;
                return true;
            }
            return false;
        }

        private void AutoSave()
        {
            if (LoadInProgress)
            {
                return;
            }

            // Always the same file in the common application data folder, so each edit overwrites
            // the previous autosave.
            string filename = Path.Combine(Application.CommonAppDataPath, "autosave.cacab");
            Handler.SaveCacabinet(filename);

            // Refreshing after the save recomputes every node's validation, so icons and tooltips
            // follow the edit.
            RefreshTreeView();
        }

        private void buttonSaveCabinet_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = "cacab",
                Filter = "Cacabinet files|*.cacab",
                Title = CacabinetResources.SaveFile_Cacabinet,
                InitialDirectory = Application.CommonAppDataPath
            };
            dialog.ShowDialog(this);
            // A cancelled dialog leaves FileName empty, so this test also skips the save on
            // cancel.
            if (dialog.FileName != string.Empty)
            {
                Handler.SaveCacabinet(dialog.FileName);
                RefreshTreeView();
            }
        }

        private void RefreshTreeView()
        {
            // BeginUpdate and EndUpdate batch the icon changes into one repaint, and Invalidate
            // then forces it.
            treeViewCabinet.BeginUpdate();
            foreach (var Node in treeViewCabinet.Nodes)
            {
                (Node as BaseTreeNode).Refresh(true);
            }
            treeViewCabinet.EndUpdate();
            treeViewCabinet.Invalidate();
        }
        private void buttonLoadCabinet_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                DefaultExt = "cacab",
                Filter = "Cacabinet files|*.cacab",
                Title = CacabinetResources.LoadFile_Cacabinet,
                InitialDirectory = Application.CommonAppDataPath
            };
            dialog.ShowDialog(this);
            if (dialog.FileName != string.Empty)
            {
                // Same sequence as AutoLoad, but for a file the user picks.
                LoadInProgress = true;
                Handler.LoadCacabinet(dialog.FileName);
                propertyGridMain.SelectedObject = Handler.SelectedController;
                Handler.PopulateTreeView(treeViewCabinet, true);
                UpdateCardTypeImage();
                LoadInProgress = false;
            }
        }

        private void buttonExportCabinet_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = "xml",
                Filter = "Cabinet files|*.xml",
                Title = CacabinetResources.SaveFile_Cabinet,
                InitialDirectory = Application.CommonAppDataPath
            };
            dialog.ShowDialog(this);
            if (dialog.FileName != string.Empty)
            {
                // Writes the setup as an XML cabinet file through the handler; the tree is left as
                // it is.
                Handler.ExportToCabinet(dialog.FileName);
            }
        }

        private void propertyGridMain_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // A changed card type changes the picture, so the picture is updated before saving.
            UpdateCardTypeImage();
            AutoSave();
        }

        private void UpdateCardTypeImage()
        {
            if (Handler.SelectedController != null)
            {
                // Any card type other than Wemos or Teensy leaves the current image unchanged.
                switch (Handler.SelectedController.CardType)
                {
                    case ControllerSetup.CardTypeEnum.Wemos:
                        pictureBoxCard.Image = CacabinetResources.Wemos;
                        break;
                    case ControllerSetup.CardTypeEnum.Teensy:
                        pictureBoxCard.Image = CacabinetResources.Teensy40;
                        break;
                }
            }
            else
            {
                pictureBoxCard.Image = null;
            }
        }

        private void treeViewCabinet_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only a left-button drag of a ledstrip starts a move, and the strip is selected and
            // shown before it starts.
            if ((e.Button == MouseButtons.Left) && (e.Item is LedstripTreeNode node))
            {
                propertyGridMain.SelectedObject = node.Setup;
                treeViewCabinet.SelectedNode = node;
                treeViewCabinet.Refresh();
                // DoDragDrop returns only when the drag ends, so the hover target is reset
                // afterwards for the next drag.
                DoDragDrop(e.Item, DragDropEffects.Move | DragDropEffects.Scroll);
                HoverNodeTarget = null;
            }
        }


        private void treeViewCabinet_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts anything on entry; DragOver then narrows the effect for each target.
            e.Effect = e.AllowedEffect;
        }

        private void treeViewCabinet_DragOver(object sender, DragEventArgs e)
        {
            // Drag coordinates are in screen space and must be converted before the hit test.
            Point p = treeViewCabinet.PointToClient(new Point(e.X, e.Y));
            BaseTreeNode sourceNode = e.Data.GetData(typeof(LedstripTreeNode)) as BaseTreeNode;
            BaseTreeNode targetNode = treeViewCabinet.GetNodeAt(p) as BaseTreeNode;

            // A drop is refused when the payload is not a ledstrip, when the strip is over itself,
            // or when the target is neither an output nor a ledstrip (a null target fails this
            // test too). It is also refused when the two nodes share no ControllerTreeNode
            // ancestor, so strips move only among outputs of one controller.
            if ((sourceNode == null) || (sourceNode.Equals(targetNode))
                || (!((targetNode is ControllerOutputTreeNode) || (targetNode is LedstripTreeNode))) ||
                !sourceNode.HasCommonParent(targetNode, typeof(ControllerTreeNode)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Always true after the checks above.
            if (targetNode != null)
            {
                // Repainting erases the marker drawn under the previous target.
                if (targetNode != this.HoverNodeTarget)
                {
                    treeViewCabinet.Refresh();
                }

                using (Graphics g = treeViewCabinet.CreateGraphics())
                {
                    int y = targetNode.Bounds.Bottom;
                    // A 2-pixel line under the target shows that the strip will land right after
                    // it.
                    g.DrawRectangle(Pens.DarkGray, 0, y, treeViewCabinet.ClientRectangle.Right, 2);
                }

                this.HoverNodeTarget = targetNode;

            }

            e.Effect = DragDropEffects.Move;
        }

        private void treeViewCabinet_DragDrop(object sender, DragEventArgs e)
        {
            Point p = treeViewCabinet.PointToClient(new Point(e.X, e.Y));
            BaseTreeNode targetNode = treeViewCabinet.GetNodeAt(p) as BaseTreeNode;
            LedstripTreeNode draggedNode = e.Data.GetData(typeof(LedstripTreeNode)) as LedstripTreeNode;
            // Relies on DragOver having refused invalid targets, so targetNode here is an output
            // or a ledstrip.
            ControllerOutputTreeNode sourceOutputNode = (draggedNode.Parent as ControllerOutputTreeNode);
            // A drop on an output uses that output; a drop on a strip uses the strip's parent
            // output.
            ControllerOutputTreeNode targetOutputNode = (targetNode is ControllerOutputTreeNode) ? targetNode as ControllerOutputTreeNode : targetNode.Parent as ControllerOutputTreeNode;
            if (sourceOutputNode != null)
            {
                LedStripSetup Led = draggedNode.Setup;

                if (targetOutputNode != null)// Dragging upon output node
                {
                    // The strip leaves the source list before the insert index is used.
                    sourceOutputNode.ControllerSetup.Outputs[sourceOutputNode.NumOutput].RemoveAll(L => L == draggedNode.Setup);
                    if (targetNode is LedstripTreeNode)
                    {
                        // Insert after the target. Example: strips A,B,C in one output, A dropped
                        // on C: C is at 2, so idx is 3. A sits before it, so idx becomes 2, and A
                        // goes in at 2 in [B,C], giving B,C,A.
                        int idx = targetOutputNode.Nodes.IndexOf(targetNode) + 1;
                        if (sourceOutputNode == targetOutputNode && sourceOutputNode.Nodes.IndexOf(draggedNode) < idx)
                        {
                            idx--;
                        }
                        // Nodes.Count is taken from the tree, which is not yet rebuilt. Dropping
                        // after the last strip of another output makes idx equal to its count, so
                        // the strip is appended.
                        if (idx >= targetOutputNode.Nodes.Count)
                        {
                            targetOutputNode.ControllerSetup.Outputs[targetOutputNode.NumOutput].Add(Led);
                        }
                        else
                        {
                            targetOutputNode.ControllerSetup.Outputs[targetOutputNode.NumOutput].Insert(idx, Led);
                        }
                    }
                    else
                    {
                        // A drop on the output node itself puts the strip first.
                        targetOutputNode.ControllerSetup.Outputs[targetOutputNode.NumOutput].Insert(0, Led);
                    }
                }

                // Both outputs belong to this controller, so one rebuild refreshes the source and
                // the target.
                ControllerTreeNode controllerNode = sourceOutputNode.GetParent(typeof(ControllerTreeNode)) as ControllerTreeNode;

                if (controllerNode != null)
                {
                    controllerNode.Rebuild();
                    controllerNode.ExpandAll();
                    Handler.SelectedController = controllerNode.Setup;
                    List<BaseTreeNode> Ledstrips = controllerNode.GetNodes((N) => N.GetType() == typeof(LedstripTreeNode), true);
                    // Rebuild creates new nodes, so the moved strip is found again by its Setup,
                    // not through draggedNode.
                    treeViewCabinet.SelectedNode = Ledstrips.FirstOrDefault(L => ((L as LedstripTreeNode).Setup.Equals(draggedNode.Setup)));
                    UpdateCardTypeImage();
                    treeViewCabinet.Refresh();
                }

                AutoSave();
            }
        }

        private void treeViewCabinet_DragLeave(object sender, EventArgs e)
        {
            // Repaints to erase the drop marker when the drag leaves the tree.
            treeViewCabinet.Refresh();
        }
    }
}
