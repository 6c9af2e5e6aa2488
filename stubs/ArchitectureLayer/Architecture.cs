// Stand-in for the framework's ArchitectureLayer: bricks, functional ports and the kernel that loads the bricks,
// wires their ports by name and runs their lifecycle in order.
namespace ArchitectureLayer.Architecture.Attributes
{
    using System;

    /// <summary>Marks a field that holds a port the brick provides under a name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ProvidedPortAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ProvidedPortAttribute"/> class.</summary>
        /// <param name="name">The port name.</param>
        public ProvidedPortAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>Gets the port name.</summary>
        public string Name { get; }
    }

    /// <summary>Marks a field that the kernel fills with the port provided under a name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ConsumedPortAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ConsumedPortAttribute"/> class.</summary>
        /// <param name="name">The port name.</param>
        public ConsumedPortAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>Gets the port name.</summary>
        public string Name { get; }
    }
}

namespace ArchitectureLayer.Architecture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    using ArchitectureLayer.Architecture.Attributes;

    /// <summary>Executes a service of the host: the arguments, then the results.</summary>
    /// <param name="arguments">The arguments.</param>
    /// <returns>The results.</returns>
    public delegate object[] HostService(params object[] arguments);

    /// <summary>An element that the kernel holds.</summary>
    public interface IArchitectureElement
    {
        /// <summary>Gets the kernel.</summary>
        IKernel Kernel { get; }
    }

    /// <summary>A port a brick provides to other bricks.</summary>
    public interface IFunctionalPort
    {
        /// <summary>Gets the brick that owns the port.</summary>
        IArchitectureElement Owner { get; }

        /// <summary>Releases the port.</summary>
        void Release();
    }

    /// <summary>Base of the ports.</summary>
    public abstract class FunctionalPort : IFunctionalPort
    {
        /// <summary>Initializes a new instance of the <see cref="FunctionalPort"/> class.</summary>
        /// <param name="owner">The owning brick.</param>
        protected FunctionalPort(IArchitectureElement owner)
        {
            this.Owner = owner;
        }

        /// <summary>Gets the owning brick.</summary>
        public IArchitectureElement Owner { get; }

        /// <summary>Releases the port.</summary>
        public void Release()
        {
            this.DoRelease();
        }

        /// <summary>The port's own release.</summary>
        protected abstract void DoRelease();
    }

    /// <summary>Finds the elements the kernel holds.</summary>
    public interface IElementsProvider
    {
        /// <summary>Gets the elements of a type.</summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <returns>The elements, in load order.</returns>
        IList<T> GetElements<T>();
    }

    /// <summary>The host's services: named services and event notification.</summary>
    public interface IServicesManager
    {
        /// <summary>Raised by NotifyEvent.</summary>
        event Action<string, string> EventNotified;

        /// <summary>Registers (or replaces) a service.</summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="service">The service.</param>
        void RegisterService(string serviceId, HostService service);

        /// <summary>Executes a service.</summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="arguments">Its arguments.</param>
        /// <returns>Its results; null when no such service is registered.</returns>
        object[] ExecuteInternalService(string serviceId, params object[] arguments);

        /// <summary>Notifies an event to the host.</summary>
        /// <param name="eventName">The event name.</param>
        /// <param name="data">The event data (XML).</param>
        void NotifyEvent(string eventName, string data);
    }

    /// <summary>The kernel, as the bricks see it.</summary>
    public interface IKernel
    {
        /// <summary>Gets the elements provider.</summary>
        IElementsProvider ElementsProvider { get; }

        /// <summary>Gets the services manager.</summary>
        IServicesManager ServicesManager { get; }

        /// <summary>Gets the absolute data path.</summary>
        /// <returns>The data folder.</returns>
        string GetFullAbsoluteDataPath();

        /// <summary>Gets an absolute path under the data path.</summary>
        /// <param name="domain">A sub-folder, or null.</param>
        /// <param name="relativePath">A relative path.</param>
        /// <returns>The absolute path.</returns>
        string GetFullAbsoluteDataPath(string domain, string relativePath);
    }

    /// <summary>A brick: a plug-in of the framework with its lifecycle.</summary>
    public abstract class Brick : IArchitectureElement
    {
        /// <summary>The kernel that holds the brick.</summary>
        protected IKernel kernel;

        /// <summary>Gets the kernel.</summary>
        public IKernel Kernel
        {
            get { return this.kernel; }
        }

        /// <summary>Called by the kernel: the brick's context.</summary>
        /// <param name="elementContext">The context element.</param>
        protected virtual void OnLoadContext(XmlElement elementContext)
        {
        }

        /// <summary>Called by the kernel: loading, where the brick creates its provided ports.</summary>
        /// <param name="doc">The brick's document.</param>
        protected virtual void Loading(XmlDocument doc)
        {
        }

        /// <summary>Called by the kernel once a consumed port is wired.</summary>
        /// <param name="consumedPortId">The port name.</param>
        /// <param name="initializedFunctionalPort">The port.</param>
        protected virtual void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        /// <summary>Called by the kernel once every port is wired.</summary>
        protected virtual void Initializing()
        {
        }

        /// <summary>Called by the kernel: start.</summary>
        public virtual void Start()
        {
        }

        /// <summary>Called by the kernel after Start: the brick's saved data.</summary>
        /// <param name="dataElement">The data element.</param>
        protected virtual void LoadingData(XmlElement dataElement)
        {
        }

        /// <summary>Called by the kernel: save the brick's data.</summary>
        /// <param name="savedDataElement">The element to fill.</param>
        protected virtual void Saving(XmlElement savedDataElement)
        {
        }

        /// <summary>Called by the kernel: stop.</summary>
        public virtual void Stop()
        {
        }

        /// <summary>Called by the kernel before the release.</summary>
        public virtual void BeforeRelease()
        {
        }

        /// <summary>Called by the kernel when a consumed port goes.</summary>
        /// <param name="consumedPortId">The port name.</param>
        /// <param name="releasingFunctionalPort">The port.</param>
        protected virtual void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        /// <summary>Called by the kernel: release.</summary>
        protected virtual void Releasing()
        {
        }

        /// <summary>Called when a domain's informations change.</summary>
        /// <param name="domainId">The domain.</param>
        /// <param name="addedInformations">Added informations.</param>
        /// <param name="removedInformations">Removed informations.</param>
        protected virtual void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        /// <summary>Called when a remote domain comes.</summary>
        /// <param name="addedRemoteDomainId">The domain.</param>
        /// <param name="addedRemoteDomainInformationsList">Its informations.</param>
        protected virtual void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        /// <summary>Called when a remote domain goes.</summary>
        /// <param name="removedRemoteDomainId">The domain.</param>
        protected virtual void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        internal void Attach(IKernel owner)
        {
            this.kernel = owner;
        }

        internal void RunLoadContext(XmlElement context)
        {
            this.OnLoadContext(context);
        }

        internal void RunLoading()
        {
            this.Loading(new XmlDocument());
        }

        internal void RunPortInitialized(string name, IFunctionalPort port)
        {
            this.PortInitialized(name, port);
        }

        internal void RunInitializing()
        {
            this.Initializing();
        }

        internal void RunLoadingData()
        {
            this.LoadingData(new XmlDocument().CreateElement("Data"));
        }

        internal void RunRelease()
        {
            this.Releasing();
        }
    }

    /// <summary>
    /// The kernel: holds the bricks, wires consumed ports to the ports provided under the same name, and runs each
    /// brick's lifecycle: OnLoadContext and Loading, port wiring (PortInitialized), Initializing, Start, LoadingData.
    /// </summary>
    public class Kernel : IKernel, IElementsProvider, IServicesManager
    {
        private readonly List<Brick> bricks = new List<Brick>();
        private readonly Dictionary<string, HostService> services = new Dictionary<string, HostService>();
        private readonly string dataPath;

        /// <summary>Initializes a new instance of the <see cref="Kernel"/> class.</summary>
        /// <param name="dataPath">The data folder.</param>
        public Kernel(string dataPath)
        {
            this.dataPath = dataPath;
        }

        /// <summary>Raised by NotifyEvent.</summary>
        public event Action<string, string> EventNotified;

        /// <summary>Gets the elements provider.</summary>
        public IElementsProvider ElementsProvider
        {
            get { return this; }
        }

        /// <summary>Gets the services manager.</summary>
        public IServicesManager ServicesManager
        {
            get { return this; }
        }

        /// <summary>Adds a brick.</summary>
        /// <param name="brick">The brick.</param>
        public void Add(Brick brick)
        {
            brick.Attach(this);
            this.bricks.Add(brick);
        }

        /// <summary>Runs the lifecycle of every brick, in order.</summary>
        public void Start()
        {
            foreach (Brick brick in this.bricks)
            {
                brick.RunLoadContext(new XmlDocument().CreateElement("Context"));
                brick.RunLoading();
            }

            Dictionary<string, object> provided = new Dictionary<string, object>();
            foreach (Brick brick in this.bricks)
            {
                foreach (FieldInfo field in PortFields<ProvidedPortAttribute>(brick))
                {
                    provided[field.GetCustomAttribute<ProvidedPortAttribute>().Name] = field.GetValue(brick);
                }
            }

            foreach (Brick brick in this.bricks)
            {
                foreach (FieldInfo field in PortFields<ConsumedPortAttribute>(brick))
                {
                    object port;
                    string name = field.GetCustomAttribute<ConsumedPortAttribute>().Name;
                    if (provided.TryGetValue(name, out port) && field.FieldType.IsInstanceOfType(port))
                    {
                        field.SetValue(brick, port);
                        brick.RunPortInitialized(name, port as IFunctionalPort);
                    }
                }
            }

            this.bricks.ForEach(b => b.RunInitializing());
            this.bricks.ForEach(b => b.Start());
            this.bricks.ForEach(b => b.RunLoadingData());
        }

        /// <summary>Stops and releases every brick.</summary>
        public void Stop()
        {
            this.bricks.ForEach(b => b.Stop());
            this.bricks.ForEach(b => b.BeforeRelease());
            this.bricks.ForEach(b => b.RunRelease());
        }

        /// <summary>Gets the bricks of a type.</summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <returns>The bricks.</returns>
        public IList<T> GetElements<T>()
        {
            return this.bricks.OfType<T>().ToList();
        }

        /// <summary>Gets the data folder.</summary>
        /// <returns>The data folder.</returns>
        public string GetFullAbsoluteDataPath()
        {
            return this.dataPath;
        }

        /// <summary>Gets a path under the data folder.</summary>
        /// <param name="domain">A sub-folder, or null.</param>
        /// <param name="relativePath">A relative path.</param>
        /// <returns>The absolute path.</returns>
        public string GetFullAbsoluteDataPath(string domain, string relativePath)
        {
            return Path.Combine(this.dataPath, domain ?? string.Empty, relativePath ?? string.Empty);
        }

        /// <summary>Registers (or replaces) a service.</summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="service">The service.</param>
        public void RegisterService(string serviceId, HostService service)
        {
            this.services[serviceId] = service;
        }

        /// <summary>Executes a service.</summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="arguments">Its arguments.</param>
        /// <returns>Its results; null when no such service is registered.</returns>
        public object[] ExecuteInternalService(string serviceId, params object[] arguments)
        {
            HostService service;
            return this.services.TryGetValue(serviceId, out service) ? service(arguments) : null;
        }

        /// <summary>Notifies an event.</summary>
        /// <param name="eventName">The event name.</param>
        /// <param name="data">The event data.</param>
        public void NotifyEvent(string eventName, string data)
        {
            this.EventNotified?.Invoke(eventName, data);
        }

        private static IEnumerable<FieldInfo> PortFields<T>(Brick brick)
            where T : Attribute
        {
            return brick.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.GetCustomAttribute<T>() != null);
        }
    }
}
