using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor
{
    /// <summary>
    /// category node of the editor's element tree; its children are the program's elements of the
    /// node's type
    /// </summary>
    internal abstract class WyElementTreeNode : TreeNode
    {
        protected WyElementTreeNode(string text, int imageIndex)
            : base(text, imageIndex, imageIndex)
        {
        }

        /// <summary>
        /// the element type this category holds and adds
        /// </summary>
        public abstract Type NodeType { get; }

        /// <summary>
        /// rebuilds the children from the program's current elements
        /// </summary>
        public abstract void Refresh();
    }

    internal class WyElementTreeNode<T> : WyElementTreeNode where T : class
    {
        private readonly WyProgram _program;

        public WyElementTreeNode(WyProgram program, string text, int imageIndex)
            : base(text, imageIndex)
        {
            _program = program;
            Refresh();
        }

        public override Type NodeType => typeof(T);

        public override void Refresh()
        {
            IEnumerable<object> elements = _program.InputElements.Cast<object>()
                .Concat(_program.SamplerElements)
                .Concat(_program.OutputElements);

            Nodes.Clear();
            foreach (T element in elements.OfType<T>())
            {
                Nodes.Add(new WyEditorTreeNode(element));
            }
        }
    }
}
