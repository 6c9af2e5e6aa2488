// Stand-in for Syncfusion.XlsIO (a paid licence): the members ExportTraceData calls, as a facade over NPOI,
// whose HSSF workbook writes a real .xls file.
namespace Syncfusion.XlsIO
{
    using System;
    using System.IO;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;

    /// <summary>The entry point: gives the Excel application.</summary>
    public class ExcelEngine : IDisposable
    {
        /// <summary>Gets the application.</summary>
        public IApplication Excel { get; } = new Application();

        /// <summary>Nothing to free.</summary>
        public void Dispose()
        {
        }

        private class Application : IApplication
        {
            public IWorkbooks Workbooks { get; } = new Workbooks();
        }

        private class Workbooks : IWorkbooks
        {
            public IWorkbook Create(int worksheetCount)
            {
                return new Workbook(worksheetCount);
            }
        }
    }

    /// <summary>The Excel application.</summary>
    public interface IApplication
    {
        /// <summary>Gets the workbooks.</summary>
        IWorkbooks Workbooks { get; }
    }

    /// <summary>The workbooks.</summary>
    public interface IWorkbooks
    {
        /// <summary>Creates a workbook.</summary>
        /// <param name="worksheetCount">The number of worksheets.</param>
        /// <returns>The workbook.</returns>
        IWorkbook Create(int worksheetCount);
    }

    /// <summary>A workbook.</summary>
    public interface IWorkbook
    {
        /// <summary>Gets the worksheets.</summary>
        IWorksheets Worksheets { get; }

        /// <summary>Saves the workbook as an .xls file.</summary>
        /// <param name="fileName">The file.</param>
        void SaveAs(string fileName);

        /// <summary>Closes the workbook.</summary>
        void Close();
    }

    /// <summary>The worksheets of a workbook.</summary>
    public interface IWorksheets
    {
        /// <summary>Gets a worksheet.</summary>
        /// <param name="index">The index, from 0.</param>
        /// <returns>The worksheet.</returns>
        IWorksheet this[int index] { get; }
    }

    /// <summary>A worksheet.</summary>
    public interface IWorksheet
    {
        /// <summary>Gets or sets the name.</summary>
        string Name { get; set; }

        /// <summary>Gets the cells.</summary>
        IRanges Range { get; }
    }

    /// <summary>The cells of a worksheet.</summary>
    public interface IRanges
    {
        /// <summary>Gets a cell.</summary>
        /// <param name="row">The row, from 1.</param>
        /// <param name="column">The column, from 1.</param>
        /// <returns>The cell.</returns>
        IRange this[int row, int column] { get; }
    }

    /// <summary>A cell.</summary>
    public interface IRange
    {
        /// <summary>Gets or sets the text.</summary>
        string Text { get; set; }

        /// <summary>Fits the width of the cell's column to its content.</summary>
        void AutofitColumns();
    }

    /// <summary>A workbook written with NPOI's HSSF.</summary>
    internal class Workbook : IWorkbook, IWorksheets
    {
        private readonly HSSFWorkbook workbook = new HSSFWorkbook();

        public Workbook(int worksheetCount)
        {
            for (int i = 0; i < worksheetCount; i++)
            {
                this.workbook.CreateSheet("Sheet" + (i + 1));
            }
        }

        public IWorksheets Worksheets
        {
            get { return this; }
        }

        public IWorksheet this[int index]
        {
            get { return new Worksheet(this.workbook, index); }
        }

        public void SaveAs(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                this.workbook.Write(stream);
            }
        }

        public void Close()
        {
            this.workbook.Close();
        }

        private class Worksheet : IWorksheet, IRanges
        {
            private readonly HSSFWorkbook workbook;
            private readonly int index;

            public Worksheet(HSSFWorkbook workbook, int index)
            {
                this.workbook = workbook;
                this.index = index;
            }

            public string Name
            {
                get { return this.workbook.GetSheetName(this.index); }
                set { this.workbook.SetSheetName(this.index, value); }
            }

            public IRanges Range
            {
                get { return this; }
            }

            public IRange this[int row, int column]
            {
                get { return new Cell(this.workbook.GetSheetAt(this.index), row - 1, column - 1); }
            }
        }

        private class Cell : IRange
        {
            private readonly ISheet sheet;
            private readonly int row;
            private readonly int column;

            public Cell(ISheet sheet, int row, int column)
            {
                this.sheet = sheet;
                this.row = row;
                this.column = column;
            }

            public string Text
            {
                get { return this.sheet.GetRow(this.row)?.GetCell(this.column)?.StringCellValue; }
                set { (this.sheet.GetRow(this.row) ?? this.sheet.CreateRow(this.row)).CreateCell(this.column).SetCellValue(value); }
            }

            public void AutofitColumns()
            {
                this.sheet.AutoSizeColumn(this.column);
            }
        }
    }
}
