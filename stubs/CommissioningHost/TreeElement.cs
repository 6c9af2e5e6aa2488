// Stand-in for the commissioning framework's device tree: each element holds a device's parameters manager.
namespace CommissioningHost
{
    using System.Collections.Generic;

    using ScopeGUI.tools;

    /// <summary>An element of the device tree: a device (id "label,device name") and its sub-devices.</summary>
    public class TreeElement : ITreeElement
    {
        private readonly Dictionary<string, ITreeElement> children = new Dictionary<string, ITreeElement>();

        /// <summary>Initializes a new instance of the <see cref="TreeElement"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="element">The device's parameters manager.</param>
        public TreeElement(string id, object element)
        {
            this.Id = id;
            this.Element = element;
        }

        /// <summary>Raised before a child is added.</summary>
        public event BeforeChildAdded OnBeforeChildAdded;

        /// <summary>Raised before a child is removed.</summary>
        public event BeforeChildRemoved OnBeforeChildRemoved;

        /// <summary>Raised before all children are removed.</summary>
        public event BeforeAllChildsRemoved OnBeforeAllChildsRemoved;

        /// <summary>Raised once a child is added.</summary>
        public event ChildAdded OnChildAdded;

        /// <summary>Raised once a child is removed.</summary>
        public event ChildRemoved OnChildRemoved;

        /// <summary>Raised once all children are removed.</summary>
        public event AllChildsRemoved OnAllChildsRemoved;

        /// <summary>Gets the id.</summary>
        public string Id { get; }

        /// <summary>Gets or sets the parent.</summary>
        public ITreeElement Parent { get; set; }

        /// <summary>Gets or sets the device's parameters manager.</summary>
        public object Element { get; set; }

        /// <summary>Sets the element.</summary>
        /// <param name="elementId">Not used: the id stays.</param>
        /// <param name="elementObj">The element.</param>
        public void SetElement(string elementId, object elementObj)
        {
            this.Element = elementObj;
        }

        /// <summary>Gets a child.</summary>
        /// <param name="elementId">The child id.</param>
        /// <returns>The child, or null.</returns>
        public ITreeElement GetChild(string elementId)
        {
            ITreeElement child;
            return this.children.TryGetValue(elementId, out child) ? child : null;
        }

        /// <summary>Gets the children.</summary>
        /// <returns>The children by id.</returns>
        public IDictionary<string, ITreeElement> GetChilds()
        {
            return this.children;
        }

        /// <summary>Adds a child.</summary>
        /// <param name="elementId">The child id.</param>
        /// <param name="treeElement">The child.</param>
        /// <returns>False when the id is taken.</returns>
        public bool AddChild(string elementId, ITreeElement treeElement)
        {
            if (this.children.ContainsKey(elementId))
            {
                return false;
            }

            this.OnBeforeChildAdded?.Invoke(this, treeElement);
            treeElement.Parent = this;
            this.children.Add(elementId, treeElement);
            this.OnChildAdded?.Invoke(this, elementId);
            return true;
        }

        /// <summary>Removes a child.</summary>
        /// <param name="elementId">The child id.</param>
        /// <returns>False when there is no such child.</returns>
        public bool RemoveChild(string elementId)
        {
            ITreeElement child = this.GetChild(elementId);
            if (child == null)
            {
                return false;
            }

            this.OnBeforeChildRemoved?.Invoke(this, child);
            this.children.Remove(elementId);
            this.OnChildRemoved?.Invoke(this, elementId);
            return true;
        }

        /// <summary>Removes all children.</summary>
        public void RemoveAllChilds()
        {
            this.OnBeforeAllChildsRemoved?.Invoke(this);
            this.children.Clear();
            this.OnAllChildsRemoved?.Invoke(this);
        }
    }
}
