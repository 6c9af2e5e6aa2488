namespace ScopeGUI
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using Syncfusion.XlsIO;
    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Properties;

    /// <summary>
    /// Provides functionality to export trace data in TraceData (*.ps3trace), Text (*.txt), Excel (*.xls), CSV (*.csv) and ASCII (*.ascii) files
    /// </summary>
    public class ExportTraceData
    {
        /// <summary>
        /// Operator for comma
        /// </summary>
        private const string commaOperator = ",";

        /// <summary>
        /// Comment
        /// </summary>
        private const string COMMENT = "Comment";

        /// <summary>
        /// Hostname of the computer
        /// </summary>
        private const string computerName = "ComputerName  :";

        /// <summary>
        /// Config Description
        /// </summary>
        private const string CONFIG_DESCRIPTION = "ConfigDescription";

        /// <summary>
        /// Id of trace datas
        /// </summary>
        private const string ID = "id";

        /// <summary>
        /// Device name of parameter
        /// </summary>
        private const string PARAMETER_DEVICENAME = "ParameterDeviceName";

        /// <summary>
        /// Path of parameter
        /// </summary>
        private const string PARAMETER_PATH = "ParameterPath";

        /// <summary>
        ///  Name of the trace
        /// </summary>
        private const string TRACE_NAME = "Name";

        /// <summary>
        /// Real data of the trace
        /// </summary>
        private const string TRACE = "Trace";

        /// <summary>
        /// Paramter Settings device names
        /// </summary>
        private const string PARAMETERS_SETTINGS_DEVICENAMES = "ParametersSettingsDeviceNames";

        /// <summary>
        /// Paramter Settings path
        /// </summary>
        private const string PARAMETERS_SETTINGS_PATH = "ParametersSettingsPath";

        /// <summary>
        /// Paramter Settings values
        /// </summary>
        private const string PARAMETERS_SETTINGS_VALUES = "ParametersSettingsValues";

        /// <summary>
        /// Root element of trace data
        /// </summary>
        private const string SCOPE_TRACES = "ScopeTraces";

        /// <summary>
        /// A trace data element
        /// </summary>
        private const string TRACE_DATAS = "TraceDatas";

        /// <summary>
        /// Type of trace
        /// </summary>
        private const string TRACE_TYPE = "TraceType";

        /// <summary>
        /// Xlable of trace
        /// </summary>
        private const string UNIT_X_LABEL = "UnitXLabel";

        /// <summary>
        /// Ylable of trace
        /// </summary>
        private const string UNIT_Y_LABEL = "UnitYLabel";

        /// <summary>
        ///  XML Schema Instance
        /// </summary>
        private const string XSINS = "http://www.w3.org/2001/XMLSchema-instance";
        
        /// <summary>
        /// write a file from the traces data
        /// </summary>
        /// <param name="domainId">GUIDomain id</param>
        /// <param name="deviceName">Device Name of parameter</param>
        /// <param name="usedDevice">Device used for devicename</param>
        /// <param name="list">Traces to be exported</param>
        /// <param name="fileName">File to be written</param>
        /// <returns>Always false</returns>
        public static bool WriteFile(string domainId, string deviceName, string usedDevice, List<TraceData> list, string fileName)
        {
            // The extension match is case-insensitive through ToLower. An unrecognised extension
            // writes no file.
            switch (System.IO.Path.GetExtension(fileName).ToLower())
            {
                case ".ps3trace":
                    WriteCustomTraceFile(list, fileName);
                    break;

                case ".txt":
                    WriteTextFile(domainId, deviceName, usedDevice, list, fileName);
                    break;

                case ".xls":
                    WriteExcelFile(domainId, deviceName, usedDevice, list, fileName);
                    break;

                case ".csv":
                    WriteCsvFile(domainId, deviceName, usedDevice, list, fileName);
                    break;

                case ".ascii":
                    WriteAsciiFile(domainId, deviceName, usedDevice, list, fileName);
                    break;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// write a file in the custom trace format.
        /// </summary>
        /// <param name="list">Trace datas</param>
        /// <param name="fileName">File to be exported</param>
        private static void WriteCustomTraceFile(IEnumerable<TraceData> list, string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();

            // When XmlWriter wraps a TextWriter, this Encoding setting is ignored. The
            // StreamWriter's UTF-8 default decides the bytes and the declaration.
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;

            // false overwrites any existing file.
            using (System.IO.StreamWriter stream = new System.IO.StreamWriter(fileName, false))
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement(SCOPE_TRACES);
                Write(writer, list);
                writer.WriteEndElement();

                writer.Close();
            }
        }

        /// <summary>
        /// write the hierarchy of XML file.
        /// </summary>
        /// <param name="writer">XML writer</param>
        /// <param name="list">Trace datas</param>
        private static void Write(XmlWriter writer, IEnumerable<TraceData> list)
        {
            foreach (TraceData item in list)
            {
                // Free traces and traces without points are left out, so a Trace element always
                // holds at least one point.
                if (item.Type != TraceType.Free && item.RealData.Count != 0)
                {
                    writer.WriteStartElement(TRACE_DATAS);

                    writer.WriteAttributeString(ID, item.Id);

                    writer.WriteStartElement(PARAMETER_DEVICENAME);
                    writer.WriteAttributeString("value", item.ParameterDeviceName);
                    writer.WriteEndElement();

                    writer.WriteStartElement(PARAMETER_PATH);
                    writer.WriteAttributeString("value", item.ParameterPath);
                    writer.WriteEndElement();

                    writer.WriteStartElement(TRACE_NAME);
                    writer.WriteAttributeString("value", item.Name);
                    writer.WriteEndElement();

                    writer.WriteStartElement(TRACE);
                    StringBuilder data = new StringBuilder();
                    // The value has the form "[count]{(x;y),(x;y)...}". Numbers use round-trip,
                    // invariant-culture format, so a reload gets identical doubles on any locale.
                    // For example, points (0, 1.5) and (0.1, 2) give "[2]{(0;1.5),(0.1;2)}".
                    data.Append(string.Format("[{0}]", item.RealData.Count));
                    data.Append("{");
                    foreach (KeyValuePair<double, double> point in item.RealData)
                    {
                        data.Append(string.Format("({0};{1}),", point.Key.ToString("R", CultureInfo.InvariantCulture), point.Value.ToString("R", CultureInfo.InvariantCulture)));
                    }

                    // Drops the comma after the last point. The condition always holds because
                    // "[n]{" is already written. The check above guarantees at least one point, so
                    // the removed character is that comma.
                    if (data.Length > 1)
                    {
                        data.Remove(data.Length - 1, 1);
                    }

                    data.Append("}");
                    writer.WriteAttributeString("value", data.ToString());
                    data.Length = 0;

                    writer.WriteEndElement();

                    // Element order inside TraceDatas is fixed, and every value sits in a "value"
                    // attribute.
                    writer.WriteStartElement(TRACE_TYPE);
                    writer.WriteAttributeString("value", item.Type.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement(COMMENT);
                    writer.WriteAttributeString("value", item.Comments);
                    writer.WriteEndElement();

                    writer.WriteStartElement(CONFIG_DESCRIPTION);
                    writer.WriteAttributeString("value", item.ConfigDescription);
                    writer.WriteEndElement();

                    writer.WriteStartElement(PARAMETERS_SETTINGS_VALUES);
                    writer.WriteAttributeString("value", item.ParametersSettingsValues);
                    writer.WriteEndElement();

                    writer.WriteStartElement(PARAMETERS_SETTINGS_DEVICENAMES);
                    writer.WriteAttributeString("value",item.ParametersSettingsDeviceNames);
                    writer.WriteEndElement();

                    writer.WriteStartElement(PARAMETERS_SETTINGS_PATH);
                    writer.WriteAttributeString("value",item.ParametersSettingsPaths);
                    writer.WriteEndElement();

                    writer.WriteStartElement(UNIT_X_LABEL);
                    writer.WriteAttributeString("value", item.AxisLabelX);
                    writer.WriteEndElement();

                    writer.WriteStartElement(UNIT_Y_LABEL);
                    writer.WriteAttributeString("value", item.AxisLabelY);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Write a file with the traces data as asci format
        /// </summary>
        /// <param name="domainId">GUIDomain id</param>
        /// <param name="deviceName">Device Name of parameter</param>
        /// <param name="usedDevice">Device used for devicename</param>
        /// <param name="list">Trace datas</param>
        /// <param name="fileName">File to be exported</param>
        private static void WriteAsciiFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            // Same layout as the text export, but the column headings come from localized
            // resources.
            using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(fileName))
            {

                textWriter.Write(Resources.Export_DeviceName);
                textWriter.WriteLine(domainId);

                textWriter.Write(Resources.Export_DateTime + " : ");
                textWriter.WriteLine(DateTime.Now);

                textWriter.Write(computerName);
                textWriter.WriteLine(System.Environment.MachineName);

                textWriter.WriteLine("    ");

                textWriter.WriteLine(Resources.Export_TraceData);

                // Numbering counts only exported traces, so skipped traces leave no gaps.
                int index = 1;
                foreach (TraceData item in list)
                {
                    if ((item.Type != TraceType.Free) && item.RealData.Count != 0)
                    {
                        textWriter.WriteLine("----------------------------------------");

                        textWriter.Write("Parameter " + index + " :  ");
                        textWriter.WriteLine(GetParameterName(item));

                        textWriter.Write("Comment:    ");
                        textWriter.WriteLine(item.Comments);

                        textWriter.WriteLine("   ");
                        textWriter.WriteLine(string.Format(Resources.Export_Time, item.AxisLabelX)
                        + "                     " + string.Format(Resources.Export_Value, item.AxisLabelY));
                        textWriter.WriteLine("----------------------------------------");

                        foreach (KeyValuePair<double, double> point in item.RealData)
                        {
                            // Written with the current culture, so the decimal separator and the
                            // date format follow the machine's locale.
                            textWriter.Write(point.Key);
                            textWriter.Write("                              ");
                            textWriter.WriteLine(point.Value);
                        }

                        textWriter.WriteLine("  ");
                        index++;
                    }
                }

                textWriter.Close();
            }
        }

        /// <summary>
        /// Write a file with the traces data as CSV format
        /// </summary>
        /// <param name="domainId">GUIDomain id</param>
        /// <param name="deviceName">Device Name of parameter</param>
        /// <param name="usedDevice">Device used for devicename</param>
        /// <param name="list">Trace datas</param>
        /// <param name="fileName">File to be exported</param>
        private static void WriteCsvFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            // Comma-separated label/value header lines come first. Then each trace gets a name
            // line, a comment line, a heading line and one x,y row per point.
            using (System.IO.TextWriter txtWriter = new System.IO.StreamWriter(fileName))
            {
                txtWriter.Write(Resources.Export_DeviceName);
                txtWriter.Write(commaOperator);
                txtWriter.WriteLine(domainId);

                txtWriter.Write(Resources.Export_DateTime);
                txtWriter.Write(commaOperator);
                txtWriter.WriteLine(DateTime.Now);

                txtWriter.Write(computerName);
                txtWriter.Write(commaOperator);
                txtWriter.WriteLine(Environment.MachineName);

                txtWriter.WriteLine("    ");

                txtWriter.WriteLine(Resources.Export_TraceData);

                int index = 1;
                foreach (TraceData item in list)
                {
                    if ((item.Type != TraceType.Free) && item.RealData.Count != 0)
                    {
                        txtWriter.Write("Parameter " + index + " :  ");
                        txtWriter.Write(commaOperator);
                        txtWriter.WriteLine(GetParameterName(item));

                        txtWriter.Write("Comment:    ");
                        txtWriter.Write(commaOperator);
                        // The quotes keep commas inside the comment within one field.
                        txtWriter.WriteLine("\"" + item.Comments + "\"");

                        txtWriter.WriteLine(string.Format(Resources.Export_Time, item.AxisLabelX)
                        + commaOperator + string.Format(Resources.Export_Value, item.AxisLabelY));

                        foreach (KeyValuePair<double, double> point in item.RealData)
                        {
                            // Invariant culture keeps the decimal point as '.', so a locale that
                            // uses ',' cannot split a number across two fields.
                            txtWriter.Write(point.Key.ToString(CultureInfo.InvariantCulture));
                            txtWriter.Write(commaOperator);
                            txtWriter.WriteLine(point.Value.ToString(CultureInfo.InvariantCulture));
                        }

                        txtWriter.WriteLine("  ");
                        index++;
                    }
                }

                txtWriter.Close();
            }
        }

        /// <summary>
        /// Write a file with the traces data as xls format
        /// </summary>
        /// <param name="domainId">GUIDomain id</param>
        /// <param name="deviceName">Device name of parameter</param>
        /// <param name="usedDevice">Device used for devicename</param>
        /// <param name="list">trace datas</param>
        /// <param name="fileName">File to be exported</param>
        private static void WriteExcelFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            using (ExcelEngine excelEngine = new ExcelEngine())
            { 
                    // Creates a workbook with a single sheet. Range indices are 1-based (row,
                    // column).
                    IWorkbook workbook = excelEngine.Excel.Workbooks.Create(1);
                    IWorksheet worksheet = workbook.Worksheets[0];
                    worksheet.Name = "Trace Data";
                    worksheet.Range[1, 1].Text = Resources.Export_XL_DeviceName;
                    worksheet.Range[1, 2].Text = domainId;

                    worksheet.Range[3, 1].Text = Resources.Export_DateTime;
                    worksheet.Range[3, 2].Text = DateTime.Now.ToString();
                    worksheet.Range[4, 1].Text = Resources.Export_XL_ComputerName;
                    worksheet.Range[4, 2].Text = System.Environment.MachineName;

                    worksheet.Range[6, 1].Text = Resources.Export_TraceData;

                    // Each trace uses two adjacent columns: labels and times in startIndex, values
                    // in saveIndex. Rows 8-10 hold the name, comment and headings, and points
                    // start at row 11. Stepping by three leaves one empty column between traces:
                    // columns 1-2, 4-5, 7-8 and so on.
                    int startIndex = 1;
                    int saveIndex = 2;
                    foreach (TraceData item in list)
                    {
                        if ((item.Type != TraceType.Free) && item.RealData.Count != 0)
                        {
                            worksheet.Range[8, startIndex].Text = Resources.Export_XL_Parameter;
                            worksheet.Range[8, saveIndex].Text = GetParameterName(item);

                            worksheet.Range[9, startIndex].Text = Resources.Export_XL_Comment;
                            worksheet.Range[9, saveIndex].Text = item.Comments;
                            worksheet.Range[10, startIndex].Text = string.Format(Resources.Export_Time, item.AxisLabelX);
                            // An empty Y label switches to the Export_Value1 format.
                            worksheet.Range[10, saveIndex].Text = string.IsNullOrEmpty(item.AxisLabelY) ? string.Format(Resources.Export_Value1, item.AxisLabelY) : string.Format(Resources.Export_Value, item.AxisLabelY);
                            
                            int tempIndex = 11;
                            foreach (KeyValuePair<double, double> point in item.RealData)
                            {
                                // Cells receive text formatted with the current culture, not
                                // numeric values.
                                worksheet.Range[tempIndex, startIndex].Text = point.Key.ToString();
                                worksheet.Range[tempIndex, saveIndex].Text = point.Value.ToString();
                                tempIndex++;
                            }

                            startIndex += 3;
                            saveIndex += 3;
                        }
                    }

                    worksheet.Range[1, 1].AutofitColumns();
                    worksheet.Range[20, 30].AutofitColumns();

                    // Saved before Close; the using block then disposes the engine.
                    workbook.SaveAs(fileName);
                    workbook.Close();
            }
        }

        /// <summary>
        /// Write a file with the traces data as text format
        /// </summary>
        /// <param name="domainId">GUIDomain id</param>
        /// <param name="deviceName">Device name of parameter</param>
        /// <param name="usedDevice">Device used for devicename</param>
        /// <param name="list">Trace datas</param>
        /// <param name="fileName">File to be exported</param>
        private static void WriteTextFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            // Column headings are fixed English text here, whereas the ASCII export uses localized
            // resources.
            using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(fileName))
            {
                textWriter.Write(Resources.Export_DeviceName);
                textWriter.WriteLine(domainId);

                textWriter.Write(Resources.Export_DateTime + " : ");
                textWriter.WriteLine(DateTime.Now);

                textWriter.Write(computerName);
                textWriter.WriteLine(System.Environment.MachineName);

                textWriter.WriteLine("    ");

                textWriter.WriteLine(Resources.Export_TraceData);

                int index = 1;
                foreach (TraceData item in list)
                {
                    if ((item.Type != TraceType.Free) && item.RealData.Count != 0)
                    {
                        textWriter.WriteLine("----------------------------------------");

                        textWriter.Write("Parameter " + index + " :  ");
                        textWriter.WriteLine(GetParameterName(item));

                        textWriter.Write("Comment:    ");
                        textWriter.WriteLine(item.Comments);

                        textWriter.WriteLine("   ");
                        textWriter.WriteLine("Time ("+item.AxisLabelX+")"
                        + "                     " + "Value ("+item.AxisLabelY + ")");
                        textWriter.WriteLine("----------------------------------------");

                        foreach (KeyValuePair<double, double> point in item.RealData)
                        {
                            // Written with the current culture, as in the ASCII export.
                            textWriter.Write(point.Key);
                            textWriter.Write("                              ");
                            textWriter.WriteLine(point.Value);
                        }

                        textWriter.WriteLine("  ");
                        index++;
                    }
                }

                textWriter.Close();
            }
        }

        /// <summary>
        /// get the name of trace parameter
        /// </summary>
        /// <param name="traceData">Trace datas</param>
        /// <returns>Paramter name</returns>
        private static string GetParameterName(TraceData traceData)
        {
            // A non-empty Name wins. Otherwise the id derived from the path is used, and if that
            // is empty, the path itself.
            string parameterName = string.Empty;

            if (string.IsNullOrEmpty(traceData.Name))
            {
                parameterName = Utility._GetIdFromModelParameterPath(traceData.ParameterPath);
                if (string.IsNullOrEmpty(parameterName))
                {
                    parameterName = traceData.ParameterPath;
                }
            }
            else
            {
                parameterName = traceData.Name;
            }

            return parameterName;
        }
    }
}
