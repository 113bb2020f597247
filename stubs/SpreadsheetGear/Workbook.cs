// Stand-in for the commercial SpreadsheetGear: workbooks, kept in memory and written as .xls through NPOI by SaveAs.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace SpreadsheetGear
{
    public enum FileFormat
    {
        Excel8
    }

    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet()
        {
            return new WorkbookSet();
        }
    }

    public interface IWorkbookSet
    {
        Workbooks Workbooks { get; }
    }

    internal class WorkbookSet : IWorkbookSet
    {
        private readonly Workbooks workbooks = new Workbooks();

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// A new workbook holding one worksheet named "Sheet1".
        /// </summary>
        public IWorkbook Add()
        {
            Workbook workbook = new Workbook();
            workbook.Worksheets.Add();
            return workbook;
        }
    }

    public interface IWorkbook
    {
        Worksheets Worksheets { get; }
        Styles Styles { get; }
        void SaveAs(string filename, FileFormat fileFormat);
        void Close();
    }

    internal class Workbook : IWorkbook
    {
        private readonly Worksheets worksheets;
        private readonly Styles styles = new Styles();

        public Workbook()
        {
            worksheets = new Worksheets(this);
        }

        public Worksheets Worksheets
        {
            get { return worksheets; }
        }

        public Styles Styles
        {
            get { return styles; }
        }

        /// <summary>
        /// Writes the workbook as an Excel 97-2003 file (the only format there is here) at the path exactly as given.
        /// </summary>
        public void SaveAs(string filename, FileFormat fileFormat)
        {
            // The fileFormat argument is never read, so every save here produces .xls.
            // SpreadsheetGear writes the format the argument names.
            HSSFWorkbook book = new HSSFWorkbook();
            Dictionary<string, ICellStyle> cellStyles = new Dictionary<string, ICellStyle>();
            Dictionary<string, IFont> fonts = new Dictionary<string, IFont>();
            foreach (Worksheet sheet in worksheets.List)
            {
                sheet.Save(book, cellStyles, fonts);
            }
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                book.Write(stream);
            }
        }

        /// <summary>
        /// Nothing is held open: SaveAs writes the file whole.
        /// </summary>
        public void Close()
        {
        }
    }

    public class Worksheets
    {
        private readonly Workbook workbook;
        internal readonly List<Worksheet> List = new List<Worksheet>();

        internal Worksheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public IWorksheet this[int index]
        {
            get { return List[index]; }
        }

        public IWorksheet this[string name]
        {
            get { return List.Find(sheet => sheet.Name == name); }
        }

        public int Count
        {
            get { return List.Count; }
        }

        internal Worksheet Add()
        {
            Worksheet sheet = new Worksheet(workbook, "Sheet" + (List.Count + 1));
            List.Add(sheet);
            return sheet;
        }
    }

    public class Styles
    {
        public Style this[string name]
        {
            // Any name yields a style in this stub, bold only when the name starts with "Heading".
            // SpreadsheetGear looks the name up among the workbook's defined styles.
            get { return new Style(name.StartsWith("Heading")); }
        }
    }

    public class Style
    {
        internal readonly bool Bold;

        internal Style(bool bold)
        {
            Bold = bold;
        }
    }
}
