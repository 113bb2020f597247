/*
 * Tests of the export library's two entry points, ExportRecord and ExportRecordWithoutZip. Each
 * test builds a DataTable and an ExportProperties that points at a fresh temporary directory, runs
 * an export, and reads the written .xls back through NPOI's HSSFWorkbook. It then checks values,
 * number formats, fonts, borders, merges, the freeze pane and the sheet name. One theory instead
 * sets HttpContext.Current over a recording worker request, so that the response's headers and
 * body can be compared with the file left on disk. IsHeading is the shared check for the look of
 * the column-name and Total rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using ExportLibrary;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;

namespace ExportLibrary.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Four columns, one of each type the export formats differently: text, whole number,
        /// decimal and date. With withTotal there is a third row labelled Total whose date is
        /// DBNull; the tests expect it styled like the column-name row and expect borders only when
        /// it is present.
        /// </summary>
        private static DataTable Sales(bool withTotal = true)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Item", typeof(string));
            dt.Columns.Add("Qty", typeof(int));
            dt.Columns.Add("Amount", typeof(decimal));
            dt.Columns.Add("Date", typeof(DateTime));
            dt.Rows.Add("Apples", 3, 1.5m, new DateTime(2026, 1, 2));
            dt.Rows.Add("Pears", 4, 2.25m, new DateTime(2026, 1, 3));
            if (withTotal)
                dt.Rows.Add("Total", 7, 3.75m, DBNull.Value);
            return dt;
        }

        private static ExportProperties Properties(string sheetName = "Sales")
        {
            // A new random subdirectory on each call, so every export writes its own Sales.xls and
            // Sales.zip, and the File.Exists check for the zip never sees another test's file.
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            return new ExportProperties { FileDirectoryPath = directory, FileName = "Sales", ReportSheetName = sheetName };
        }

        // The paths as Export.cs joins them.
        private static string PathOf(ExportProperties props, string extension)
        {
            return props.FileDirectoryPath + @"\" + props.FileName + extension;
        }

        private static HSSFWorkbook Read(string path)
        {
            // HSSFWorkbook reads the whole stream while it is being built, so the file is closed
            // again before the later File.ReadAllBytes and zip reads of the same path.
            using (FileStream stream = File.OpenRead(path))
                return new HSSFWorkbook(stream);
        }

        private static bool IsHeading(HSSFWorkbook book, ICell cell)
        {
            // Turquoise is the .xls palette entry for pure cyan, so a cyan fill comes back under
            // that index once the stub's PaletteIndex has matched it to the palette.
            return cell.CellStyle.GetFont(book).IsBold && cell.CellStyle.FillForegroundColor == HSSFColor.Turquoise.Index
                && cell.CellStyle.FillPattern == FillPattern.SolidForeground;
        }

        [Fact]
        public void ExportRecordWritesFormattedWorkbookAndZip()
        {
            ExportProperties props = Properties();
            string path;
            // The out path is the .xls path even though a zip is also made beside it.
            Export.ExportRecord(Sales(), props, out path, true);

            Assert.Equal(PathOf(props, ".xls"), path);
            HSSFWorkbook book = Read(path);
            ISheet sheet = book.GetSheetAt(0);
            Assert.Equal("Sales", sheet.SheetName);
            // With no company, sub-heading, report name or parameters set, the column names take
            // row 0. Compare HeadingBlockStandsAboveTheData, where the heading lines push them
            // down to row 5.
            Assert.Equal(new[] { "Item", "Qty", "Amount", "Date" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
            Assert.All(sheet.GetRow(0).Cells, c => Assert.True(IsHeading(book, c)));

            IRow row = sheet.GetRow(1);
            Assert.Equal("Apples", row.GetCell(0).StringCellValue);
            Assert.Equal(3, row.GetCell(1).NumericCellValue);
            Assert.Equal(HorizontalAlignment.Right, row.GetCell(1).CellStyle.Alignment);
            Assert.Equal(1.5, row.GetCell(2).NumericCellValue);
            // Decimals get three places and dates the day-month-year pattern below. Both numeric
            // columns are right-aligned.
            Assert.Equal("0.000", row.GetCell(2).CellStyle.GetDataFormatString());
            Assert.Equal(HorizontalAlignment.Right, row.GetCell(2).CellStyle.Alignment);
            Assert.Equal(new DateTime(2026, 1, 2), row.GetCell(3).DateCellValue);
            Assert.Equal("dd-mmm-yyyy", row.GetCell(3).CellStyle.GetDataFormatString());
            IFont font = row.GetCell(0).CellStyle.GetFont(book);
            Assert.Equal("Arial", font.FontName);
            Assert.Equal(10, font.FontHeightInPoints);
            Assert.False(font.IsBold);

            // Row 3 is the Total row: after the names in row 0 and the two data rows, it is
            // dressed like the column-name row.
            Assert.All(sheet.GetRow(3).Cells, c => Assert.True(IsHeading(book, c)));
            // Data and Total cells get thin black borders on all sides, while the column-name cell
            // at 799 gets none.
            Assert.Equal(BorderStyle.Thin, row.GetCell(0).CellStyle.BorderTop);
            Assert.Equal(BorderStyle.Thin, sheet.GetRow(3).GetCell(3).CellStyle.BorderRight);
            Assert.Equal(HSSFColor.Black.Index, row.GetCell(0).CellStyle.LeftBorderColor);
            Assert.Equal(BorderStyle.None, sheet.GetRow(0).GetCell(0).CellStyle.BorderTop);
            // One frozen row keeps the column names in view while scrolling.
            Assert.True(sheet.PaneInformation.IsFreezePane());
            Assert.Equal(1, sheet.PaneInformation.HorizontalSplitPosition);

            // The zip has the workbook's base name and holds exactly one entry, and that entry's
            // bytes equal the .xls. So the zip is made from the finished file.
            using (ZipFile zip = ZipFile.Read(PathOf(props, ".zip")))
            using (MemoryStream entry = new MemoryStream())
            {
                Assert.Single(zip.Entries);
                zip[0].Extract(entry);
                Assert.Equal(File.ReadAllBytes(path), entry.ToArray());
            }
        }

        [Fact]
        public void ExportRecordWithoutZipWritesOnlyTheWorkbook()
        {
            ExportProperties props = Properties();
            string path;
            Export.ExportRecordWithoutZip(Sales(), props, out path, true);

            Assert.Equal(PathOf(props, ".xls"), path);
            Assert.Equal("Apples", Read(path).GetSheet("Sales").GetRow(1).GetCell(0).StringCellValue);
            Assert.False(File.Exists(PathOf(props, ".zip")));
        }

        // Records what ASP.NET sends to the browser.
        private class RecordingWorkerRequest : SimpleWorkerRequest
        {
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public readonly MemoryStream Body = new MemoryStream();

            public RecordingWorkerRequest() : base("/", Path.GetTempPath(), "Export.aspx", "", TextWriter.Null)
            {
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                Headers[GetKnownResponseHeaderName(index)] = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Headers[name] = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }

            /// <summary>
            /// Content the response sends from a file on disk arrives here rather than through
            /// SendResponseFromMemory, and only the slice from offset for length bytes is kept.
            /// </summary>
            public override void SendResponseFromFile(string filename, long offset, long length)
            {
                byte[] data = File.ReadAllBytes(filename);
                Body.Write(data, (int)offset, (int)length);
            }
        }

        [Theory]
        [InlineData(true, ".zip", "application/zip")]
        [InlineData(false, ".xls", "application/ms-excel")]
        public void ExportSendsTheFileAsAnAttachment(bool zip, string extension, string contentType)
        {
            RecordingWorkerRequest request = new RecordingWorkerRequest();
            // The recorded headers and body can only come through this context, so it has to be
            // current before the export runs.
            HttpContext.Current = new HttpContext(request);
            ExportProperties props = Properties();
            string path;
            if (zip)
                Export.ExportRecord(Sales(), props, out path, false);
            else
                Export.ExportRecordWithoutZip(Sales(), props, out path, false);
            // The response buffers its output, and Flush pushes the headers and body through the
            // worker request. Without it the dictionary and stream would still be empty when
            // asserted.
            HttpContext.Current.Response.Flush();

            Assert.Equal("attachment; filename=Sales" + extension, request.Headers["content-disposition"]);
            Assert.Equal(contentType, request.Headers["Content-Type"]);
            // The body must equal, byte for byte, the file of the chosen extension that stays in
            // the directory.
            Assert.Equal(File.ReadAllBytes(PathOf(props, extension)), request.Body.ToArray());
        }

        [Fact]
        public void HeadingBlockStandsAboveTheData()
        {
            ExportProperties props = Properties();
            props.CompanyName = "Acme Ltd";
            props.SubHeading = "Fruit";
            props.ReportName = "Sales Report";
            props.SetParameter("Region:", "North");
            // A parameter with an empty name leaves no line: the expected lines jump from Region
            // straight to Year, and each parameter's name and value are joined by one space.
            props.SetParameter("", "ignored");
            props.SetParameter("Year:", "2026");
            string path;
            Export.ExportRecordWithoutZip(Sales(), props, out path, true);

            HSSFWorkbook book = Read(path);
            ISheet sheet = book.GetSheetAt(0);
            string[] lines = { "Acme Ltd", "Fruit", "Sales Report", "Region: North", "Year: 2026" };
            for (int row = 0; row < lines.Length; row++)
            {
                Assert.Equal(lines[row], sheet.GetRow(row).GetCell(0).StringCellValue);
                // Each heading line is merged across the table's four columns, 0 to 3.
                Assert.True(sheet.IsMergedRegion(new CellRangeAddress(row, row, 0, 3)));
            }
            Assert.Equal("Item", sheet.GetRow(5).GetCell(0).StringCellValue);
            Assert.All(sheet.GetRow(5).Cells, c => Assert.True(IsHeading(book, c)));
            // The five heading lines plus the column-name row give a split at 6, against 1 when
            // there are no heading lines.
            Assert.Equal(6, sheet.PaneInformation.HorizontalSplitPosition);
            Assert.Equal("Apples", sheet.GetRow(6).GetCell(0).StringCellValue);
            Assert.Equal(BorderStyle.Thin, sheet.GetRow(6).GetCell(0).CellStyle.BorderTop);
            // The borders still start at the first data row, not at the column names.
            Assert.Equal(BorderStyle.None, sheet.GetRow(5).GetCell(0).CellStyle.BorderBottom);
        }

        [Theory]
        [InlineData("A sheet name of thirty-two chars", "A sheet name of thirty-two cha")]
        [InlineData("", "Report")]
        [InlineData(null, "Report")]
        public void SheetNameIsCutToThirtyCharactersOrReport(string sheetName, string expected)
        {
            // Properties is called once per export, so the two runs write into separate
            // directories and cannot overwrite one another.
            string path, zipPath;
            Export.ExportRecordWithoutZip(Sales(), Properties(sheetName), out path, true);
            Export.ExportRecord(Sales(), Properties(sheetName), out zipPath, true);

            // A 32-character name comes back cut to its first 30 characters, one fewer than the 31
            // an .xls sheet name may hold. Empty and null names both give "Report", through either
            // entry point.
            Assert.Equal(expected, Read(path).GetSheetAt(0).SheetName);
            Assert.Equal(expected, Read(zipPath).GetSheetAt(0).SheetName);
        }

        [Fact]
        public void TableWithoutTotalRowHasNoBorders()
        {
            string path;
            Export.ExportRecord(Sales(false), Properties(), out path, true);

            ISheet sheet = Read(path).GetSheetAt(0);
            // Rows 1 and 2 are the two data rows; with no Total row, none of their cells gets a
            // bottom border.
            Assert.All(sheet.GetRow(1).Cells.Concat(sheet.GetRow(2).Cells), c => Assert.Equal(BorderStyle.None, c.CellStyle.BorderBottom));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RowsPastOneSheetGoOnOntoANewSheetWithTheColumnNames(bool zip)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Number", typeof(int));
            dt.Columns.Add("Note", typeof(string));
            // 65537 records plus the column-name row make 65538 rows, two more than the 65536 rows
            // an .xls sheet holds.
            for (int i = 1; i <= 65537; i++)
                dt.Rows.Add(i, i == 65537 ? "Total" : "");
            string path;
            if (zip)
                Export.ExportRecord(dt, Properties(), out path, true);
            else
                Export.ExportRecordWithoutZip(dt, Properties(), out path, true);

            HSSFWorkbook book = Read(path);
            Assert.Equal(2, book.NumberOfSheets);
            // The first sheet's last row, index 65535, holds record 65535, because row 0 holds the
            // names.
            Assert.Equal(65535, book.GetSheetAt(0).GetRow(65535).GetCell(0).NumericCellValue);
            ISheet second = book.GetSheetAt(1);
            // The second sheet starts again with the column names in heading style, followed by
            // records 65536 and 65537.
            Assert.Equal("Number", second.GetRow(0).GetCell(0).StringCellValue);
            Assert.True(IsHeading(book, second.GetRow(0).GetCell(0)));
            Assert.Equal(65536, second.GetRow(1).GetCell(0).NumericCellValue);
            Assert.False(IsHeading(book, second.GetRow(1).GetCell(0)));
            Assert.Equal(65537, second.GetRow(2).GetCell(0).NumericCellValue);
            // Column 1 holds "Total", so this shows that the Total row keeps its heading look
            // after moving to the new sheet.
            Assert.True(IsHeading(book, second.GetRow(2).GetCell(1)));
            // Nothing follows the Total row.
            Assert.Null(second.GetRow(3));
        }
    }
}
