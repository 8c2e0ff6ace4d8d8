/*
 * Wraps LinkedList<T> so that adds and removes made through this type raise NodeAdded or
 * NodeRemoved with the affected node. Each mutator hides its base counterpart with new. It calls
 * the base method first and raises the event only after that returns, so a call the base rejects
 * raises nothing, for example a node that already belongs to a list. Because the methods are
 * hidden rather than overridden, calls made through a LinkedList<T> or ICollection<T> reference
 * reach the base methods and raise no events.
 */
using System;
using System.Collections.Generic;

namespace Calsaria.Support.Collections
{
    public class LinkedListWithEvents<T> : LinkedList<T>
    {
        public delegate void ListModifiedHandler(LinkedListWithEvents<T> list, LinkedListModifiedEventArgs eventArgs);
        /// <summary>
        /// Both events start with an empty handler, so the raise helpers below can invoke them
        /// without a null check.
        /// </summary>
        public event ListModifiedHandler NodeAdded = delegate { };
        public event ListModifiedHandler NodeRemoved = delegate { };

        public class LinkedListModifiedEventArgs : EventArgs
        {
            public LinkedListNode<T> Node { get; private set; }

            public LinkedListModifiedEventArgs(LinkedListNode<T> node)
            {
                Node = node;
            }
        }

        #region Overridden methods
        public new void AddAfter(LinkedListNode<T> node, LinkedListNode<T> newNode)
        {
            base.AddAfter(node, newNode);
            RaiseNodeAddedEvent(newNode);
        }

        public new LinkedListNode<T> AddAfter(LinkedListNode<T> node, T value)
        {
            LinkedListNode<T> newNode = base.AddAfter(node, value);
            RaiseNodeAddedEvent(newNode);
            return newNode;
        }

        public new void AddBefore(LinkedListNode<T> node, LinkedListNode<T> newNode)
        {
            base.AddBefore(node, newNode);
            RaiseNodeAddedEvent(newNode);
        }

        public new LinkedListNode<T> AddBefore(LinkedListNode<T> node, T value)
        {
            LinkedListNode<T> newNode = base.AddBefore(node, value);
            RaiseNodeAddedEvent(newNode);
            return newNode;
        }

        public new void AddFirst(LinkedListNode<T> node)
        {
            base.AddFirst(node);
            RaiseNodeAddedEvent(node);
        }

        public new LinkedListNode<T> AddFirst(T value)
        {
            LinkedListNode<T> newNode = base.AddFirst(value);
            RaiseNodeAddedEvent(newNode);
            return newNode;
        }

        public new void AddLast(LinkedListNode<T> node)
        {
            base.AddLast(node);
            RaiseNodeAddedEvent(node);
        }

        public new LinkedListNode<T> AddLast(T value)
        {
            LinkedListNode<T> newNode = base.AddLast(value);
            RaiseNodeAddedEvent(newNode);
            return newNode;
        }

        /// <summary>
        /// Removes nodes one at a time from the tail so that each one raises NodeRemoved, in
        /// last-to-first order; an empty list raises nothing.
        /// </summary>
        public new void Clear()
        {
            while (Count > 0)
            {
                RemoveLast();
            }
        }
        
        public new void Remove(LinkedListNode<T> node)
        {
            base.Remove(node);
            RaiseNodeRemovedEvent(node);
        }

        /// <summary>
        /// Removes only the first node whose value matches, as located by Find; it returns false
        /// and raises nothing when no node matches.
        /// </summary>
        public new bool Remove(T value)
        {
            LinkedListNode<T> nodeToBeRemoved = base.Find(value);
            
            if (nodeToBeRemoved != null)
            {
                base.Remove(nodeToBeRemoved);
                RaiseNodeRemovedEvent(nodeToBeRemoved);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The head is captured before removal so the event can still report it; on an empty list
        /// the base call throws before any event is raised.
        /// </summary>
        public new void RemoveFirst()
        {
            LinkedListNode<T> nodeToBeRemoved = this.First;
            base.RemoveFirst();
            RaiseNodeRemovedEvent(nodeToBeRemoved);
        }

        public new void RemoveLast()
        {
            LinkedListNode<T> nodeToBeRemoved = this.Last;
            base.RemoveLast();
            RaiseNodeRemovedEvent(nodeToBeRemoved);
        }

        private void RaiseNodeAddedEvent(LinkedListNode<T> node)
        {
            NodeAdded(this, new LinkedListModifiedEventArgs(node));
        }

        private void RaiseNodeRemovedEvent(LinkedListNode<T> node)
        {
            NodeRemoved(this, new LinkedListModifiedEventArgs(node));
        }
        #endregion
    }

}
