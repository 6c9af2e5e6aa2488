using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using GUIManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;
using ScopeGUI.Properties;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Helpers of the scope: configuration files, file dialogs and parameter look-ups in the device models.</summary>
    public static class Utility
    {
        #region Fields (2)

        /// <summary>
        /// Channel elements are numbered from one: Channel1, Channel2 and so on.
        /// </summary>
        private const string ChannelElement = "Channel";
        /// <summary>
        /// Marks the path step that carries the parameter id.
        /// </summary>
        private const string ParameterPrefix = "PRM#";

        #endregion Fields

        #region Methods (16)

        /// <summary>Saves both scopes and the user preferences to the XML file that ScopeController.OpenConfiguration reads back.</summary>
        /// <param name="scopeConfiguration">The scope model</param>
        /// <param name="fileName">The file to write</param>
        /// <param name="userPreference">The user preferences</param>
        /// <returns>True when the file was written.</returns>
        public static bool SaveScopeConfiguration(IScopeConfiguration scopeConfiguration, string fileName, UserPreference userPreference)
        {
            // Any exception, from I/O or a missing member, is reduced to a false result. The
            // caller never sees it.
            try
            {
                using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true }))
                {
                    writer.WriteStartElement(Constants.ScopeConfig);
                    WriteValue(writer, Constants.DtmId, scopeConfiguration.DtmId);
                    WriteValue(writer, Constants.UsedDevices, scopeConfiguration.UsedDevices);
                    WriteValue(writer, Constants.SelectedScopeType, scopeConfiguration.ActiveScopeType.ToString());
                    WriteScope(writer, scopeConfiguration.SlowScope, Constants.Slow);
                    WriteScope(writer, scopeConfiguration.FastScope, Constants.Fast);

                    writer.WriteStartElement(Constants.UserPreference);
                    writer.WriteStartElement(Constants.SettingPanel);
                    // Invariant culture, so the width reads back the same under any locale.
                    writer.WriteAttributeString(Constants.Width, userPreference.SettingPanelWidth.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                    writer.WriteStartElement(Constants.Channels);
                    writer.WriteAttributeString(Constants.Visible, ToXml(userPreference.ChannelVisible));
                    int index = 0;
                    // Channel preferences come from the active scope only.
                    foreach (ChannelInfo channel in scopeConfiguration.ActiveScope.Channels)
                    {
                        ChannelParameterInfo info = channel.ChannelParamInfo;
                        writer.WriteStartElement(ChannelElement + ++index);
                        // A channel without parameter info is saved as enabled with colour 0.
                        writer.WriteAttributeString(Constants.Enabled, ToXml(info == null || info.ChannelEnabled));
                        writer.WriteAttributeString(Constants.Color, (info == null ? 0 : info.ChannelColor.ToArgb()).ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    WriteVisible(writer, Constants.Trigger, userPreference.TriggerVisible);
                    WriteVisible(writer, Constants.ParametersSetting, userPreference.SettingsVisible);
                    WriteVisible(writer, Constants.Capture, userPreference.CaptureVisible);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Checks whether a file can be written: it must not be read-only nor held open.</summary>
        /// <param name="fileName">The file</param>
        /// <returns>{ true when the file cannot be written, the status message }</returns>
        public static object[] IsFileOpenOrReadOnly(ref string fileName)
        {
            // A file that does not exist gives { false, empty message }. The ref argument is never
            // changed.
            bool cannotWrite = false;
            if (File.Exists(fileName))
            {
                try
                {
                    cannotWrite = (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
                    // Opening with FileShare.None fails while another process holds the file, and
                    // ReadWrite access fails on a read-only file. Either failure lands in the
                    // catch. FileMode.Open leaves the content as it is, and disposing releases the
                    // handle at once.
                    using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
                catch (Exception)
                {
                    cannotWrite = true;
                }
            }

            return new object[] { cannotWrite, cannotWrite ? string.Format(Resources.Exception_SaveConfig_FileReadOnly, fileName) : string.Empty };
        }

        /// <summary>Asks the host for a file through its file dialog.</summary>
        /// <param name="functionsProvider">The functions manager</param>
        /// <param name="kernel">The kernel of the host</param>
        /// <param name="settings">The dialog settings</param>
        /// <returns>The file chosen, or null.</returns>
        public static string GetFileOfTypeDialog(IFunctionsProvider functionsProvider, IKernel kernel, GUILibraryInterfaces.DialogBox.FileDialogSettings settings)
        {
            object[] result = kernel.ServicesManager.ExecuteInternalService(GUIManagerServices.FileDialog, settings);
            // A null or empty result, or a first element that is not a string, gives null.
            return result == null || result.Length == 0 ? null : result[0] as string;
        }

        /// <summary>
        /// Finds a parameter in the device model tree: in the scope settings of the device of that name, in the channel, trigger,
        /// capture or setting parameters according to T.
        /// </summary>
        /// <typeparam name="T">The parameter info type</typeparam>
        /// <param name="deviceModel">The device model where the search begins</param>
        /// <param name="scopeType">The scope type</param>
        /// <param name="deviceName">The device name</param>
        /// <param name="parameterPath">The parameter path</param>
        /// <returns>A new T for the parameter, or null.</returns>
        public static T GetParameterInfoFromDeviceModel<T>(IDeviceModel deviceModel, ScopeType scopeType, string deviceName, string parameterPath) where T : ParameterInfo
        {
            // Depth-first search. The current device is checked before its sub-devices, in order,
            // and the first match wins.
            if (deviceModel.DeviceName == deviceName)
            {
                ScopeSettings settings = scopeType == ScopeType.SlowScope ? deviceModel.SlowScopeSettings : deviceModel.FastScopeSettings;
                // T selects the list. Any T other than the three named types searches the
                // configurable parameters.
                IList<IParameterInfo> parameters = typeof(T) == typeof(ChannelParameterInfo) ? settings.Channels.ChannelParameters
                    : typeof(T) == typeof(TriggerParameterInfo) ? settings.Triggers.TriggerParameters
                    : typeof(T) == typeof(CaptureDataParameterInfo) ? settings.DataCapture.CaptureDataParameters
                    : settings.ConfigurableParameters;
                foreach (ParameterInfo parameterInfo in parameters)
                {
                    if (parameterInfo.Path == parameterPath)
                    {
                        // T needs a public constructor taking (id, parameter, scopeMapping).
                        // Otherwise Activator throws MissingMethodException.
                        T result = (T)Activator.CreateInstance(typeof(T), parameterInfo.Id, parameterInfo.Parameter, parameterInfo.ScopeMapping);
                        result.DeviceName = deviceName;
                        // The tooltip is copied from the entry found, not rebuilt by GetToolTip.
                        result.Tooltip = parameterInfo.Tooltip;
                        return result;
                    }
                }
            }

            foreach (IDeviceModel subDevice in deviceModel.DeviceModels)
            {
                T result = GetParameterInfoFromDeviceModel<T>(subDevice, scopeType, deviceName, parameterPath);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>Completes a parameter info read from a device model: its device name and tooltip.</summary>
        /// <typeparam name="T">The parameter info type</typeparam>
        /// <param name="parameterInfo">The parameter info</param>
        /// <param name="deviceName">The device name</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="scopeMapping">The scope attribute mapping</param>
        /// <returns>The parameter info.</returns>
        public static T _GetParameterInfoFromModel<T>(T parameterInfo, string deviceName, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) where T : ParameterInfo
        {
            // The same instance is changed and returned.
            parameterInfo.DeviceName = deviceName;
            parameterInfo.Tooltip = GetToolTip(parameterInfo);
            return parameterInfo;
        }

        /// <summary>Gets the parameter id of a model path (its PRM# step).</summary>
        /// <param name="parameterPath">The path</param>
        /// <returns>The id, or an empty string.</returns>
        public static string _GetIdFromModelParameterPath(string parameterPath)
        {
            // The last PRM# step wins, matched case-sensitively. "Dev|PRM#12|Sub|PRM#7" gives "7".
            // A null path or a path with no such step gives an empty string.
            string step = (parameterPath ?? string.Empty).Split('|').LastOrDefault(s => s.StartsWith(ParameterPrefix, StringComparison.Ordinal));
            return step == null ? string.Empty : step.Substring(ParameterPrefix.Length);
        }

        /// <summary>Reads a rate, duration, delay or filter from its group (ScopeLabel and ScopeValue).</summary>
        /// <param name="group">The group</param>
        /// <returns>The rate duration, or null when the group has none.</returns>
        public static RateDuration GetRateDurationFromGroup(IGroup group)
        {
            IAttribute label = group.GetAttribute("ScopeLabel");
            IAttribute value = group.GetAttribute("ScopeValue");
            // If either attribute is missing the result is null, not a default.
            return label == null || value == null ? null : new RateDuration(label.AsString(), ToDouble(value));
        }

        /// <summary>Reads a sampling preset from its group (ScopeLabel, ScopeRate, ScopeDuration, ScopeUserSet).</summary>
        /// <param name="group">The group</param>
        /// <returns>The preset.</returns>
        public static Preset GetPresetFromGroup(IGroup group)
        {
            // All four attributes must exist.
            return new Preset(group.GetAttribute("ScopeLabel").AsString(), ToDouble(group.GetAttribute("ScopeRate")), ToDouble(group.GetAttribute("ScopeDuration")), group.GetAttribute("ScopeUserSet").AsBoolean());
        }

        /// <summary>Gets the tooltip of a parameter: its labels, unit and path.</summary>
        /// <param name="parameterInfo">The parameter info</param>
        /// <returns>The tooltip.</returns>
        public static string GetToolTip(ParameterInfo parameterInfo)
        {
            // An empty unit drops the parentheses. ShortLabel "P", LongLabel "Pressure", Unit
            // "bar" and path "A|B" give "P : Pressure (bar)", then a new line, then "A|B".
            string unit = string.IsNullOrEmpty(parameterInfo.Unit) ? string.Empty : " (" + parameterInfo.Unit + ")";
            return parameterInfo.ShortLabel + " : " + parameterInfo.LongLabel + unit + Environment.NewLine + parameterInfo.Path;
        }

        private static void WriteScope(XmlWriter writer, ScopeInformation scope, string prefix)
        {
            writer.WriteStartElement(prefix + Constants.Scope);
            writer.WriteStartElement(Constants.Sampling);
            WriteValue(writer, Constants.SelectedRate, scope.Sampling.Rate.ToString());
            WriteValue(writer, Constants.SelectedDuration, scope.Sampling.Duration.ToString());
            WriteValue(writer, Constants.SelectedPresetRate, scope.Sampling.PresetRate);
            writer.WriteEndElement();
            writer.WriteStartElement(Constants.ParametersSetting);
            WriteLists(writer, scope.SettingsData.ModelParameterDeviceNamesList, scope.SettingsData.ModelParametersList, scope.SettingsData.ModelParametersValues);
            writer.WriteEndElement();
            writer.WriteStartElement(Constants.CaptureData);
            WriteValue(writer, Constants.CaptureDataEnable, ToXml(scope.Capture.CaptureEnable));
            WriteLists(writer, scope.Capture.ModelParameterDeviceNamesList, scope.Capture.ModelParametersList, scope.Capture.ModelParametersValues);
            writer.WriteEndElement();

            writer.WriteStartElement(prefix + Constants.Channels);
            int index = 0;
            foreach (ChannelInfo channel in scope.Channels)
            {
                writer.WriteStartElement(ChannelElement + ++index);
                writer.WriteAttributeString(Constants.ParameterDeviceName, channel.DeviceName);
                writer.WriteAttributeString(Constants.ParameterPath, channel.ParameterPath);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteStartElement(prefix + Constants.Triggers);
            WriteValue(writer, Constants.SelectedDisplay, scope.Triggers.SelectedDisplay.ToString());
            // Standard is written before Expert. Each is named prefix + set name +
            // Constants.Triggers.
            WriteTrigger(writer, scope.Triggers.Standard, prefix + Constants.Standard);
            WriteTrigger(writer, scope.Triggers.Expert, prefix + Constants.Expert);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteTrigger(XmlWriter writer, StandardExpertTrigger trigger, string name)
        {
            writer.WriteStartElement(name + Constants.Triggers);
            // A null Mode, Type or LinkType is written as an empty value, since WriteValue turns
            // null into an empty string.
            WriteValue(writer, Constants.SelectedMode, trigger.Mode == null ? null : trigger.Mode.Id);
            for (int index = 0; index < trigger.TriggerList.Count; index++)
            {
                TriggerData triggerData = trigger.TriggerList[index];
                // Trigger elements are numbered from one.
                writer.WriteStartElement(name + Constants.Trigger + (index + 1));
                WriteValue(writer, Constants.SelectedDelay, triggerData.Delay.ToString());
                WriteValue(writer, Constants.SelectedFilter, triggerData.Filter.ToString());
                foreach (TriggerCondition condition in triggerData.Conditions)
                {
                    // The element is named after the condition Id, so the Id must be a valid XML
                    // name. Otherwise the writer throws and the save returns false.
                    writer.WriteStartElement(condition.Id);
                    WriteValue(writer, Constants.ParameterDeviceName, condition.ParameterDeviceName);
                    WriteValue(writer, Constants.ParameterPath, condition.ParameterPath);
                    WriteValue(writer, Constants.Selected, ToXml(condition.Enabled));
                    WriteValue(writer, Constants.Type, condition.Type == null ? null : condition.Type.Id);
                    WriteValue(writer, Constants.LinkedWithCondition, condition.LinkType == null ? null : condition.LinkType.Id);
                    // Only Value1 and Value2 of a condition are written.
                    WriteValue(writer, Constants.Value1, condition.Value1);
                    WriteValue(writer, Constants.Value2, condition.Value2);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private static void WriteLists(XmlWriter writer, string deviceNames, string paths, string values)
        {
            WriteValue(writer, Constants.ParameterDeviceNamesList, deviceNames);
            WriteValue(writer, Constants.ParametersList, paths);
            WriteValue(writer, Constants.ParametersValues, values);
        }

        private static void WriteValue(XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement(name);
            // Null becomes an empty string, so every value element carries a value attribute.
            writer.WriteAttributeString(Constants.value, value ?? string.Empty);
            writer.WriteEndElement();
        }

        private static void WriteVisible(XmlWriter writer, string name, bool visible)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString(Constants.Visible, ToXml(visible));
            writer.WriteEndElement();
        }

        private static string ToXml(bool value)
        {
            // Lower-case literals, the form XML booleans use, independent of bool.ToString.
            return value ? "true" : "false";
        }

        private static double ToDouble(IAttribute attribute)
        {
            // Invariant culture, so "1.5" reads as 1.5 under any locale. A null object converts to
            // 0.
            return Convert.ToDouble(attribute.AsObject(), CultureInfo.InvariantCulture);
        }

        #endregion Methods
    }
}
