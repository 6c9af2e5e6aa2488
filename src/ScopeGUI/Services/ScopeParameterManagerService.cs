/*
 * Converts and edits parameter attribute values between raw, edit-mode and display-mode strings by
 * forwarding requests to an internal service delegate, which ExecuteInternalService fetches
 * lazily. Each forwarding method sends the service id plus an object array whose first element is
 * a PMServicesType command. It swallows any exception from the call and uses the first returned
 * element when there is one; otherwise it returns a fallback, usually the value passed in.
 * GetPossibleValuesOfEditionAttribute is computed locally from the attribute's ranges.
 * WriteEditModeValueOfEditionAttribute refuses to be re-entered and falls back to the attribute's
 * own ChangeFromDisplayedString when no delegate is available.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ParametersManager;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes.ValuesType;
using ParametersManager.Valorizations.Attributes.Enum;
using System.Collections.Specialized;
using ParametersManager.Valorizations;


namespace ScopeGUI.Services
{
    public partial class ScopeParameterManagerService : IDisposable
    {
        /// <summary>
        /// First argument of every delegate call; it selects the parameters-manager service.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        private readonly IKernel kernel;
        /// <summary>
        /// Factory for the delegate. The constructor sets it from the
        /// GetServicesManagerExecuteInternalService method without calling that method.
        /// </summary>
        private readonly GetServicesManagerExecuteInternalService m_GetExecuteInternalService;
        /// <summary>
        /// Cached delegate; null until first use and again after Dispose.
        /// </summary>
        private ServicesManagerExecuteInternalService m_ExecuteInternalService;

        /// <summary>
        /// True while WriteEditModeValueOfEditionAttribute is running; makes nested calls return
        /// false without writing.
        /// </summary>
        private bool m_isInWriteEditModeValueOfEditionAttribute = false;

        //CONSTRUCTOR
        public ScopeParameterManagerService(IKernel kernel)
        {
            this.kernel = kernel;
            m_GetExecuteInternalService = GetServicesManagerExecuteInternalService;
        }

        #region EXECUTE INTERNAL SERVICE

        private ServicesManagerExecuteInternalService ExecuteInternalService
        {
            get
            {
                // The factory runs on every access while the cache is null, so a factory that
                // returns null is asked again the next time.
                if (m_ExecuteInternalService == null && m_GetExecuteInternalService != null)
                {
                    m_ExecuteInternalService = m_GetExecuteInternalService();
                }
                return m_ExecuteInternalService;
            }
        }
        #endregion

        public string GetDisplayModeValueFromRawValue(IAttribute editAttrib, string displayValue, string rawValue)
        {
            // The fallback is the caller's display value, returned when there is no delegate, the
            // call throws, or the reply is null or empty. A non-null first element must be a
            // string, since the cast sits outside the try.
            string result = displayValue;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.GET_DISPLAY_MODE_VALUE_FROM_EDIT_MODE_VALUE,	
							editAttrib,
							rawValue
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;
        }

        public string GetDisplayModeValueOfDisplayAttribute(IAttribute displayAttribute)
        {
            // Computed before the delegate is checked, so displayAttribute must not be null even
            // when the delegate answers.
            string result = displayAttribute.AsDisplayedValue();
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.DISPLAYED_VALUE_OF_DISPLAY_ATTRIBUTE,	
							displayAttribute
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;
        }

        public string GetEditModeIncDecrementedValue(IAttribute editAttrib, string oldEditModeValue, bool increment)
        {

            // Unlike the other converters, the fallback is an empty string rather than
            // oldEditModeValue, so any failure gives the caller an empty string.
            string result = string.Empty;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    // The flag only chooses the command, INCREMENT_STEP or DECREMENT_STEP; the
                    // delegate works out the new value.
                    if (increment)
                    {
                        obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.INCREMENT_STEP,	
							editAttrib,
							oldEditModeValue
						});
                    }
                    else
                    {
                        obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.DECREMENT_STEP,	
							editAttrib,
							oldEditModeValue
						});
                    }
                    
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;
        }

        public string GetEditModeValueFromRawValue(IAttribute editAttrib, string editValue, string rawValue)
        {

            // Falls back to the editValue passed in.
            string result = editValue;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.GET_EDIT_MODE_VALUE_FROM_RAW_VALUE,	
							editAttrib,
							rawValue
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;
        }


        public string GetEditModeValueOfEditionAttribute(IAttribute editAttrib)
        {
            // The attribute's own text, used when the delegate gives no answer; requires a
            // non-null editAttrib.
            string result = editAttrib.AsDisplayedValue();
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.EDITED_VALUE_OF_EDITION_ATTRIBUTE,	
							editAttrib
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;
        }

        /// <summary>
        /// Computed locally, without the delegate. Collects every value of the set-type allowed
        /// ranges as invariant-culture strings and removes the forbidden set values. For an
        /// enumerable attribute it then maps each remaining code to its displayed text. Ranges that
        /// are not ISetRange are ignored. Example: allowed {1, 2, 3} and forbidden {2} give "1",
        /// "3". A null attribute gives an empty array.
        /// </summary>
        public object[] GetPossibleValuesOfEditionAttribute(IAttribute editAttrib)
        {
            StringCollection result = new StringCollection();
            if (editAttrib != null)
            {
                foreach (IValueRange range in editAttrib.Range.AllowedValues)
                {
                    ISetRange set = range as ISetRange;
                    if (set != null)
                    {
                        // The cast requires Values to be a List<object>; any other type throws
                        // InvalidCastException.
                        foreach (object val in (List<object>)set.Values)
                        {
                            result.Add(Convert.ToString(val, CultureInfo.InvariantCulture));
                        }
                    }
                }
                foreach (IValueRange frange in editAttrib.Range.ForbiddenValues)
                {
                    ISetRange set = frange as ISetRange;
                    if (set != null)
                    {
                        foreach (object val in (List<object>)set.Values)
                        {
                            // StringCollection.Remove drops only the first matching entry, so a
                            // value listed twice among the allowed sets remains once.
                            result.Remove(Convert.ToString(val, CultureInfo.InvariantCulture));
                        }
                    }
                }

                if (editAttrib is IEnumerableAttribute)
                {
                    IEnumerableAttribute enumAttr = editAttrib as IEnumerableAttribute;
                    // Replaces the code list with displayed values in the same order.
                    StringCollection codeValues = result;
                    result = new StringCollection();
                    foreach (string codeValue in codeValues)
                    {
                        result.Add(enumAttr.GetDisplayedValueFromCode(codeValue));
                    }

                }
            }

            // Copied into an object array in collection order.
            object[] finalResult = new object[result.Count];
            int i = 0;
            foreach (string formattedValue in result)
            {
                finalResult[i++] = formattedValue;
            }
            return finalResult;
        }

        public string GetRawValueFromDisplayModeValue(IAttribute displayAttrib, string displayValue)
        {
            // Falls back to the display value itself, so with no delegate the text passes through
            // unchanged as the raw value.
            string result = displayValue;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.GET_RAW_VALUE_FROM_DISPLAY_MODE_VALUE,	
							displayAttrib,
							displayValue
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;

        }

        public string GetRawValueFromEditModeValue(IAttribute editAttrib, string editValue)
        {
            // Same pass-through fallback, here for edit values.
            string result = editValue;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.GET_RAW_VALUE_FROM_EDIT_MODE_VALUE,	
							editAttrib,
							editValue
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    result = (string)obj[0];
                }
            }
            return result;

        }

        public bool IsValueInRangeOfEditionAttribute(IAttribute editAttrib, string value)
        {
            // Defaults to false, so a value counts as in range only when the delegate replies with
            // a bool true; a non-bool reply is ignored rather than cast.
            bool result = false;
            if (this.ExecuteInternalService != null)
            {
                object[] obj;
                try
                {
                    obj = this.ExecuteInternalService(
                        PARAMETERS_MANAGER_SERVICES_ID,
                        new object[]
						{
							PMServicesType.IS_VALUE_IN_EDITION_RANGE,	
							editAttrib,
							value
						});
                }
                catch
                {
                    obj = null;
                }
                if (obj != null
                   && obj.Length > 0)
                {
                    if (obj[0] is bool)
                    {
                        result = (bool)obj[0];
                    }
                }
            }
            return result;
        }

        public bool WriteEditModeValueOfEditionAttribute(IAttribute editAttrib, string newValue)
        {

            bool result = false;

            // A call made while another is still running finds the flag set and returns false
            // without writing.
            if (m_isInWriteEditModeValueOfEditionAttribute == false)
            {
                m_isInWriteEditModeValueOfEditionAttribute = true;

                // With no delegate, the else branch lets the attribute parse the string itself and
                // passes this service along.
                if (this.ExecuteInternalService != null)
                {
                    object[] obj;
                    try
                    {
                        obj = this.ExecuteInternalService(
                            PARAMETERS_MANAGER_SERVICES_ID,
                            new object[]
						    {
							    PMServicesType.UPDATE_EDITED_VALUE_OF_EDITION_ATTRIBUTE,	
							    editAttrib,
							    newValue,
                                this
						    });
                    }
                    catch
                    {
                        obj = null;
                    }
                    if (obj != null
                       && obj.Length > 0)
                    {
                        // Here the reply's first element must be a bool, since it is cast without
                        // a type check.
                        result = (bool)obj[0];
                    }
                }
                else
                    result = editAttrib.ChangeFromDisplayedString(this, newValue);

                // Cleared after either branch so the next top-level call can write again.
                m_isInWriteEditModeValueOfEditionAttribute = false;
            }
            return result;
        }

        //DISPOSE
        public void Dispose()
        {
            // Drops only the cached delegate; the factory stays, so a later call fetches a new
            // delegate.
            this.m_ExecuteInternalService = null;
        }
    }
}
