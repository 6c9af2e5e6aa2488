// Stand-in for the framework's ParametersManager model tree: models, configurations, groups and parameters.
// A parameter lives in a configuration; groups list parameters of the configurations, so its Path is its configuration path.
namespace ParametersManager.Valorizations.Parameters
{
    using System.Collections.Generic;

    using ParametersManager.Valorizations.Attributes;

    /// <summary>A parameter: a set of attributes.</summary>
    public interface IParameter
    {
        /// <summary>Gets the id.</summary>
        string Id { get; }

        /// <summary>Gets the path, such as MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Speed.</summary>
        string Path { get; }

        /// <summary>Gets an attribute.</summary>
        /// <param name="id">The attribute id.</param>
        /// <returns>The attribute, or null.</returns>
        IAttribute GetAttribute(string id);
    }

    /// <summary>An element of a model that holds attributes.</summary>
    public class Element
    {
        private readonly Dictionary<string, IAttribute> attributes = new Dictionary<string, IAttribute>();

        /// <summary>Initializes a new instance of the <see cref="Element"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="path">The path.</param>
        public Element(string id, string path)
        {
            this.Id = id;
            this.Path = path;
        }

        /// <summary>Gets the id.</summary>
        public string Id { get; }

        /// <summary>Gets the path.</summary>
        public string Path { get; }

        /// <summary>Gets the attributes, by id.</summary>
        public IDictionary<string, IAttribute> Attributes
        {
            get { return this.attributes; }
        }

        /// <summary>Gets an attribute.</summary>
        /// <param name="id">The attribute id.</param>
        /// <returns>The attribute, or null.</returns>
        public IAttribute GetAttribute(string id)
        {
            IAttribute attribute;
            return id != null && this.attributes.TryGetValue(id, out attribute) ? attribute : null;
        }
    }

    /// <summary>A parameter.</summary>
    public class Parameter : Element, IParameter
    {
        /// <summary>Initializes a new instance of the <see cref="Parameter"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="path">The path.</param>
        public Parameter(string id, string path)
            : base(id, path)
        {
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    using System.Collections.Generic;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>A configuration: attributes, parameters and sub-configurations.</summary>
    public interface IConfiguration
    {
        /// <summary>Gets the id.</summary>
        string Id { get; }

        /// <summary>Gets the path.</summary>
        string Path { get; }

        /// <summary>Gets an attribute.</summary>
        /// <param name="id">The attribute id.</param>
        /// <returns>The attribute, or null.</returns>
        IAttribute GetAttribute(string id);

        /// <summary>Gets a parameter.</summary>
        /// <param name="id">The parameter id.</param>
        /// <returns>The parameter, or null.</returns>
        IParameter GetParameter(string id);

        /// <summary>Gets the parameters, in order.</summary>
        /// <returns>The parameters.</returns>
        IList<IParameter> GetParameters();

        /// <summary>Gets a sub-configuration.</summary>
        /// <param name="id">The sub-configuration id.</param>
        /// <returns>The sub-configuration, or null.</returns>
        IConfiguration GetSubConfiguration(string id);

        /// <summary>Gets the sub-configurations, in order.</summary>
        /// <returns>The sub-configurations.</returns>
        IList<IConfiguration> GetSubConfigurations();
    }

    /// <summary>A configuration.</summary>
    public class Configuration : Element, IConfiguration
    {
        /// <summary>Initializes a new instance of the <see cref="Configuration"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="path">The path.</param>
        public Configuration(string id, string path)
            : base(id, path)
        {
        }

        /// <summary>Gets the parameters.</summary>
        public List<IParameter> Parameters { get; } = new List<IParameter>();

        /// <summary>Gets the sub-configurations.</summary>
        public List<IConfiguration> SubConfigurations { get; } = new List<IConfiguration>();

        /// <summary>Gets a parameter.</summary>
        /// <param name="id">The parameter id.</param>
        /// <returns>The parameter, or null.</returns>
        public IParameter GetParameter(string id)
        {
            return this.Parameters.Find(p => p.Id == id);
        }

        /// <summary>Gets the parameters.</summary>
        /// <returns>The parameters.</returns>
        public IList<IParameter> GetParameters()
        {
            return this.Parameters.AsReadOnly();
        }

        /// <summary>Gets a sub-configuration.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The sub-configuration, or null.</returns>
        public IConfiguration GetSubConfiguration(string id)
        {
            return this.SubConfigurations.Find(c => c.Id == id);
        }

        /// <summary>Gets the sub-configurations.</summary>
        /// <returns>The sub-configurations.</returns>
        public IList<IConfiguration> GetSubConfigurations()
        {
            return this.SubConfigurations.AsReadOnly();
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    using System.Collections.Generic;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>A group: attributes, sub-groups, and a list of parameters of the model's configurations.</summary>
    public interface IGroup
    {
        /// <summary>Gets the id.</summary>
        string Id { get; }

        /// <summary>Gets an attribute.</summary>
        /// <param name="id">The attribute id.</param>
        /// <returns>The attribute, or null.</returns>
        IAttribute GetAttribute(string id);

        /// <summary>Gets the listed parameters, in order.</summary>
        /// <returns>The parameters.</returns>
        IList<IParameter> GetParameters();

        /// <summary>Gets a sub-group.</summary>
        /// <param name="id">The sub-group id.</param>
        /// <returns>The sub-group, or null.</returns>
        IGroup GetSubgroup(string id);

        /// <summary>Gets the sub-groups, in order.</summary>
        /// <returns>The sub-groups.</returns>
        IList<IGroup> GetSubgroups();
    }

    /// <summary>A group.</summary>
    public class Group : Element, IGroup
    {
        /// <summary>Initializes a new instance of the <see cref="Group"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="path">The path.</param>
        public Group(string id, string path)
            : base(id, path)
        {
        }

        /// <summary>Gets the listed parameters.</summary>
        public List<IParameter> Parameters { get; } = new List<IParameter>();

        /// <summary>Gets the sub-groups.</summary>
        public List<IGroup> Subgroups { get; } = new List<IGroup>();

        /// <summary>Gets the listed parameters.</summary>
        /// <returns>The parameters.</returns>
        public IList<IParameter> GetParameters()
        {
            return this.Parameters.AsReadOnly();
        }

        /// <summary>Gets a sub-group.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The sub-group, or null.</returns>
        public IGroup GetSubgroup(string id)
        {
            return this.Subgroups.Find(g => g.Id == id);
        }

        /// <summary>Gets the sub-groups.</summary>
        /// <returns>The sub-groups.</returns>
        public IList<IGroup> GetSubgroups()
        {
            return this.Subgroups.AsReadOnly();
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    using System.Collections.Generic;

    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;

    /// <summary>A parameters model: configurations and groups.</summary>
    public interface IModel
    {
        /// <summary>Gets the id.</summary>
        string Id { get; }

        /// <summary>Gets a top configuration.</summary>
        /// <param name="id">The configuration id.</param>
        /// <returns>The configuration, or null.</returns>
        IConfiguration GetConfiguration(string id);

        /// <summary>Gets a top group.</summary>
        /// <param name="id">The group id.</param>
        /// <returns>The group, or null.</returns>
        IGroup GetGroup(string id);
    }

    /// <summary>A parameters model.</summary>
    public class Model : IModel
    {
        /// <summary>Initializes a new instance of the <see cref="Model"/> class.</summary>
        /// <param name="id">The id.</param>
        public Model(string id)
        {
            this.Id = id;
        }

        /// <summary>Gets the id.</summary>
        public string Id { get; }

        /// <summary>Gets the top configurations.</summary>
        public List<IConfiguration> Configurations { get; } = new List<IConfiguration>();

        /// <summary>Gets the top groups.</summary>
        public List<IGroup> Groups { get; } = new List<IGroup>();

        /// <summary>Gets a top configuration.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The configuration, or null.</returns>
        public IConfiguration GetConfiguration(string id)
        {
            return this.Configurations.Find(c => c.Id == id);
        }

        /// <summary>Gets a top group.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The group, or null.</returns>
        public IGroup GetGroup(string id)
        {
            return this.Groups.Find(g => g.Id == id);
        }
    }
}

namespace ParametersManager.Architecture
{
    using System.Collections.Generic;
    using System.Linq;

    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>The port of a parameters manager.</summary>
    public interface IParametersManagerPort
    {
        /// <summary>Gets a model.</summary>
        /// <param name="name">The model name.</param>
        /// <returns>The model, or null.</returns>
        IModel GetModel(string name);

        /// <summary>Gets an element from its path, such as MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The model, configuration, group, parameter or attribute; null when the path leads nowhere.</returns>
        object GetElement(string path);
    }

    /// <summary>A parameters manager holding models.</summary>
    public class ParametersManagerPort : IParametersManagerPort
    {
        private readonly Dictionary<string, IModel> models = new Dictionary<string, IModel>();

        /// <summary>Adds a model.</summary>
        /// <param name="model">The model.</param>
        public void AddModel(IModel model)
        {
            this.models[model.Id] = model;
        }

        /// <summary>Gets a model.</summary>
        /// <param name="name">The model name.</param>
        /// <returns>The model, or null.</returns>
        public IModel GetModel(string name)
        {
            IModel model;
            return name != null && this.models.TryGetValue(name, out model) ? model : null;
        }

        /// <summary>Gets an element from its path.</summary>
        /// <param name="path">The path: MDL#, then CFG#, GRP#, PRM# and ATB# steps, split with '|'.</param>
        /// <returns>The element, or null.</returns>
        public object GetElement(string path)
        {
            object current = null;
            foreach (string step in (path ?? string.Empty).Split('|'))
            {
                string id = step.Length > 4 ? step.Substring(4) : string.Empty;
                IModel model = current as IModel;
                IConfiguration configuration = current as IConfiguration;
                IGroup group = current as IGroup;
                switch (step.Substring(0, System.Math.Min(4, step.Length)))
                {
                    case "MDL#":
                        current = current == null ? this.GetModel(id) : null;
                        break;
                    case "CFG#":
                        current = model != null ? model.GetConfiguration(id) : configuration?.GetSubConfiguration(id);
                        break;
                    case "GRP#":
                        current = model != null ? model.GetGroup(id) : group?.GetSubgroup(id);
                        break;
                    case "PRM#":
                        current = configuration != null ? configuration.GetParameter(id) : group?.GetParameters().FirstOrDefault(p => p.Id == id);
                        break;
                    case "ATB#":
                        current = (current as Element)?.GetAttribute(id);
                        break;
                    default:
                        current = null;
                        break;
                }

                if (current == null)
                {
                    return null;
                }
            }

            return current;
        }
    }
}
