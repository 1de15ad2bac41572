using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlvaVio;
using AlvaVio.Tools.CacabinetTinyTool;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the cabinet tool in a shown window, as the AlvaVio program does, and reaches its parts.
    public abstract class Ui : IDisposable
    {
        // Runs the action and closes each modal window it opens; returns their captions.
        internal static List<string> CloseModals(Action action)
        {
            List<string> captions = new List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(F => F.Modal).ToList())
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        protected static CacabinetTinyTool ShowTool(string lastSavedFile = "")
        {
            CacabinetSettings.Default.LastSavedFile = lastSavedFile;
            CacabinetTinyTool tool = new CacabinetTinyTool { Dock = DockStyle.Fill };
            Form window = new Form { Size = new Size(920, 680) };
            window.Controls.Add(tool);
            window.Show();
            Application.DoEvents();
            return tool;
        }

        protected static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        protected static TreeView Tree(CacabinetTinyTool tool)
        {
            return Get<TreeView>(tool, "treeViewCabinet");
        }

        protected static List<T> Nodes<T>(CacabinetTinyTool tool) where T : BaseTreeNode
        {
            return (Tree(tool).Nodes[0] as BaseTreeNode).GetNodes(N => N is T, true).Cast<T>().ToList();
        }

        // A left click on the node, through the tree's MouseClick event.
        protected static void Click(CacabinetTinyTool tool, TreeNode node)
        {
            Call(Tree(tool), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
        }

        // Clicks the node, then the item of its context menu, whose handler is given.
        protected static void MenuItem(CacabinetTinyTool tool, TreeNode node, string handler)
        {
            Click(tool, node);
            Call(tool, handler, null, EventArgs.Empty);
        }

        // The property rows that the grid shows, under their categories.
        protected static GridItem[] GridItems(PropertyGrid grid)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            return root.GridItems.Cast<GridItem>().SelectMany(C => C.GridItems.Cast<GridItem>()).ToArray();
        }

        // Enters a value in a row of the grid as its editor does (Mono's GridEntry.SetValue).
        protected static void EditInGrid(PropertyGrid grid, string label, object value)
        {
            object[] args = { value, null };
            GridItem item = GridItems(grid).First(I => I.Label == label);
            Assert.True((bool)item.GetType().GetMethod("SetValue", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(item, args), (string)args[1]);
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }
    }
}
