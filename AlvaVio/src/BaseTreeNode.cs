/*
 * Base for every node in the cabinet tree. Subclasses rebuild their children from a setup object
 * and add messages in Validate. Refresh turns those messages into an icon key and a tooltip. The
 * other helpers walk the WinForms node hierarchy, downward to collect matching descendants and
 * upward to find ancestors, for the editor's selection and drag-and-drop rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlvaVio
{
    public abstract class BaseTreeNode: TreeNode
    {
        /// <summary>
        /// Filled only during Refresh, by the subclass Validate overrides.
        /// </summary>
        protected List<string> validationMessages = new List<string>();
        private bool validated;

        protected BaseTreeNode()
        {
        }

        public abstract void Rebuild();

        public virtual void Validate()
        {
        }

        public virtual void Refresh(bool recursive = false)
        {
            validationMessages.Clear();
            Validate();
            validated = validationMessages.Count == 0;
            // "Empty" and "Error" are the keys registered on the tree's image list, so a node with
            // any message shows the error icon.
            ImageKey = validated ? "Empty" : "Error";
            SelectedImageKey = validated ? "Empty" : "Error";
            // Messages appear one per line, in the order Validate added them.
            ToolTipText = validated ? string.Empty : string.Join("\n", validationMessages);
            if (recursive)
            {
                // Recursion requires every child to be a BaseTreeNode.
                foreach (var node in Nodes)
                {
                    (node as BaseTreeNode).Refresh(recursive);
                }
            }
        }

        /// <summary>
        /// Depth-first and pre-order: a matching child is added before its own matching
        /// descendants, and siblings keep tree order.
        /// </summary>
        internal List<BaseTreeNode> GetNodes(Func<object, bool> predicate, bool recursive)
        {
            List < BaseTreeNode > list = new List<BaseTreeNode>();
            foreach (var Node in Nodes)
            {
                if ((Node is BaseTreeNode) && predicate(Node))
                {
                    list.Add(Node as BaseTreeNode);
                }
                if (recursive)
                {
                    list.AddRange((Node as BaseTreeNode).GetNodes(predicate, recursive));
                }
            }
            return list;
        }

        internal BaseTreeNode GetParent(Type type)
        {
            TreeNode node = Parent;
            while (node != null)
            {
                // This is an exact type match, so subclasses of type are not found. The walk
                // starts at Parent, so the node itself never matches.
                if (node.GetType() == type)
                {
                    return node as BaseTreeNode;
                }
                node = node.Parent;
            }
            return null;
        }

        public List<BaseTreeNode> GetParents()
        {
            List <BaseTreeNode> parents = new List<BaseTreeNode>();
            TreeNode treenode = Parent;
            while (treenode != null)
            {
                parents.Add(treenode as BaseTreeNode);
                treenode = treenode.Parent;
            }
            return parents;
        }

        public bool HasCommonParent(BaseTreeNode node, Type CommonParentType)
        {
            if (node == null)
            {
                return false;
            }

            List<BaseTreeNode> nodeParents = node.GetParents();

            // True only when an ancestor of exactly CommonParentType is shared by both nodes;
            // neither node counts as its own parent.
            return (
                from P in GetParents() where( P.GetType() == CommonParentType) && nodeParents.Contains(P) select P).Any();
        }

        public bool HasParent(BaseTreeNode node)
        {
            TreeNode n = Parent;
            while (n != null)
            {
                if (n == node)
                {
                    return true;
                }
                
                n = n.Parent;
            }
            return false;
        }
    }
}
