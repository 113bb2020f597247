// Stand-in for the commercial SpreadsheetGear: the flags of IRange.CopyFromDataTable.
using System;

namespace SpreadsheetGear.Data
{
    [Flags]
    public enum SetDataFlags
    {
        WrapToNewWorksheet = 1
    }
}
