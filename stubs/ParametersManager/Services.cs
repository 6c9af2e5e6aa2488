// Stand-in for the framework's parameters-manager services: value conversions between raw, edit and display modes,
// step up/down, range check and write of an edited value. Raw is the stored value; edit mode is the raw value scaled
// with the attribute's decimals (an enumeration's displayed value); display mode is the edit value with the unit.
namespace ParametersManager.Services
{
    using System;
    using System.Globalization;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.ValuesType;

    /// <summary>The services of a parameters manager.</summary>
    public enum PMServicesType
    {
        /// <summary>Display-mode value of a display attribute: (attribute).</summary>
        DISPLAYED_VALUE_OF_DISPLAY_ATTRIBUTE,

        /// <summary>Edit-mode value of an edition attribute: (attribute).</summary>
        EDITED_VALUE_OF_EDITION_ATTRIBUTE,

        /// <summary>Display-mode value from an edit-mode value: (attribute, raw value).</summary>
        GET_DISPLAY_MODE_VALUE_FROM_EDIT_MODE_VALUE,

        /// <summary>Edit-mode value from a raw value: (attribute, raw value).</summary>
        GET_EDIT_MODE_VALUE_FROM_RAW_VALUE,

        /// <summary>Raw value from a display-mode value: (attribute, display value).</summary>
        GET_RAW_VALUE_FROM_DISPLAY_MODE_VALUE,

        /// <summary>Raw value from an edit-mode value: (attribute, edit value).</summary>
        GET_RAW_VALUE_FROM_EDIT_MODE_VALUE,

        /// <summary>Edit-mode value one step up: (attribute, edit value).</summary>
        INCREMENT_STEP,

        /// <summary>Edit-mode value one step down: (attribute, edit value).</summary>
        DECREMENT_STEP,

        /// <summary>Whether an edit-mode value is in range: (attribute, edit value).</summary>
        IS_VALUE_IN_EDITION_RANGE,

        /// <summary>Writes an edit-mode value: (attribute, edit value, sender).</summary>
        UPDATE_EDITED_VALUE_OF_EDITION_ATTRIBUTE,
    }

    /// <summary>Executes the parameters-manager services.</summary>
    public static class ParametersManagerServices
    {
        /// <summary>The service id under which the host's services manager serves them.</summary>
        public const string ServiceId = "ParametersManagerServices";

        /// <summary>Executes a service.</summary>
        /// <param name="arguments">The service type, then its arguments.</param>
        /// <returns>The result, as a one-element array.</returns>
        public static object[] Execute(params object[] arguments)
        {
            PMServicesType service = (PMServicesType)arguments[0];
            AttributeBase attribute = (AttributeBase)arguments[1];
            string value = arguments.Length > 2 ? (string)arguments[2] : null;
            switch (service)
            {
                case PMServicesType.DISPLAYED_VALUE_OF_DISPLAY_ATTRIBUTE:
                    return new object[] { ToDisplay(attribute, ToEdit(attribute, attribute.AsString())) };
                case PMServicesType.EDITED_VALUE_OF_EDITION_ATTRIBUTE:
                    return new object[] { ToEdit(attribute, attribute.AsString()) };
                case PMServicesType.GET_DISPLAY_MODE_VALUE_FROM_EDIT_MODE_VALUE:
                    return new object[] { ToDisplay(attribute, ToEdit(attribute, value)) };
                case PMServicesType.GET_EDIT_MODE_VALUE_FROM_RAW_VALUE:
                    return new object[] { ToEdit(attribute, value) };
                case PMServicesType.GET_RAW_VALUE_FROM_DISPLAY_MODE_VALUE:
                    return new object[] { ToRaw(attribute, value.Trim().Split(' ')[0]) };
                case PMServicesType.GET_RAW_VALUE_FROM_EDIT_MODE_VALUE:
                    return new object[] { ToRaw(attribute, value) };
                case PMServicesType.INCREMENT_STEP:
                case PMServicesType.DECREMENT_STEP:
                    return new object[] { Step(attribute, value, service == PMServicesType.INCREMENT_STEP ? 1 : -1) };
                case PMServicesType.IS_VALUE_IN_EDITION_RANGE:
                    string raw = ToRaw(attribute, value);
                    return new object[] { raw != null && attribute.Range.Contains(raw) };
                case PMServicesType.UPDATE_EDITED_VALUE_OF_EDITION_ATTRIBUTE:
                    string newRaw = ToRaw(attribute, value);
                    return new object[] { newRaw != null && attribute.Range.Contains(newRaw) && attribute.ChangeFromString(arguments[3], newRaw) };
                default:
                    throw new ArgumentOutOfRangeException("arguments", service, "Unknown parameters-manager service");
            }
        }

        private static string ToEdit(AttributeBase attribute, string raw)
        {
            IEnumerableAttribute enumeration = attribute as IEnumerableAttribute;
            double number;
            if (enumeration != null)
            {
                return enumeration.GetDisplayedValueFromCode(raw);
            }

            if (!(attribute is DoubleAttribute) || !double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return raw;
            }

            number *= attribute.Scale;
            return attribute.Decimals < 0 ? number.ToString(CultureInfo.InvariantCulture) : number.ToString("F" + attribute.Decimals, CultureInfo.InvariantCulture);
        }

        private static string ToDisplay(AttributeBase attribute, string edit)
        {
            string unit = attribute.GetProperty("Unit")?.AsString();
            return string.IsNullOrEmpty(unit) ? edit : edit + " " + unit;
        }

        private static string ToRaw(AttributeBase attribute, string edit)
        {
            IEnumerableAttribute enumeration = attribute as IEnumerableAttribute;
            double number;
            if (enumeration != null)
            {
                string code = null;
                foreach (string candidate in enumeration.Codes)
                {
                    if (candidate == edit || enumeration.GetDisplayedValueFromCode(candidate) == edit)
                    {
                        code = candidate;
                    }
                }

                return code;
            }

            if (!(attribute is DoubleAttribute))
            {
                return edit;
            }

            return double.TryParse(edit, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                ? (number / attribute.Scale).ToString("R", CultureInfo.InvariantCulture)
                : null;
        }

        private static string Step(AttributeBase attribute, string edit, int direction)
        {
            double number;
            if (!(attribute is DoubleAttribute) || !double.TryParse(edit, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return edit;
            }

            string stepped = ToEdit(attribute, ToRaw(attribute, (number + (direction * attribute.Step)).ToString("R", CultureInfo.InvariantCulture)));
            return attribute.Range.Contains(ToRaw(attribute, stepped)) ? stepped : edit;
        }
    }
}
