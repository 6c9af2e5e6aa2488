// Stand-in for the framework's ParametersManager attributes (the values of a parameters model).
// Only the members that ScopeGUI and the drive stand-in call; values, properties and change events are real.
namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// The data type of an attribute.
    /// </summary>
    public interface IDataType
    {
        /// <summary>Gets the type name (String, Boolean, Double, ...).</summary>
        string Name { get; }
    }

    /// <summary>
    /// A named data type.
    /// </summary>
    public class DataType : IDataType
    {
        /// <summary>Initializes a new instance of the <see cref="DataType"/> class.</summary>
        /// <param name="name">The type name.</param>
        public DataType(string name)
        {
            this.Name = name;
        }

        /// <summary>Gets the type name.</summary>
        public string Name { get; }
    }
}

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    using System.Collections.Generic;

    /// <summary>A range of values.</summary>
    public interface IValueRange
    {
        /// <summary>Tells whether the value lies in the range.</summary>
        /// <param name="value">The raw value.</param>
        /// <returns>True when it does.</returns>
        bool Contains(string value);
    }

    /// <summary>A range given as a set of values.</summary>
    public interface ISetRange : IValueRange
    {
        /// <summary>Gets the values of the set.</summary>
        List<object> Values { get; }
    }

    /// <summary>The allowed and forbidden values of an attribute.</summary>
    public class Range
    {
        /// <summary>Gets the allowed ranges (none: every value).</summary>
        public List<IValueRange> AllowedValues { get; } = new List<IValueRange>();

        /// <summary>Gets the forbidden ranges.</summary>
        public List<IValueRange> ForbiddenValues { get; } = new List<IValueRange>();

        /// <summary>Tells whether a raw value is allowed.</summary>
        /// <param name="value">The raw value.</param>
        /// <returns>True when it is in an allowed range and in no forbidden one.</returns>
        public bool Contains(string value)
        {
            return (this.AllowedValues.Count == 0 || this.AllowedValues.Exists(r => r.Contains(value)))
                && !this.ForbiddenValues.Exists(r => r.Contains(value));
        }
    }

    /// <summary>A set of values.</summary>
    public class SetRange : ISetRange
    {
        /// <summary>Initializes a new instance of the <see cref="SetRange"/> class.</summary>
        /// <param name="values">The values.</param>
        public SetRange(IEnumerable<object> values)
        {
            this.Values = new List<object>(values);
        }

        /// <summary>Gets the values.</summary>
        public List<object> Values { get; }

        /// <summary>Tells whether the value is in the set.</summary>
        /// <param name="value">The raw value.</param>
        /// <returns>True when it is.</returns>
        public bool Contains(string value)
        {
            return this.Values.Exists(v => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) == value);
        }
    }

    /// <summary>A closed interval of numbers.</summary>
    public class IntervalRange : IValueRange
    {
        /// <summary>Initializes a new instance of the <see cref="IntervalRange"/> class.</summary>
        /// <param name="min">The lower bound.</param>
        /// <param name="max">The upper bound.</param>
        public IntervalRange(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }

        /// <summary>Gets the lower bound.</summary>
        public double Min { get; }

        /// <summary>Gets the upper bound.</summary>
        public double Max { get; }

        /// <summary>Tells whether the value lies in the interval.</summary>
        /// <param name="value">The raw value.</param>
        /// <returns>True when it does.</returns>
        public bool Contains(string value)
        {
            double number;
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
                && number >= this.Min && number <= this.Max;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.ValuesType
{
    using System.Collections.Generic;

    /// <summary>An attribute whose values are codes with displayed values.</summary>
    public interface IEnumerableAttribute : Attributes.IAttribute
    {
        /// <summary>Gets the codes, in order.</summary>
        IList<string> Codes { get; }

        /// <summary>Gets the displayed value of a code.</summary>
        /// <param name="code">The code.</param>
        /// <returns>The displayed value, or the code when it has none.</returns>
        string GetDisplayedValueFromCode(string code);
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes.Ranges;

    /// <summary>Raised when an attribute's value changes or is cleared.</summary>
    /// <param name="sender">Who changed it.</param>
    /// <param name="attribute">The attribute.</param>
    public delegate void AttributeChangedEventHandler(object sender, IAttribute attribute);

    /// <summary>An attribute of a configuration, parameter or group.</summary>
    public interface IAttribute
    {
        /// <summary>Gets the id.</summary>
        string Id { get; }

        /// <summary>Gets the path (parent path, then ATB#id).</summary>
        string Path { get; }

        /// <summary>Gets the data type.</summary>
        IDataType DataType { get; }

        /// <summary>Gets the allowed and forbidden values.</summary>
        Range Range { get; }

        /// <summary>Raised when the value changes.</summary>
        event AttributeChangedEventHandler ValueChanged;

        /// <summary>Gets the raw value as a string.</summary>
        /// <returns>The value.</returns>
        string AsString();

        /// <summary>Gets the value as a boolean.</summary>
        /// <returns>The value.</returns>
        bool AsBoolean();

        /// <summary>Gets the value as an object.</summary>
        /// <returns>The value.</returns>
        object AsObject();

        /// <summary>Gets the displayed value.</summary>
        /// <returns>The value.</returns>
        string AsDisplayedValue();

        /// <summary>Changes the value from its raw string.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The raw string.</param>
        /// <returns>True when the value was taken.</returns>
        bool ChangeFromString(object sender, string value);

        /// <summary>Changes the value from its displayed string.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The displayed string.</param>
        /// <returns>True when the value was taken.</returns>
        bool ChangeFromDisplayedString(object sender, string value);
    }

    /// <summary>An attribute that carries properties (attributes of its own, such as Enable).</summary>
    public interface IExtendedAttribute : IAttribute
    {
        /// <summary>Gets a property.</summary>
        /// <param name="id">The property id.</param>
        /// <returns>The property, or null.</returns>
        IAttribute GetProperty(string id);
    }

    /// <summary>
    /// Common part of all attributes: id, path, properties, range, display format and change events.
    /// </summary>
    public abstract class AttributeBase : IExtendedAttribute
    {
        private readonly Dictionary<string, IAttribute> properties = new Dictionary<string, IAttribute>();

        /// <summary>Initializes a new instance of the <see cref="AttributeBase"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="typeName">The data type name.</param>
        protected AttributeBase(string id, string typeName)
        {
            this.Id = id;
            this.DataType = new DataType(typeName);
        }

        /// <summary>Raised when the value changes.</summary>
        public event AttributeChangedEventHandler ValueChanged;

        /// <summary>Gets the id.</summary>
        public string Id { get; }

        /// <summary>Gets or sets the path.</summary>
        public string Path { get; set; }

        /// <summary>Gets the data type.</summary>
        public IDataType DataType { get; }

        /// <summary>Gets the allowed and forbidden values.</summary>
        public Range Range { get; } = new Range();

        /// <summary>Gets or sets the factor from the raw value to the edited value.</summary>
        public double Scale { get; set; } = 1;

        /// <summary>Gets or sets the decimals of the edited value (-1: as it comes).</summary>
        public int Decimals { get; set; } = -1;

        /// <summary>Gets or sets the step of the edited value.</summary>
        public double Step { get; set; } = 1;

        /// <summary>Adds a property.</summary>
        /// <param name="property">The property.</param>
        public void AddProperty(IAttribute property)
        {
            this.properties[property.Id] = property;
        }

        /// <summary>Gets a property.</summary>
        /// <param name="id">The property id.</param>
        /// <returns>The property, or null.</returns>
        public IAttribute GetProperty(string id)
        {
            IAttribute property;
            return this.properties.TryGetValue(id, out property) ? property : null;
        }

        /// <summary>Gets the raw value as a string.</summary>
        /// <returns>The value.</returns>
        public abstract string AsString();

        /// <summary>Gets the value as an object.</summary>
        /// <returns>The value.</returns>
        public abstract object AsObject();

        /// <summary>Changes the value from its raw string.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The raw string.</param>
        /// <returns>True when the value was taken.</returns>
        public abstract bool ChangeFromString(object sender, string value);

        /// <summary>Gets the value as a boolean.</summary>
        /// <returns>The value.</returns>
        public virtual bool AsBoolean()
        {
            bool result;
            return bool.TryParse(this.AsString(), out result) && result;
        }

        /// <summary>Gets the displayed value.</summary>
        /// <returns>The value.</returns>
        public virtual string AsDisplayedValue()
        {
            return this.AsString();
        }

        /// <summary>Changes the value from its displayed string.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The displayed string.</param>
        /// <returns>True when the value was taken.</returns>
        public virtual bool ChangeFromDisplayedString(object sender, string value)
        {
            return this.ChangeFromString(sender, value);
        }

        /// <summary>Raises <see cref="ValueChanged"/>.</summary>
        /// <param name="sender">Who changed the value.</param>
        protected void OnValueChanged(object sender)
        {
            this.ValueChanged?.Invoke(sender, this);
        }
    }

    /// <summary>An attribute holding one value of type T.</summary>
    /// <typeparam name="T">The value type.</typeparam>
    public abstract class ValueAttribute<T> : AttributeBase
    {
        private T value;

        /// <summary>Initializes a new instance of the <see cref="ValueAttribute{T}"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="typeName">The data type name.</param>
        /// <param name="value">The initial value.</param>
        protected ValueAttribute(string id, string typeName, T value)
            : base(id, typeName)
        {
            this.value = value;
        }

        /// <summary>Gets or sets the value.</summary>
        public T Value
        {
            get { return this.value; }
            set { this.ChangeFrom(null, value); }
        }

        /// <summary>Changes the value; raises ValueChanged when it differs.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="newValue">The new value.</param>
        public void ChangeFrom(object sender, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(this.value, newValue))
            {
                this.value = newValue;
                this.OnValueChanged(sender);
            }
        }

        /// <summary>Gets the value as an object.</summary>
        /// <returns>The value.</returns>
        public override object AsObject()
        {
            return this.value;
        }

        /// <summary>Gets the raw value as a string.</summary>
        /// <returns>The value.</returns>
        public override string AsString()
        {
            return Convert.ToString(this.value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A string attribute.</summary>
    public class StringAttribute : ValueAttribute<string>
    {
        /// <summary>Initializes a new instance of the <see cref="StringAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The initial value.</param>
        public StringAttribute(string id, string value)
            : base(id, "String", value ?? string.Empty)
        {
        }

        /// <summary>Changes the value from its raw string.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The raw string.</param>
        /// <returns>Always true.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            this.ChangeFrom(sender, value ?? string.Empty);
            return true;
        }
    }

    /// <summary>A boolean attribute.</summary>
    public class BooleanAttribute : ValueAttribute<bool>
    {
        /// <summary>Initializes a new instance of the <see cref="BooleanAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The initial value.</param>
        public BooleanAttribute(string id, bool value)
            : base(id, "Boolean", value)
        {
        }

        /// <summary>Gets the value.</summary>
        /// <returns>The value.</returns>
        public override bool AsBoolean()
        {
            return this.Value;
        }

        /// <summary>Gets the raw value as a string.</summary>
        /// <returns>true or false.</returns>
        public override string AsString()
        {
            return this.Value ? "true" : "false";
        }

        /// <summary>Changes the value from true or false.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The raw string.</param>
        /// <returns>True when the value was taken.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            bool result;
            if (!bool.TryParse(value, out result))
            {
                return false;
            }

            this.ChangeFrom(sender, result);
            return true;
        }
    }

    /// <summary>A double attribute.</summary>
    public class DoubleAttribute : ValueAttribute<double>
    {
        /// <summary>Initializes a new instance of the <see cref="DoubleAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The initial value.</param>
        public DoubleAttribute(string id, double value)
            : base(id, "Double", value)
        {
        }

        /// <summary>Gets the value shown to the user: scaled, with its decimals.</summary>
        /// <returns>The displayed value.</returns>
        public override string AsDisplayedValue()
        {
            double shown = this.Value * this.Scale;
            return this.Decimals < 0 ? shown.ToString(CultureInfo.InvariantCulture) : shown.ToString("F" + this.Decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>Changes the value from its raw string, when it is a number in range.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The raw string.</param>
        /// <returns>True when the value was taken.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            double result;
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) || !this.Range.Contains(value))
            {
                return false;
            }

            this.ChangeFrom(sender, result);
            return true;
        }

        /// <summary>Changes the value from the value shown to the user.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The displayed string.</param>
        /// <returns>True when the value was taken.</returns>
        public override bool ChangeFromDisplayedString(object sender, string value)
        {
            double shown;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out shown)
                && this.ChangeFromString(sender, (shown / this.Scale).ToString("R", CultureInfo.InvariantCulture));
        }
    }

    /// <summary>A list of strings; its string form is the items joined with ';'.</summary>
    public class ListOfStringsAttribute : AttributeBase
    {
        private const char Separator = ';';

        private readonly List<string> items = new List<string>();

        /// <summary>Initializes a new instance of the <see cref="ListOfStringsAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The initial items joined with ';'.</param>
        public ListOfStringsAttribute(string id, string value)
            : base(id, "ListOfStrings")
        {
            this.items.AddRange(Split(value));
        }

        /// <summary>Gets the items.</summary>
        public IList<string> Value
        {
            get { return this.items.AsReadOnly(); }
        }

        /// <summary>Gets the number of items.</summary>
        public int Count
        {
            get { return this.items.Count; }
        }

        /// <summary>Gets an item.</summary>
        /// <param name="index">The index.</param>
        /// <returns>The item.</returns>
        public string GetItem(int index)
        {
            return this.items[index];
        }

        /// <summary>Gets a copy of the items.</summary>
        /// <returns>The items.</returns>
        public List<string> AsList()
        {
            return new List<string>(this.items);
        }

        /// <summary>Gets a copy of the items.</summary>
        /// <returns>A List of string.</returns>
        public override object AsObject()
        {
            return this.AsList();
        }

        /// <summary>Gets the items joined with ';'.</summary>
        /// <returns>The string form.</returns>
        public override string AsString()
        {
            return string.Join(Separator.ToString(), this.items);
        }

        /// <summary>Replaces the items by the ones of a string form.</summary>
        /// <param name="sender">Who changes them.</param>
        /// <param name="value">The items joined with ';'.</param>
        /// <returns>Always true.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            this.ChangeFrom(sender, Split(value));
            return true;
        }

        /// <summary>Replaces the items.</summary>
        /// <param name="sender">Who changes them.</param>
        /// <param name="value">The new items.</param>
        public void ChangeFrom(object sender, IList<string> value)
        {
            this.items.Clear();
            this.items.AddRange(value);
            this.OnValueChanged(sender);
        }

        /// <summary>Adds an item.</summary>
        /// <param name="item">The item.</param>
        public void Add(string item)
        {
            this.Insert(this.items.Count, item);
        }

        /// <summary>Inserts an item.</summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, string item)
        {
            this.items.Insert(index, item ?? string.Empty);
            this.OnValueChanged(null);
        }

        /// <summary>Replaces an item.</summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void SetItem(int index, string item)
        {
            this.items[index] = item ?? string.Empty;
            this.OnValueChanged(null);
        }

        /// <summary>Removes an item.</summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
            this.OnValueChanged(null);
        }

        private static List<string> Split(string value)
        {
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split(Separator).ToList();
        }
    }

    /// <summary>A point of a trace.</summary>
    public class PairDoubleAttribute
    {
        /// <summary>Initializes a new instance of the <see cref="PairDoubleAttribute"/> class.</summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        public PairDoubleAttribute(double x, double y)
        {
            this.XValue = x;
            this.YValue = y;
        }

        /// <summary>Gets the x value.</summary>
        public double XValue { get; }

        /// <summary>Gets the y value.</summary>
        public double YValue { get; }
    }

    /// <summary>
    /// A bounded queue of x/y points. Its string form is [count]{(x;y),(x;y)}; NewPoints holds the points of the last change.
    /// </summary>
    public class CircularQueueOfPairDoubleAttribute : AttributeBase
    {
        private readonly List<PairDoubleAttribute> points = new List<PairDoubleAttribute>();

        /// <summary>Initializes a new instance of the <see cref="CircularQueueOfPairDoubleAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="capacity">The most points kept.</param>
        public CircularQueueOfPairDoubleAttribute(string id, int capacity)
            : base(id, "CircularQueueOfPairDouble")
        {
            this.Capacity = capacity;
            this.NewPoints = new List<PairDoubleAttribute>();
        }

        /// <summary>Raised when the points are cleared.</summary>
        public event AttributeChangedEventHandler ValueCleared;

        /// <summary>Gets the most points kept.</summary>
        public int Capacity { get; }

        /// <summary>Gets the points added by the last change.</summary>
        public IList<PairDoubleAttribute> NewPoints { get; private set; }

        /// <summary>Gets the points kept.</summary>
        public IList<PairDoubleAttribute> Points
        {
            get { return this.points.AsReadOnly(); }
        }

        /// <summary>Adds points, dropping the oldest beyond the capacity, and raises ValueChanged.</summary>
        /// <param name="sender">Who adds them.</param>
        /// <param name="newPoints">The points.</param>
        public void Enqueue(object sender, IEnumerable<PairDoubleAttribute> newPoints)
        {
            this.NewPoints = new List<PairDoubleAttribute>(newPoints);
            this.points.AddRange(this.NewPoints);
            if (this.points.Count > this.Capacity)
            {
                this.points.RemoveRange(0, this.points.Count - this.Capacity);
            }

            this.OnValueChanged(sender);
        }

        /// <summary>Removes every point and raises ValueCleared.</summary>
        /// <param name="sender">Who clears them.</param>
        public void Clear(object sender)
        {
            this.points.Clear();
            this.NewPoints = new List<PairDoubleAttribute>();
            this.ValueCleared?.Invoke(sender, this);
        }

        /// <summary>Gets the points kept.</summary>
        /// <returns>A list of points.</returns>
        public override object AsObject()
        {
            return new List<PairDoubleAttribute>(this.points);
        }

        /// <summary>Gets the string form [count]{(x;y),...}.</summary>
        /// <returns>The string form.</returns>
        public override string AsString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "[{0}]{{", this.points.Count);
            text.Append(string.Join(",", this.points.Select(p => string.Format(CultureInfo.InvariantCulture, "({0};{1})", p.XValue, p.YValue))));
            return text.Append("}").ToString();
        }

        /// <summary>Adds the points of a string form [count]{(x;y),...}.</summary>
        /// <param name="sender">Who adds them.</param>
        /// <param name="value">The string form.</param>
        /// <returns>False when the string is not of that form.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            int open = value == null ? -1 : value.IndexOf('{');
            int close = value == null ? -1 : value.LastIndexOf('}');
            if (open < 0 || close < open)
            {
                return false;
            }

            List<PairDoubleAttribute> parsed = new List<PairDoubleAttribute>();
            foreach (string pair in value.Substring(open + 1, close - open - 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = pair.Trim().Trim('(', ')').Split(';');
                double x, y;
                if (xy.Length != 2
                    || !double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    return false;
                }

                parsed.Add(new PairDoubleAttribute(x, y));
            }

            this.Enqueue(sender, parsed);
            return true;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    using System.Collections.Generic;
    using System.Globalization;

    using ParametersManager.Valorizations.Attributes.ValuesType;

    /// <summary>
    /// An enumerated attribute: codes, each with a number and a displayed value. AsString gives the code, AsObject the number.
    /// </summary>
    /// <typeparam name="T">The number type.</typeparam>
    public abstract class EnumAttribute<T> : AttributeBase, IEnumerableAttribute
    {
        private readonly List<string> codes = new List<string>();
        private readonly Dictionary<string, T> numbers = new Dictionary<string, T>();
        private readonly Dictionary<string, string> displayed = new Dictionary<string, string>();
        private string code;

        /// <summary>Initializes a new instance of the <see cref="EnumAttribute{T}"/> class.</summary>
        /// <param name="id">The id.</param>
        /// <param name="typeName">The data type name.</param>
        protected EnumAttribute(string id, string typeName)
            : base(id, typeName)
        {
        }

        /// <summary>Gets the codes, in order.</summary>
        public IList<string> Codes
        {
            get { return this.codes.AsReadOnly(); }
        }

        /// <summary>Adds a code.</summary>
        /// <param name="newCode">The code.</param>
        /// <param name="number">Its number.</param>
        /// <param name="displayedValue">Its displayed value.</param>
        public void AddCode(string newCode, T number, string displayedValue)
        {
            this.codes.Add(newCode);
            this.numbers[newCode] = number;
            this.displayed[newCode] = string.IsNullOrEmpty(displayedValue) ? newCode : displayedValue;
            if (this.code == null)
            {
                this.code = newCode;
            }
        }

        /// <summary>Gets the displayed value of a code.</summary>
        /// <param name="codeValue">The code.</param>
        /// <returns>The displayed value, or the code when it is unknown.</returns>
        public string GetDisplayedValueFromCode(string codeValue)
        {
            string text;
            return codeValue != null && this.displayed.TryGetValue(codeValue, out text) ? text : codeValue;
        }

        /// <summary>Gets the code.</summary>
        /// <returns>The code.</returns>
        public override string AsString()
        {
            return this.code;
        }

        /// <summary>Gets the number of the code.</summary>
        /// <returns>The number.</returns>
        public override object AsObject()
        {
            return this.numbers[this.code];
        }

        /// <summary>Gets the displayed value of the code.</summary>
        /// <returns>The displayed value.</returns>
        public override string AsDisplayedValue()
        {
            return this.GetDisplayedValueFromCode(this.code);
        }

        /// <summary>Changes the code; a number given as text is taken too.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The code or its number.</param>
        /// <returns>False when no code matches.</returns>
        public override bool ChangeFromString(object sender, string value)
        {
            string found = this.codes.Find(c => c == value)
                ?? this.codes.Find(c => System.Convert.ToString(this.numbers[c], CultureInfo.InvariantCulture) == value);
            if (found == null)
            {
                return false;
            }

            this.code = found;
            this.OnValueChanged(sender);
            return true;
        }

        /// <summary>Changes the code from its displayed value.</summary>
        /// <param name="sender">Who changes it.</param>
        /// <param name="value">The displayed value.</param>
        /// <returns>False when no code matches.</returns>
        public override bool ChangeFromDisplayedString(object sender, string value)
        {
            string found = this.codes.Find(c => this.displayed[c] == value);
            return this.ChangeFromString(sender, found ?? value);
        }
    }

    /// <summary>An enumerated attribute numbered with unsigned integers.</summary>
    public class UInt32EnumAttribute : EnumAttribute<uint>
    {
        /// <summary>Initializes a new instance of the <see cref="UInt32EnumAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        public UInt32EnumAttribute(string id)
            : base(id, "UInt32Enum")
        {
        }
    }

    /// <summary>An enumerated attribute numbered with signed integers.</summary>
    public class Int32EnumAttribute : EnumAttribute<int>
    {
        /// <summary>Initializes a new instance of the <see cref="Int32EnumAttribute"/> class.</summary>
        /// <param name="id">The id.</param>
        public Int32EnumAttribute(string id)
            : base(id, "Int32Enum")
        {
        }
    }
}
