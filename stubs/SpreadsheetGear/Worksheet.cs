// Stand-in for the commercial SpreadsheetGear: a worksheet, its cells kept in memory until the workbook is saved.
using System;
using System.Collections.Generic;
using System.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using SpreadsheetGear.Advanced.Cells;

namespace SpreadsheetGear
{
    public interface IWorksheet
    {
        string Name { get; set; }
        IRange Cells { get; }
        IRange UsedRange { get; }
        WindowInfo WindowInfo { get; }
    }

    public class WindowInfo
    {
        public int ScrollRow { get; set; }
        public int SplitRows { get; set; }
        public bool FreezePanes { get; set; }
    }

    internal class Worksheet : IWorksheet
    {
        // What an Excel 97-2003 sheet holds; cells past it are kept out of the saved file.
        internal const int MaxRows = 65536;
        internal const int MaxColumns = 256;

        internal readonly Workbook Workbook;
        private readonly Dictionary<Tuple<int, int>, Cell> cells = new Dictionary<Tuple<int, int>, Cell>();
        private readonly List<CellRangeAddress> merged = new List<CellRangeAddress>();
        private readonly SortedSet<int> autoFitColumns = new SortedSet<int>();
        private readonly WindowInfo windowInfo = new WindowInfo();

        public Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
        }

        public string Name { get; set; }

        public IRange Cells
        {
            get { return new Range(this, 0, 0, MaxRows - 1, MaxColumns - 1); }
        }

        public IRange UsedRange
        {
            get
            {
                int lastRow = 0, lastColumn = 0;
                foreach (Tuple<int, int> key in cells.Keys)
                {
                    lastRow = Math.Max(lastRow, key.Item1);
                    lastColumn = Math.Max(lastColumn, key.Item2);
                }
                return new Range(this, 0, 0, lastRow, lastColumn);
            }
        }

        public WindowInfo WindowInfo
        {
            get { return windowInfo; }
        }

        internal Cell FindCell(int row, int column)
        {
            Cell cell;
            cells.TryGetValue(Tuple.Create(row, column), out cell);
            return cell;
        }

        internal Cell GetCell(int row, int column)
        {
            Cell cell = FindCell(row, column);
            if (cell == null)
            {
                cell = new Cell();
                cells.Add(Tuple.Create(row, column), cell);
            }
            return cell;
        }

        internal void Merge(int row1, int column1, int row2, int column2)
        {
            merged.Add(new CellRangeAddress(row1, row2, column1, column2));
        }

        internal void AutoFit(int column1, int column2)
        {
            // Columns are only noted here and sized in Save, so values written after the call
            // still count. SpreadsheetGear fits the widths at the time of the call.
            for (int column = column1; column <= column2; column++)
            {
                autoFitColumns.Add(column);
            }
        }

        internal void Save(HSSFWorkbook book, Dictionary<string, ICellStyle> cellStyles, Dictionary<string, IFont> fonts)
        {
            ISheet sheet = book.CreateSheet(Name);
            foreach (KeyValuePair<Tuple<int, int>, Cell> entry in cells)
            {
                if (entry.Key.Item1 >= MaxRows || entry.Key.Item2 >= MaxColumns)
                {
                    continue;
                }
                IRow row = sheet.GetRow(entry.Key.Item1) ?? sheet.CreateRow(entry.Key.Item1);
                ICell cell = row.CreateCell(entry.Key.Item2);
                SetValue(cell, entry.Value.Value);
                cell.CellStyle = GetCellStyle(book, entry.Value, cellStyles, fonts);
            }
            foreach (CellRangeAddress region in merged)
            {
                if (region.LastRow < MaxRows && region.LastColumn < MaxColumns)
                {
                    sheet.AddMergedRegion(region);
                }
            }
            if (windowInfo.FreezePanes)
            {
                sheet.CreateFreezePane(0, windowInfo.SplitRows, 0, windowInfo.ScrollRow + windowInfo.SplitRows);
            }
            foreach (int column in autoFitColumns)
            {
                if (column < MaxColumns)
                {
                    sheet.AutoSizeColumn(column);
                }
            }
        }

        private static void SetValue(ICell cell, object value)
        {
            if (value == null)
            {
                return;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.DateTime)
            {
                cell.SetCellValue((DateTime)value);
            }
            else if (typeCode == TypeCode.Boolean)
            {
                cell.SetCellValue((bool)value);
            }
            else if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }

        private static ICellStyle GetCellStyle(HSSFWorkbook book, Cell format, Dictionary<string, ICellStyle> cellStyles, Dictionary<string, IFont> fonts)
        {
            ICellStyle style;
            if (cellStyles.TryGetValue(format.StyleKey, out style))
            {
                return style;
            }
            IFont font;
            if (!fonts.TryGetValue(format.FontKey, out font))
            {
                font = book.CreateFont();
                font.IsBold = format.Bold;
                if (format.FontSize != null)
                    font.FontHeightInPoints = format.FontSize.Value;
                if (format.FontName != null)
                    font.FontName = format.FontName;
                if (format.FontColor != null)
                    font.Color = PaletteIndex(book, format.FontColor.Value);
                fonts.Add(format.FontKey, font);
            }
            style = book.CreateCellStyle();
            style.SetFont(font);
            if (format.NumberFormat != null)
                style.DataFormat = book.CreateDataFormat().GetFormat(format.NumberFormat);
            if (format.HorizontalAlignment != null)
                style.Alignment = (HorizontalAlignment)format.HorizontalAlignment.Value;
            if (format.VerticalAlignment != null)
                style.VerticalAlignment = (VerticalAlignment)format.VerticalAlignment.Value;
            if (format.Interior != null)
            {
                style.FillForegroundColor = PaletteIndex(book, format.Interior.Value);
                style.FillPattern = FillPattern.SolidForeground;
            }
            if (format.LineStyle != null)
            {
                style.BorderTop = style.BorderBottom = style.BorderLeft = style.BorderRight = (BorderStyle)format.BorderWeight;
            }
            if (format.BorderColor != null)
            {
                style.TopBorderColor = style.BottomBorderColor = style.LeftBorderColor = style.RightBorderColor = PaletteIndex(book, format.BorderColor.Value);
            }
            cellStyles.Add(format.StyleKey, style);
            return style;
        }

        /// <summary>
        /// The nearest colour of the .xls palette.
        /// </summary>
        private static short PaletteIndex(HSSFWorkbook book, Color color)
        {
            return book.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B).Indexed;
        }
    }
}
