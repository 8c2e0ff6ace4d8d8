using System;
using System.Windows.Forms;
using lordaNor.Elements;

namespace lordaNor.Forms.Editor
{
    /// <summary>
    /// what a node of the element tree hands over when it is dragged, double-clicked or used from
    /// the context menu: a category node gives a new element of its type, an element node a clone
    /// of its element
    /// </summary>
    internal class DragDropContainer
    {
        private readonly Type _elementType;
        private readonly IWyDynamElement _original;

        /// <summary>
        /// Move for a new element, Copy for a clone, None when the node gives no element
        /// </summary>
        public DragDropEffects Operation { get; private set; }

        private DragDropContainer(Type elementType, IWyDynamElement original, DragDropEffects operation)
        {
            _elementType = elementType;
            _original = original;
            Operation = operation;
        }

        public static DragDropContainer FromTreeNode(TreeNode treeNode)
        {
            if (treeNode is WyElementTreeNode categoryNode)
            {
                return new DragDropContainer(categoryNode.NodeType, null, DragDropEffects.Move);
            }

            if (treeNode is WyEditorTreeNode elementNode && elementNode.AttachedDynamElement != null)
            {
                return new DragDropContainer(null, elementNode.AttachedDynamElement, DragDropEffects.Copy);
            }

            return new DragDropContainer(null, null, DragDropEffects.None);
        }

        /// <summary>
        /// creates the element for the given program; null when the node gives none
        /// </summary>
        public IWyDynamElement GetDynamElement(WyProgram program)
        {
            if (_elementType != null)
            {
                return (IWyDynamElement)Activator.CreateInstance(_elementType, program);
            }

            return _original?.Clone() as IWyDynamElement;
        }
    }
}
