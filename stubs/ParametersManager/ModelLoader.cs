// Stand-in for the framework's ParametersManager data access layer: loads a model from a plain XML description.
namespace ParametersManager.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Enum;
    using ParametersManager.Valorizations.Attributes.Ranges;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>
    /// Loads a model description:
    /// <code>
    /// &lt;Model Id="..."&gt;
    ///   &lt;Enum Id="..."&gt;&lt;Code Id="..." Value="0" Display="..."/&gt;&lt;/Enum&gt;
    ///   &lt;Template Id="..."&gt;any elements&lt;/Template&gt;
    ///   &lt;Configuration Id="..."&gt; Attribute, Parameter, Configuration, Include &lt;/Configuration&gt;
    ///   &lt;Group Id="..."&gt; Attribute, ParameterRef Path="CFG#...|PRM#...", Group, Include &lt;/Group&gt;
    /// &lt;/Model&gt;
    /// </code>
    /// An Attribute has Id, Type (String, Boolean, Double, ListOfStrings, UInt32Enum, Int32Enum, CircularQueueOfPairDouble)
    /// and Value; optionally Enum (or inline Code elements), Min, Max, Allowed (values split with ';'), Scale, Decimals, Step,
    /// Capacity, and Property children (attributes of its own). A Parameter or Configuration with Count="n" is repeated n times,
    /// {n} in its Id taking the numbers 1 to n. Include Template="..." inserts the template's elements, {id} taking the parent's id.
    /// </summary>
    public static class ModelLoader
    {
        /// <summary>Loads a model description file.</summary>
        /// <param name="fileName">The file.</param>
        /// <returns>The model.</returns>
        public static Model Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return Load(document.DocumentElement);
        }

        /// <summary>Loads a model description.</summary>
        /// <param name="root">The Model element.</param>
        /// <returns>The model.</returns>
        public static Model Load(XmlElement root)
        {
            Context context = new Context { Model = new Model(root.GetAttribute("Id")) };
            foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>())
            {
                if (element.Name == "Enum" || element.Name == "Template")
                {
                    (element.Name == "Enum" ? context.Enums : context.Templates)[element.GetAttribute("Id")] = element;
                }
            }

            string modelPath = "MDL#" + context.Model.Id;
            foreach (XmlElement element in Children(root, context, null))
            {
                if (element.Name == "Configuration")
                {
                    context.Model.Configurations.AddRange(LoadConfigurations(element, modelPath, context));
                }
            }

            // Groups list parameters of the configurations: read them once all configurations stand.
            foreach (XmlElement element in Children(root, context, null))
            {
                if (element.Name == "Group")
                {
                    context.Model.Groups.Add(LoadGroup(element, modelPath, context));
                }
            }

            return context.Model;
        }

        private static IEnumerable<IConfiguration> LoadConfigurations(XmlElement element, string parentPath, Context context)
        {
            foreach (string id in Ids(element))
            {
                Configuration configuration = new Configuration(id, parentPath + "|CFG#" + id);
                foreach (XmlElement child in Children(element, context, id))
                {
                    switch (child.Name)
                    {
                        case "Attribute":
                            AddAttribute(configuration, child, context);
                            break;
                        case "Parameter":
                            foreach (string parameterId in Ids(child))
                            {
                                Parameter parameter = new Parameter(parameterId, configuration.Path + "|PRM#" + parameterId);
                                foreach (XmlElement attribute in Children(child, context, parameterId).Where(a => a.Name == "Attribute"))
                                {
                                    AddAttribute(parameter, attribute, context);
                                }

                                configuration.Parameters.Add(parameter);
                            }

                            break;
                        case "Configuration":
                            configuration.SubConfigurations.AddRange(LoadConfigurations(child, configuration.Path, context));
                            break;
                    }
                }

                yield return configuration;
            }
        }

        private static Group LoadGroup(XmlElement element, string parentPath, Context context)
        {
            Group group = new Group(element.GetAttribute("Id"), parentPath + "|GRP#" + element.GetAttribute("Id"));
            foreach (XmlElement child in Children(element, context, group.Id))
            {
                switch (child.Name)
                {
                    case "Attribute":
                        AddAttribute(group, child, context);
                        break;
                    case "ParameterRef":
                        IParameter parameter = FindParameter(context.Model, child.GetAttribute("Path"));
                        if (parameter == null)
                        {
                            throw new XmlException("No parameter at " + child.GetAttribute("Path") + " in model " + context.Model.Id);
                        }

                        group.Parameters.Add(parameter);
                        break;
                    case "Group":
                        group.Subgroups.Add(LoadGroup(child, group.Path, context));
                        break;
                }
            }

            return group;
        }

        private static IParameter FindParameter(Model model, string path)
        {
            string[] steps = path.Split('|');
            IConfiguration configuration = model.GetConfiguration(steps[0].Substring(4));
            for (int i = 1; configuration != null && i < steps.Length - 1; i++)
            {
                configuration = configuration.GetSubConfiguration(steps[i].Substring(4));
            }

            return configuration?.GetParameter(steps[steps.Length - 1].Substring(4));
        }

        private static void AddAttribute(Element owner, XmlElement element, Context context)
        {
            AttributeBase attribute = CreateAttribute(element, context);
            attribute.Path = owner.Path + "|ATB#" + attribute.Id;
            owner.Attributes[attribute.Id] = attribute;
        }

        private static AttributeBase CreateAttribute(XmlElement element, Context context)
        {
            string id = element.GetAttribute("Id");
            string value = element.GetAttribute("Value");
            AttributeBase attribute;
            switch (element.GetAttribute("Type"))
            {
                case "String":
                    attribute = new StringAttribute(id, value);
                    break;
                case "Boolean":
                    attribute = new BooleanAttribute(id, bool.Parse(value));
                    break;
                case "Double":
                    attribute = new DoubleAttribute(id, Number(value, 0));
                    break;
                case "ListOfStrings":
                    attribute = new ListOfStringsAttribute(id, value);
                    break;
                case "UInt32Enum":
                    attribute = WithCodes(new UInt32EnumAttribute(id), element, context, text => uint.Parse(text, CultureInfo.InvariantCulture));
                    break;
                case "Int32Enum":
                    attribute = WithCodes(new Int32EnumAttribute(id), element, context, text => int.Parse(text, CultureInfo.InvariantCulture));
                    break;
                case "CircularQueueOfPairDouble":
                    attribute = new CircularQueueOfPairDoubleAttribute(id, (int)Number(element.GetAttribute("Capacity"), 100000));
                    break;
                default:
                    throw new XmlException("Unknown attribute type " + element.GetAttribute("Type") + " for " + id);
            }

            if (!(attribute is DoubleAttribute || attribute is StringAttribute || attribute is BooleanAttribute || attribute is ListOfStringsAttribute) && value.Length > 0)
            {
                attribute.ChangeFromString(null, value);
            }

            if (element.HasAttribute("Min") || element.HasAttribute("Max"))
            {
                attribute.Range.AllowedValues.Add(new IntervalRange(Number(element.GetAttribute("Min"), double.MinValue), Number(element.GetAttribute("Max"), double.MaxValue)));
            }

            if (element.HasAttribute("Allowed"))
            {
                attribute.Range.AllowedValues.Add(new SetRange(element.GetAttribute("Allowed").Split(';')));
            }

            attribute.Scale = Number(element.GetAttribute("Scale"), 1);
            attribute.Decimals = (int)Number(element.GetAttribute("Decimals"), -1);
            attribute.Step = Number(element.GetAttribute("Step"), 1);
            foreach (XmlElement property in element.ChildNodes.OfType<XmlElement>().Where(p => p.Name == "Property"))
            {
                attribute.AddProperty(CreateAttribute(property, context));
            }

            return attribute;
        }

        private static EnumAttribute<T> WithCodes<T>(EnumAttribute<T> attribute, XmlElement element, Context context, Func<string, T> number)
        {
            XmlElement source = element.HasAttribute("Enum") ? context.Enums[element.GetAttribute("Enum")] : element;
            foreach (XmlElement code in source.ChildNodes.OfType<XmlElement>().Where(c => c.Name == "Code"))
            {
                attribute.AddCode(code.GetAttribute("Id"), number(code.GetAttribute("Value")), code.GetAttribute("Display"));
            }

            return attribute;
        }

        private static IEnumerable<string> Ids(XmlElement element)
        {
            string id = element.GetAttribute("Id");
            if (!element.HasAttribute("Count"))
            {
                return new[] { id };
            }

            return Enumerable.Range(1, int.Parse(element.GetAttribute("Count"), CultureInfo.InvariantCulture))
                .Select(n => id.Replace("{n}", n.ToString(CultureInfo.InvariantCulture)));
        }

        private static IEnumerable<XmlElement> Children(XmlElement element, Context context, string parentId)
        {
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                if (child.Name != "Include")
                {
                    yield return child;
                    continue;
                }

                XmlElement template = (XmlElement)context.Templates[child.GetAttribute("Template")].CloneNode(true);
                foreach (XmlElement templated in template.SelectNodes("descendant-or-self::*").OfType<XmlElement>())
                {
                    foreach (XmlAttribute attribute in templated.Attributes)
                    {
                        attribute.Value = attribute.Value.Replace("{id}", parentId);
                    }
                }

                foreach (XmlElement included in Children(template, context, parentId))
                {
                    yield return included;
                }
            }
        }

        private static double Number(string text, double fallback)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private class Context
        {
            public Model Model { get; set; }

            public Dictionary<string, XmlElement> Enums { get; } = new Dictionary<string, XmlElement>();

            public Dictionary<string, XmlElement> Templates { get; } = new Dictionary<string, XmlElement>();
        }
    }
}
