// Stand-in for the commercial SpreadsheetGear: ranges of cells and their formats.
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using NPOI.SS.UserModel;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Data;

namespace SpreadsheetGear
{
    // The values are NPOI's, which SaveAs writes.
    public enum HAlign
    {
        Left = (int)HorizontalAlignment.Left,
        Center = (int)HorizontalAlignment.Center,
        Right = (int)HorizontalAlignment.Right
    }

    public enum VAlign
    {
        Center = (int)VerticalAlignment.Center
    }

    public enum LineStyle
    {
        Continuous
    }

    public enum BorderWeight
    {
        Thin = (int)BorderStyle.Thin
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.Black; }
        }

        public static Color Cyan
        {
            get { return Color.Cyan; }
        }

        public static Color Yellow
        {
            get { return Color.Yellow; }
        }
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        IRange Cells { get; }
        IRange Columns { get; }
        object Value { get; set; }
        string NumberFormat { set; }
        HAlign HorizontalAlignment { set; }
        VAlign VerticalAlignment { set; }
        Font Font { get; }
        Interior Interior { get; }
        IBorders Borders { get; }
        Style Style { set; }
        void Merge();
        void AutoFit();
        void CopyFromDataTable(DataTable dataTable, SetDataFlags flags);
    }

    public interface IBorders
    {
        LineStyle LineStyle { set; }
        Color Color { set; }
        BorderWeight Weight { set; }
    }

    /// <summary>
    /// Cells row1 to row2, column1 to column2 of a worksheet; a range's indexers count from its top-left cell and may reach past it.
    /// </summary>
    internal class Range : IRange
    {
        private readonly Worksheet sheet;
        private readonly int row1, column1, row2, column2;

        public Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            this.sheet = sheet;
            this.row1 = row1;
            this.column1 = column1;
            this.row2 = row2;
            this.column2 = column2;
        }

        public IRange this[int row, int column]
        {
            get { return this[row, column, row, column]; }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(sheet, this.row1 + row1, this.column1 + column1, this.row1 + row2, this.column1 + column2); }
        }

        public IRange Cells
        {
            get { return this; }
        }

        // AutoFit on the columns of a range fits their widths, which is the only AutoFit here.
        public IRange Columns
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the top-left cell's value; sets every cell's.
        /// </summary>
        public object Value
        {
            get
            {
                Cell cell = sheet.FindCell(row1, column1);
                return cell == null ? null : cell.Value;
            }
            set { Each(cell => cell.Value = value); }
        }

        public string NumberFormat
        {
            set { Each(cell => cell.NumberFormat = value); }
        }

        public HAlign HorizontalAlignment
        {
            set { Each(cell => cell.HorizontalAlignment = value); }
        }

        public VAlign VerticalAlignment
        {
            set { Each(cell => cell.VerticalAlignment = value); }
        }

        public Font Font
        {
            get { return new Font(this); }
        }

        public Interior Interior
        {
            get { return new Interior(this); }
        }

        public IBorders Borders
        {
            get { return new Borders(this); }
        }

        public Style Style
        {
            // Only the style's boldness is copied onto each cell in this stub. In SpreadsheetGear
            // the range takes the style itself, along with every format setting the style carries.
            set { Each(cell => cell.Bold = value.Bold); }
        }

        public void Merge()
        {
            sheet.Merge(row1, column1, row2, column2);
        }

        public void AutoFit()
        {
            sheet.AutoFit(column1, column2);
        }

        /// <summary>
        /// The column names in the range's first row and each row of the table below it. With WrapToNewWorksheet,
        /// rows past the sheet's end go on onto new worksheets, each starting again with the column names.
        /// </summary>
        public void CopyFromDataTable(DataTable dataTable, SetDataFlags flags)
        {
            object[] names = dataTable.Columns.Cast<DataColumn>().Select(column => (object)column.ColumnName).ToArray();
            Worksheet target = sheet;
            int row = row1;
            CopyRow(target, row, names);
            foreach (DataRow dataRow in dataTable.Rows)
            {
                if (++row == Worksheet.MaxRows && (flags & SetDataFlags.WrapToNewWorksheet) != 0)
                {
                    target = target.Workbook.Worksheets.Add();
                    row = 0;
                    CopyRow(target, row++, names);
                }
                CopyRow(target, row, dataRow.ItemArray);
            }
        }

        private void CopyRow(Worksheet target, int row, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                target.GetCell(row, column1 + i).Value = values[i] is DBNull ? null : values[i];
            }
        }

        internal void Each(Action<Cell> action)
        {
            for (int row = row1; row <= row2; row++)
            {
                for (int column = column1; column <= column2; column++)
                {
                    action(sheet.GetCell(row, column));
                }
            }
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public bool Bold
        {
            set { range.Each(cell => cell.Bold = value); }
        }

        public double Size
        {
            set { range.Each(cell => cell.FontSize = value); }
        }

        public string Name
        {
            set { range.Each(cell => cell.FontName = value); }
        }

        public Color Color
        {
            set { range.Each(cell => cell.FontColor = value); }
        }
    }

    public class Interior
    {
        private readonly Range range;

        internal Interior(Range range)
        {
            this.range = range;
        }

        public Color Color
        {
            set { range.Each(cell => cell.Interior = value); }
        }
    }

    internal class Borders : IBorders
    {
        private readonly Range range;

        public Borders(Range range)
        {
            this.range = range;
        }

        public LineStyle LineStyle
        {
            set { range.Each(cell => cell.LineStyle = value); }
        }

        public Color Color
        {
            set { range.Each(cell => cell.BorderColor = value); }
        }

        public BorderWeight Weight
        {
            set { range.Each(cell => cell.BorderWeight = value); }
        }
    }
}
