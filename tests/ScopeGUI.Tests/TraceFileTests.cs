namespace ScopeGUI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;

    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;

    using Xunit;

    /// <summary>Shows that the acquired traces are exported from the host menu, imported back, commented and pictured.</summary>
    public class TraceFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own session and
        /// acquisition.
        /// </summary>
        private readonly ScopeSession session = new ScopeSession();
        private readonly TraceData trace;

        /// <summary>Initializes a new instance of the <see cref="TraceFileTests"/> class: the drive's speed recorded once.</summary>
        public TraceFileTests()
        {
            // The trace is taken before acquiring. The tests then read the points the acquisition
            // put in this same object.
            this.trace = this.session.AddChannel("Speed").ActiveTraceData;
            // This runs once per test and may take up to 30 s.
            Steps.Acquire(this.session.Host);
        }

        /// <summary>Ends the session.</summary>
        public void Dispose()
        {
            this.session.Dispose();
        }

        /// <summary>Shows that each export format holds the points of the trace.</summary>
        /// <param name="extension">The file extension, which chooses the format.</param>
        [Theory]
        [InlineData(".ps3trace")]
        [InlineData(".txt")]
        [InlineData(".csv")]
        [InlineData(".ascii")]
        [InlineData(".xls")]
        public void ExportWritesTheTracePoints(string extension)
        {
            string file = this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces" + extension);

            List<KeyValuePair<double, double>> points = ReadPoints(file);
            List<KeyValuePair<double, double>> expected = this.trace.RealData.ToList();
            Assert.Equal(expected.Count, points.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                // The precision of 9 rounds both values to 9 decimals before comparing.
                Assert.Equal(expected[i].Key, points[i].Key, 9);
                Assert.Equal(expected[i].Value, points[i].Value, 9);
            }
        }

        /// <summary>Shows that the .csv export keeps its two columns where the culture writes numbers with a comma.</summary>
        [Fact]
        public void CsvExportUnderACommaCultureWritesTheTracePoints()
        {
            string file = null;
            // The lambda runs synchronously inside InCulture, so file is set before it is read
            // below. Under de-DE the decimal separator is a comma, the same as the column
            // separator.
            Steps.InCulture("de-DE", () => file = this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.csv"));

            List<KeyValuePair<double, double>> points = ReadPoints(file);
            // Keys must match exactly. Values are compared rounded to 6 decimals.
            Assert.Equal(this.trace.RealData.Keys, points.Select(p => p.Key));
            Assert.Equal(this.trace.RealData.Values.Select(v => Math.Round(v, 6)), points.Select(p => Math.Round(p.Value, 6)));
        }

        /// <summary>Shows that an export to a read-only file is refused with a message and leaves the file unchanged.</summary>
        [Fact]
        public void ExportToAReadOnlyFileIsRefused()
        {
            string file = Path.Combine(this.session.Folder, "traces.txt");
            // The file must already exist and be read-only before the export. That way a refusal
            // leaves "kept" in place, while an overwrite would change it.
            File.WriteAllText(file, "kept");
            File.SetAttributes(file, FileAttributes.ReadOnly);

            this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.txt");

            Assert.Contains(this.session.Dialogs.Messages, m => m.Contains("read-only"));
            Assert.Equal("kept", File.ReadAllText(file));
        }

        /// <summary>Shows that an exported .ps3trace file imports back as an imported trace with the same points and name.</summary>
        [Fact]
        public void ImportShowsTheExportedTraceAsAnImportedTrace()
        {
            this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.ps3trace");

            // The import reads the file the export just above wrote, so the order of the two calls
            // matters.
            this.session.Choose(ScopeFunctionServiceConstants.ScopeImportService, "traces.ps3trace");

            TraceData imported = this.session.Configuration.TraceDataList.Single(t => t.Type == TraceType.Imported);
            Assert.Equal("Motor speed", imported.Name);
            Assert.Equal(this.trace.RealData, imported.RealData);
        }

        /// <summary>Shows that an import of a file that is not a .ps3trace file is refused with a message.</summary>
        [Fact]
        public void ImportOfAnotherExtensionIsRefused()
        {
            this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.txt");

            this.session.Choose(ScopeFunctionServiceConstants.ScopeImportService, "traces.txt");

            Assert.Contains(this.session.Dialogs.Messages, m => m.Contains("extension"));
            Assert.DoesNotContain(this.session.Configuration.TraceDataList, t => t.Type == TraceType.Imported);
        }

        /// <summary>Shows that an import of a .ps3trace file that is not XML is refused with a message.</summary>
        [Fact]
        public void ImportOfAFileThatIsNotATraceFileIsRefused()
        {
            // A text export is copied under the .ps3trace name. The extension check then passes,
            // and only the content can cause the refusal.
            File.Copy(this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.txt"), Path.Combine(this.session.Folder, "x.ps3trace"));

            this.session.Choose(ScopeFunctionServiceConstants.ScopeImportService, "x.ps3trace");

            Assert.Contains(this.session.Dialogs.Messages, m => m.Contains("not a valid trace file"));
            Assert.DoesNotContain(this.session.Configuration.TraceDataList, t => t.Type == TraceType.Imported);
        }

        /// <summary>Shows that the trace comment written in its dialog is stored on the trace and exported, and that the trace picture is saved.</summary>
        [Fact]
        public void CommentIsStoredAndExportedAndThePictureSaved()
        {
            // The answer must be set before the comment service opens its dialog.
            this.session.Dialogs.Panels[Constants.DialogPanelAddComment] = a => new object[] { "OK", "Run 1" };
            this.session.Choose(ScopeFunctionServiceConstants.ScopeAddTraceCommentService);
            // The export comes after the comment, so the written file can hold it.
            string text = this.session.Choose(ScopeFunctionServiceConstants.ScopeExportService, "traces.txt");
            string image = this.session.Choose(ScopeFunctionServiceConstants.ScopeCopyTraceImageService, "trace.png");

            Assert.Equal("Run 1", this.session.Host.ScopeParametersManager.GetModel("ExtraDataPM").GetConfiguration("ScopeTraces").GetParameter(this.trace.TraceId).GetAttribute("Comment").AsString());
            // The whole line must match, including the four spaces after the colon.
            Assert.Contains("Comment:    Run 1", File.ReadAllLines(text));
            using (Bitmap bitmap = new Bitmap(image))
            {
                Assert.Equal(ImageFormat.Png, bitmap.RawFormat);
            }
        }

        private static List<KeyValuePair<double, double>> ReadPoints(string file)
        {
            IEnumerable<string[]> pairs;
            if (file.EndsWith(".ps3trace"))
            {
                XmlDocument document = new XmlDocument();
                document.Load(file);
                // Only the first Trace's value is read. Points are "(x;y)" pairs in invariant
                // culture, e.g. "(0.5;12)" gives key 0.5 and value 12.
                string value = document.SelectSingleNode("ScopeTraces/TraceDatas/Trace/@value").Value;
                return Regex.Matches(value, @"\(([^;]+);([^)]+)\)").Cast<Match>()
                    .Select(m => new KeyValuePair<double, double>(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToList();
            }

            if (file.EndsWith(".xls"))
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    // Rows 10 through LastRowNum are read. For example, LastRowNum 14 gives count
                    // 5, so rows 10 to 14. LastRowNum 9 gives no rows, and a lower value makes
                    // Range throw.
                    pairs = Enumerable.Range(10, sheet.LastRowNum - 9).Select(r => new[] { sheet.GetRow(r).GetCell(0).StringCellValue, sheet.GetRow(r).GetCell(1).StringCellValue }).ToList();
                }
            }
            else
            {
                // .csv splits on commas and the rest on spaces. RemoveEmptyEntries lets runs of
                // spaces act as one separator.
                pairs = File.ReadAllLines(file).Select(l => l.Split(new[] { file.EndsWith(".csv") ? ',' : ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }

            double number;
            // Only lines of exactly two numbers are kept, which drops header and comment lines.
            // Parsing uses the current culture.
            return pairs.Where(p => p.Length == 2 && p.All(n => double.TryParse(n, out number)))
                .Select(p => new KeyValuePair<double, double>(double.Parse(p[0]), double.Parse(p[1]))).ToList();
        }
    }
}
