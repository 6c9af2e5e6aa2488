namespace ScopeGUI
{
    using System.Collections.Generic;
    using ParametersManager.DataAccessLayer;

    /// <summary>
    /// A class to maintain relationship between the inherited and non-inherited parameters associated with a device.
    /// </summary>
    public class DeviceParameter : IDeviceParameter
    {
        /// <summary>
        /// The parameters of a device in tabular format
        /// </summary>
        private readonly List<ParameterInfo> element;

        /// <summary>
        /// The immediate children of this device parameter
        /// </summary>
        protected Dictionary<string, IDeviceParameter> childs;

        /// <summary>
        /// The immediate parent of this device parameter
        /// </summary>
        protected IDeviceParameter parent;

        /// <summary>
        /// The unique identification
        /// </summary>
        protected string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceParameter" /> class. 
        /// </summary>
        /// <param name="theId">The device parameter identification</param>
        /// <param name="theObject">Parameter information</param>
        public DeviceParameter(string theId, List<ParameterInfo> theObject)
        {
            // The list is kept by reference, not copied, so changes the caller makes to theObject
            // later show through Element.
            this.element = theObject;
            this.id = theId;
            this.parent = null;
            // Parent starts null, so a node counts as a root until another node's AddChild takes
            // it.
            this.childs = new Dictionary<string, IDeviceParameter>();
        }

        /// <summary>
        /// Gets the parameter of the device
        /// </summary>
        public List<ParameterInfo> Element
        {
            get
            {
                return this.element;
            }
        }

        /// <summary>
        /// Gets device parameter identification
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Gets or sets device parameter parent
        /// </summary>
        public IDeviceParameter Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// get a child 
        /// </summary>
        /// <param name="theId">Child id</param>
        /// <returns>Returns device paramter child</returns>
        public IDeviceParameter GetChild(string theId)
        {
            // An unknown id gives null instead of the KeyNotFoundException the indexer would
            // throw; a null id still throws.
            return this.childs.ContainsKey(theId) ? this.childs[theId] : null;
        }

        /// <summary>
        /// get all childs
        /// </summary>
        /// <returns>Device paramerter childs</returns>
        public Dictionary<string, IDeviceParameter> GetChilds()
        {
            // This is the live dictionary, so entries added through it skip AddChild and their
            // Parent is never set.
            return this.childs;
        }

        /// <summary>
        /// Adds a child element to this device parameter.
        /// </summary>
        /// <param name="theObject">The child to be added</param>
        /// <returns>true if added, false if it is already present</returns>
        public bool AddChild(IDeviceParameter theObject)
        {
            string id = theObject.Id;
            // Ids are unique per parent. On a duplicate, the passed object is not stored and its
            // Parent is left unchanged.
            if (!this.childs.ContainsKey(id))
            {
                theObject.Parent = this;
                this.childs.Add(id, theObject);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes a child element of this device parameter.
        /// </summary>
        /// <param name="theId">The child identification</param>
        /// <returns>true if the child is removed else false</returns>
        public bool RemoveChild(string theId)
        {
            // The removed child's Parent still refers to this node afterwards.
            return this.childs.Remove(theId);
        }

        /// <summary>
        /// Removes all the child elements of this device parameter.
        /// </summary>
        public void RemoveAllChild()
        {
            // Empties subtrees depth-first before this level is cleared. Leaf children are
            // skipped, and Parent links are never reset.
            foreach (IDeviceParameter item in this.childs.Values)
            {
                if (item.GetChilds().Count > 0)
                {
                    item.RemoveAllChild();
                    item.GetChilds().Clear();
                }
            }

            this.childs.Clear();
        }
    }
}
