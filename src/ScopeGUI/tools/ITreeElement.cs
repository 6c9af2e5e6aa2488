using System.Collections.Generic;

namespace ScopeGUI.tools {

    /// <summary>
    /// Represents a new Child added to the tree.
    /// </summary>
    /// <param name="parent">The ITreeElement Parent that added a new one as Child</param>
    /// <param name="child">The ITreeElement that was added as Child to passed Parent</param>
    public delegate void BeforeChildAdded(ITreeElement parent, ITreeElement child);

    /// <summary>
    /// Represents a Child removed from the tree.
    /// </summary>
    /// <param name="parent">The ITreeElement Parent that removed one Child</param>
    /// <param name="child">The ITreeElement that was removed from the Children</param>
    public delegate void BeforeChildRemoved(ITreeElement parent, ITreeElement child);

    /// <summary>
    /// Represents all Children removed or cleared from the tree.
    /// </summary>
    /// <param name="parent">All Children will be removed from this Father</param>
    public delegate void BeforeAllChildsRemoved(ITreeElement parent);
    /// <summary>
    /// Represents a new Child added to the tree.
    /// </summary>
    /// <param name="parent">The ITreeElement Parent that added a new one as Child</param>
    /// <param name="childId">The Id that was added as Child to passed Parent</param>
    public delegate void ChildAdded(ITreeElement parent, string childId);

    /// <summary>
    /// Represents a Child removed from the tree.
    /// </summary>
    /// <param name="parent">The ITreeElement Parent that removed one Child</param>
    /// <param name="childId">The Id that was removed from the Children</param>
    public delegate void ChildRemoved(ITreeElement parent, string childId);

    /// <summary>
    /// Represents all Children removed or cleared from the tree.
    /// </summary>
    /// <param name="parent">All Children will be removed from this Father's Id</param>
    public delegate void AllChildsRemoved(ITreeElement parent);

    /// <summary>
    /// Represents TreeElements that can contain children and 
    /// store an association with a value
    /// </summary>
    public interface ITreeElement {
        /// <summary> Event called whenever a child is about to be added to the tree </summary>
        event BeforeChildAdded OnBeforeChildAdded;

        /// <summary> Event called whenever a child is about to be removed from the tree </summary>
        event BeforeChildRemoved OnBeforeChildRemoved;

        /// <summary> Event called whenever all children are about to be removed from the tree </summary>
        event BeforeAllChildsRemoved OnBeforeAllChildsRemoved;

        /// <summary> Event called whenever a child was added to the tree </summary>
        event ChildAdded OnChildAdded;
        /// <summary> Event called whenever a child was removed to the tree </summary>
        event ChildRemoved OnChildRemoved;
        /// <summary>
        /// Event called whenever all childs are removed from the tree
        /// </summary>
        event AllChildsRemoved OnAllChildsRemoved;
        /// <summary>
        /// Returns this ITreeElement Id
        /// </summary>
        string Id {
            // Only a getter is declared, so code holding an ITreeElement cannot rename an element.
            // AddChild and RemoveChild work with the elementId passed to them, and nothing here
            // requires that key to equal the child's Id.
            get;
        }

        /// <summary>
        /// Represents the Parent of this TreeElement model
        /// </summary>
        ITreeElement Parent { get; set; }

        /// <summary>
        /// Represents the Element binded to this model
        /// </summary>
        object Element { get; set; }

        /// <summary>
        /// Sets an Element to this object
        /// </summary>
        /// <param name="elementId">The Element Id</param>
        /// <param name="elementObj">The Element to add</param>
        void SetElement(string elementId, object elementObj);

        /// <summary>
        /// Returns the Child that holds this element Id
        /// </summary>
        /// <param name="elementId">The Element's Id</param>
        /// <returns>The Element of that Id and his parents</returns>
        ITreeElement GetChild(string elementId);

        /// <summary>
        /// Returns the Dictionary that holds the Childs of this element
        /// </summary>
        /// <returns>The TreeElement's children</returns>
        IDictionary<string, ITreeElement> GetChilds();

        /// <summary>
        /// Adds a Child to this element.
        /// </summary>
        /// <param name="elementId">Element identifier</param>
        /// <param name="treeElement">The actual TreeElement Child</param>
        /// <returns>True or False whether the Tree was Added Successfully or not</returns>
        bool AddChild(string elementId, ITreeElement treeElement);

        /// <summary>
        /// Removes a child from the parent element (this);
        /// </summary>
        /// <param name="elementId">Element's identifier</param>
        /// <returns>True if was successfully removed. False otherwise.</returns>
        bool RemoveChild(string elementId);

        /// <summary>
        /// Removes or clears all Child Elements
        /// </summary>
        void RemoveAllChilds();
    }
}
