// Stand-in for the commercial SpreadsheetGear: how the stand-in keeps one cell, its value and its format.
using System.Drawing;

namespace SpreadsheetGear.Advanced.Cells
{
    public class Cell
    {
        public object Value;
        public string NumberFormat;
        public HAlign? HorizontalAlignment;
        public VAlign? VerticalAlignment;
        public bool Bold;
        public double? FontSize;
        public string FontName;
        public Color? FontColor;
        public Color? Interior;
        public LineStyle? LineStyle;
        public BorderWeight BorderWeight = BorderWeight.Thin;
        public Color? BorderColor;

        /// <summary>
        /// Cells with the same key share one font in the saved file.
        /// </summary>
        public string FontKey
        {
            get { return string.Join("|", Bold, FontSize, FontName, FontColor); }
        }

        /// <summary>
        /// Cells with the same key share one cell style in the saved file.
        /// </summary>
        public string StyleKey
        {
            get { return string.Join("|", FontKey, NumberFormat, HorizontalAlignment, VerticalAlignment, Interior, LineStyle, BorderWeight, BorderColor); }
        }
    }
}
