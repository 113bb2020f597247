/*
 * Writes a DataTable into a formatted Excel 97-2003 workbook with SpreadsheetGear, saves it under
 * the directory and base file name held by an ExportProperties object, and can stream the saved
 * file to the current HTTP response. ExportRecord and ExportRecordWithoutZip follow the same
 * steps: place the table below optional title rows written by CreateHeaderAndParameter, shade and
 * bold rows whose text contains "total", format cells by column type, freeze the top rows, then
 * repeat that formatting on each extra sheet the copy wrapped onto. ExportRecord also packs the
 * saved .xls into a .zip and sends the zip, while ExportRecordWithoutZip sends the .xls itself.
 * WriteFileToResponse and GetMIMEType do the sending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Data;
using Ionic.Zip;
namespace ExportLibrary
{
    /// <summary>
    /// Holds only static methods and keeps no fields, so each export call builds its own workbook
    /// set and workbook.
    /// </summary>
    public class Export
    {
        /// <summary>
        /// Method will Export Datatable to Excel  
        /// </summary>
        /// <param name="dtExport">A Data Table with only those columns and rows which needs to be in Excel.</param>
        /// <param name="objExportProperties">Class which having the Export Information for Excel: Report Sheet Name, Path where physical file needs to be created and File Name</param>
        public static void ExportRecord(DataTable dtExport, ExportProperties objExportProperties,out string FilePath,bool isReturnFilePath)
        {
            // The sheet name is cut to its first 30 characters, and a null or empty name falls
            // back to "Report"; with a null name the null-conditional Length compares as false
            // instead of throwing, and a 35-character name keeps characters 0 to 29.
            string strWSName = objExportProperties.ReportSheetName;
            if (objExportProperties.ReportSheetName?.Length > 30)
            {
                strWSName = objExportProperties.ReportSheetName.Substring(0, 30);
            }
            if (string.IsNullOrEmpty(strWSName))
            {
                strWSName = "Report";
            }

            // intcol - 1 is used below as the last column index of every range, so the table needs
            // at least one column.
            int intcol = dtExport.Columns.Count;
            int introw = dtExport.Rows.Count;
            // Title rows sit above the table only when CompanyName is set: three rows for company,
            // sub heading and report name plus one per parameter, e.g. a company name with two
            // parameters gives 5, putting the column names on sheet row 5 and the first data row
            // on row 6.
            int intHeaderRows = string.IsNullOrEmpty(objExportProperties.CompanyName) ? 0 : 3 + objExportProperties._SetParameter.Count;
            IWorkbookSet factoryInstance = Factory.GetWorkbookSet();

            IWorkbook workbook = factoryInstance.Workbooks.Add();

            IRange range = null;
            IRange cells = null;

            IWorksheet worksheet = null;

            // The range starts at the first row below the titles and spans the column-name row
            // plus one row per table row; later cells.Cells indexes are relative to its top-left
            // corner, so row 0 is the column-name row and row i + 1 holds table row i. It relies
            // on the new workbook's first sheet being named "Sheet1"; the sheet is renamed right
            // after, so later lookups use strWSName.
            cells = workbook.Worksheets["Sheet1"].Cells[intHeaderRows, 0, intHeaderRows + introw, intcol - 1];
            workbook.Worksheets["Sheet1"].Name = strWSName;            

            worksheet = workbook.Worksheets[0];
            worksheet.Name = strWSName;
            
            // WrapToNewWorksheet lets rows that do not fit on the first sheet continue on added
            // sheets, which the loop over Worksheets from index 1 formats afterwards.
            cells.CopyFromDataTable(dtExport, SetDataFlags.WrapToNewWorksheet);
            


            cells.Cells[0, 0, 0, intcol - 1].Font.Bold = true;



            // Both branches shade the column-name row cyan; only with a company name are the title
            // and parameter rows written above it, filling the intHeaderRows rows reserved
            // earlier.
            if (!string.IsNullOrEmpty(objExportProperties.CompanyName))
            {
                cells.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;
                CreateHeaderAndParameter(objExportProperties, workbook, worksheet, objExportProperties.IsSummaryInSeparteSheet, intcol);
               
            }
            else
            {
                cells.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;
               
            }



            // Font size and name cover the column-name row and the introw data rows of the range.
            cells.Cells[0, 0, introw, intcol - 1].Font.Size = 10;
            cells.Cells[0, 0, introw, intcol - 1].Font.Name = "Arial";
          
            ////Select Condition To Bold and Set Shading Total
           
            bool blnSummaryBold = false;
             
            // Each data cell is visited once: its text, lower-cased and trimmed, marks the whole
            // row as a summary row if it contains "total" (so "Grand Total" and "Subtotal" match,
            // while a DBNull value, whose text is empty, never does), and the column's DataType
            // picks the cell format.
            for (int i = 0; i < dtExport.Rows.Count; i++)
            {
                for (int j = 0; j <= dtExport.Columns.Count - 1; j++)
                {
                    if (dtExport.Rows[i][j].ToString().ToLower().Trim().Contains("total"))
                    {
                        cells.Cells[i + 1, 0, i + 1, intcol - 1].Interior.Color = Colors.Cyan;
                        cells.Cells[i + 1, 0, i + 1, intcol - 1].Font.Bold =true;



                        blnSummaryBold = true;
                    }

                    // Decimal and Double columns show three decimals and are right-aligned, e.g.
                    // 12.5 displays as 12.500; integer columns of any width are only
                    // right-aligned; DateTime columns are left-aligned with a day-month-year
                    // format; every other type falls to the left-aligned last branch.
                    if (dtExport.Columns[j].DataType == System.Type.GetType("System.Decimal") || dtExport.Columns[j].DataType == System.Type.GetType("System.Double"))
                    {
                        cells.Cells[i + 1, j].NumberFormat = "0.000";
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Right;
                    }
                    else if (dtExport.Columns[j].DataType == System.Type.GetType("System.Int64") || dtExport.Columns[j].DataType == System.Type.GetType("System.Int32")
                        || dtExport.Columns[j].DataType == System.Type.GetType("System.Int16") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt16")
                        || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt32") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt64"))
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Right;
                    }
                    else if(dtExport.Columns[j].DataType == System.Type.GetType("System.DateTime"))
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Left;
                            cells.Cells[i + 1, j].NumberFormat = "dd-mmm-yyyy";
                    }
                    else //If String
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Left;
                        cells.Cells[i + 1, j].Value = cells.Cells[i + 1, j].Value;
                        
                    }
                }
            }
             
            //Code to Set Border
            if (blnSummaryBold)
            {   
                // The thin black grid is drawn only when at least one summary row was found, and
                // covers the data rows below the column-name row, e.g. with 5 title rows and 100
                // data rows it spans sheet rows 6 to 105.
                range = workbook.Worksheets[strWSName].Cells[intHeaderRows + 1, 0, intHeaderRows + introw, intcol - 1];
                IBorders border = range.Borders;
                border.LineStyle = LineStyle.Continuous;
                border.Color = Colors.Black;
                border.Weight = BorderWeight.Thin;
            }

            //To Freeze Top Heading Row
            workbook.Worksheets[strWSName].WindowInfo.ScrollRow = 0;
            // Freezing intHeaderRows + 1 rows keeps the title rows and the column-name row in view
            // while scrolling, e.g. 6 rows for a company name with two parameters, or just 1
            // without a company name.
            workbook.Worksheets[strWSName].WindowInfo.SplitRows = intHeaderRows + 1;
            workbook.Worksheets[strWSName].WindowInfo.FreezePanes = true;

            // AutoFit runs after the number formats are set, so column widths are measured on the
            // formatted values.
            workbook.Worksheets[strWSName].UsedRange.Columns.AutoFit();

            //Rows of the Table on the Sheets before this one: an Excel 97-2003 Sheet holds 65536 Rows with the Heading and Column Name Rows
            int intRowOffset = 65535 - intHeaderRows;
            // Index 0 is the first sheet, already formatted; each later sheet is one the copy
            // wrapped onto. The indexing here treats row 0 of such a sheet as its column-name row
            // and rows 1 to 65535 as table rows starting at intRowOffset, e.g. with 5 title rows
            // the second sheet starts at table row 65530 and the third at 131065.
            for (int i = 1; i < workbook.Worksheets.Count; i++)
            {
                // range is only the sheet's first row, but range.Cells indexes count from its
                // top-left cell, so range.Cells[rowCnt + 1, ...] reaches down into the data rows
                // below it.
                range = workbook.Worksheets[i].Cells[0, 0, 0, intcol - 1];

                 
                
                    range.Cells[0, 0, 0, intcol - 1].Font.Bold = true;
                
                
                    range.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;
                
                

                //To Freeze Top Heading Row
                workbook.Worksheets[i].WindowInfo.ScrollRow = 0;
                // Only the column-name row is frozen on continuation sheets, since the title rows
                // are written only on the first sheet.
                workbook.Worksheets[i].WindowInfo.SplitRows = 1;
                workbook.Worksheets[i].WindowInfo.FreezePanes = true;

                workbook.Worksheets[i].UsedRange.Columns.AutoFit();

                //Select Condition To Bold and Set Shading Total
               
                bool blnSummaryBOLD = false;
                // The loop stops at whichever comes first: the 65535 table rows a continuation
                // sheet holds below its column-name row, or the end of the table, so the last
                // sheet formats only the rows left over.
                for (int rowCnt = 0; rowCnt < 65535 && intRowOffset + rowCnt < dtExport.Rows.Count; rowCnt++)
                {
                    for (int j = 0; j <= dtExport.Columns.Count - 1; j++)
                    {
                        // Same summary-row test and type formatting as on the first sheet, shifted
                        // by intRowOffset to the table row shown on this sheet.
                        if (dtExport.Rows[intRowOffset + rowCnt][j].ToString().ToLower().Trim().Contains("total"))
                        {
                            range.Cells[rowCnt + 1, 0, rowCnt + 1, intcol - 1].Interior.Color = Colors.Cyan;
                            range.Cells[rowCnt + 1, 0, rowCnt + 1, intcol - 1].Font.Bold = true;
                            blnSummaryBOLD = true;
                        }

                        if (dtExport.Columns[j].DataType == System.Type.GetType("System.Decimal") || dtExport.Columns[j].DataType == System.Type.GetType("System.Double"))
                        {
                            range.Cells[rowCnt + 1, j].NumberFormat = "0.000";
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Right;
                        }
                        else if (dtExport.Columns[j].DataType == System.Type.GetType("System.Int64") || dtExport.Columns[j].DataType == System.Type.GetType("System.Int32")
                            || dtExport.Columns[j].DataType == System.Type.GetType("System.Int16") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt16")
                            || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt32") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt64"))
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Right;
                        }
                        else if (dtExport.Columns[j].DataType == System.Type.GetType("System.DateTime"))
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Left;
                            range.Cells[rowCnt + 1, j].NumberFormat = "dd-mmm-yyyy";
                        }
                        else //If String
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Left;
                            range.Cells[rowCnt + 1, j].Value = range.Cells[rowCnt + 1, j].Value;
                        }
                    }
                }
                // Moves the offset to the first table row of the next sheet.
                intRowOffset += 65535;
            } 
            
            // The path is joined with a backslash and the extension appended here;
            // FileFormat.Excel8 writes the Excel 97-2003 .xls format, whose 65536-row sheets match
            // the offsets used above.
            string FilePathXLS = objExportProperties.FileDirectoryPath + @"\" + objExportProperties.FileName + ".xls";
            workbook.SaveAs(FilePathXLS, FileFormat.Excel8);

           
            string FilePathZip = objExportProperties.FileDirectoryPath + @"\" + objExportProperties.FileName + ".zip";
            // The archive holds the .xls at its root (empty directory path for the entry) and is
            // saved next to it, so both files remain in the directory.
            using (ZipFile Zip = new ZipFile())
             {
                 Zip.AddFile(FilePathXLS, "");
                 Zip.Save(FilePathZip);
             }        

            // The workbook is closed only after both files are written; FilePath reports the .xls
            // path even though the download is the .zip.
            workbook.Close();
            FilePath = FilePathXLS;
            // With isReturnFilePath false the zip is sent to the browser; when the file exists
            // WriteFileToResponse ends the response, which in ASP.NET aborts the request thread,
            // so caller code after this call may not run.
            if (!isReturnFilePath)
                WriteFileToResponse(objExportProperties.FileDirectoryPath, objExportProperties.FileName, ".zip");
        }
        /// <summary>
        /// Same steps as ExportRecord, but no zip is made: the .xls alone is saved and, when
        /// isReturnFilePath is false, sent to the response; FilePath returns that .xls path either
        /// way.
        /// </summary>
        public static void ExportRecordWithoutZip(DataTable dtExport, ExportProperties objExportProperties, out string FilePath, bool isReturnFilePath)
        {
            string strWSName = objExportProperties.ReportSheetName;
            if (objExportProperties.ReportSheetName?.Length > 30)
            {
                strWSName = objExportProperties.ReportSheetName.Substring(0, 30);
            }
            if (string.IsNullOrEmpty(strWSName))
            {
                strWSName = "Report";
            }
            
            int intcol = dtExport.Columns.Count;
            int introw = dtExport.Rows.Count;
            // Must equal the number of rows CreateHeaderAndParameter writes, or the table would
            // overlap the titles or leave empty rows between them.
            int intHeaderRows = string.IsNullOrEmpty(objExportProperties.CompanyName) ? 0 : 3 + objExportProperties._SetParameter.Count;
            IWorkbookSet factoryInstance = Factory.GetWorkbookSet();

            IWorkbook workbook = factoryInstance.Workbooks.Add();


            IRange range = null;
            IRange cells = null;

            IWorksheet worksheet = null;

            cells = workbook.Worksheets["Sheet1"].Cells[intHeaderRows, 0, intHeaderRows + introw, intcol - 1];
            workbook.Worksheets["Sheet1"].Name = strWSName;

            worksheet = workbook.Worksheets[0];
            worksheet.Name = strWSName;

            // As in ExportRecord, rows past the first sheet wrap onto added sheets that the later
            // loop formats.
            cells.CopyFromDataTable(dtExport, SetDataFlags.WrapToNewWorksheet);



            cells.Cells[0, 0, 0, intcol - 1].Font.Bold = true;


            if (!string.IsNullOrEmpty(objExportProperties.CompanyName))
            {
                cells.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;
                CreateHeaderAndParameter(objExportProperties, workbook, worksheet, objExportProperties.IsSummaryInSeparteSheet, intcol);
            }
            else
            {
                cells.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;
            }

            cells.Cells[0, 0, introw, intcol - 1].Font.Size = 10;
            cells.Cells[0, 0, introw, intcol - 1].Font.Name = "Arial";
             
            ////Select Condition To Bold and Set Shading Total

            bool blnSummaryBold = false;
             
            for (int i = 0; i < dtExport.Rows.Count; i++)
            {
                for (int j = 0; j <= dtExport.Columns.Count - 1; j++)
                {
                    if (dtExport.Rows[i][j].ToString().ToLower().Trim().Contains("total"))
                    {
                        cells.Cells[i + 1, 0, i + 1, intcol - 1].Interior.Color = Colors.Cyan;
                        cells.Cells[i + 1, 0, i + 1, intcol - 1].Font.Bold = true;
                        blnSummaryBold = true;
                    }


                    if (dtExport.Columns[j].DataType == System.Type.GetType("System.Decimal") || dtExport.Columns[j].DataType == System.Type.GetType("System.Double"))
                    {
                        cells.Cells[i + 1, j].NumberFormat = "0.000";
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Right;
                    }
                    else if (dtExport.Columns[j].DataType == System.Type.GetType("System.Int64") || dtExport.Columns[j].DataType == System.Type.GetType("System.Int32")
                        || dtExport.Columns[j].DataType == System.Type.GetType("System.Int16") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt16")
                        || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt32") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt64"))
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Right;
                    }
                    else if (dtExport.Columns[j].DataType == System.Type.GetType("System.DateTime"))
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Left;
                        cells.Cells[i + 1, j].NumberFormat = "dd-mmm-yyyy";
                    }
                    else //If String
                    {
                        cells.Cells[i + 1, j].HorizontalAlignment = HAlign.Left;
                        cells.Cells[i + 1, j].Value = cells.Cells[i + 1, j].Value;
                    }


                }
            }
            

            
            //Code to Set Border
            if (blnSummaryBold)
            {
                range = workbook.Worksheets[strWSName].Cells[intHeaderRows + 1, 0, intHeaderRows + introw, intcol - 1];
                IBorders border = range.Borders;
                border.LineStyle = LineStyle.Continuous;
                border.Color = Colors.Black;
                border.Weight = BorderWeight.Thin;
            }

            //To Freeze Top Heading Row
            workbook.Worksheets[strWSName].WindowInfo.ScrollRow = 0;
            workbook.Worksheets[strWSName].WindowInfo.SplitRows = intHeaderRows + 1;
            workbook.Worksheets[strWSName].WindowInfo.FreezePanes = true;

            workbook.Worksheets[strWSName].UsedRange.Columns.AutoFit();


            //Rows of the Table on the Sheets before this one: an Excel 97-2003 Sheet holds 65536 Rows with the Heading and Column Name Rows
            int intRowOffset = 65535 - intHeaderRows;
            // Continuation sheets get the same treatment as in ExportRecord, with intRowOffset
            // moving 65535 table rows per sheet.
            for (int i = 1; i < workbook.Worksheets.Count; i++)
            {
                range = workbook.Worksheets[i].Cells[0, 0, 0, intcol - 1];



                range.Cells[0, 0, 0, intcol - 1].Font.Bold = true;


                range.Cells[0, 0, 0, intcol - 1].Interior.Color = Colors.Cyan;



                //To Freeze Top Heading Row
                workbook.Worksheets[i].WindowInfo.ScrollRow = 0;
                workbook.Worksheets[i].WindowInfo.SplitRows = 1;
                workbook.Worksheets[i].WindowInfo.FreezePanes = true;

                workbook.Worksheets[i].UsedRange.Columns.AutoFit();

                //Select Condition To Bold and Set Shading Total

                bool blnSummaryBOLD = false;
                for (int rowCnt = 0; rowCnt < 65535 && intRowOffset + rowCnt < dtExport.Rows.Count; rowCnt++)
                {
                    for (int j = 0; j <= dtExport.Columns.Count - 1; j++)
                    {
                         if (dtExport.Rows[intRowOffset + rowCnt][j].ToString().ToLower().Trim().Contains("total"))
                        {
                            range.Cells[rowCnt + 1, 0, rowCnt + 1, intcol - 1].Interior.Color = Colors.Cyan;
                            range.Cells[rowCnt + 1, 0, rowCnt + 1, intcol - 1].Font.Bold = true;
                            blnSummaryBOLD = true;
                        }

                        if (dtExport.Columns[j].DataType == System.Type.GetType("System.Decimal") || dtExport.Columns[j].DataType == System.Type.GetType("System.Double"))
                        {
                            range.Cells[rowCnt + 1, j].NumberFormat = "0.000";
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Right;
                        }
                        else if (dtExport.Columns[j].DataType == System.Type.GetType("System.Int64") || dtExport.Columns[j].DataType == System.Type.GetType("System.Int32")
                            || dtExport.Columns[j].DataType == System.Type.GetType("System.Int16") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt16")
                            || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt32") || dtExport.Columns[j].DataType == System.Type.GetType("System.UInt64"))
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Right;
                        }
                        else if (dtExport.Columns[j].DataType == System.Type.GetType("System.DateTime"))
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Left;
                            range.Cells[rowCnt + 1, j].NumberFormat = "dd-mmm-yyyy";
                        }
                        else //If String
                        {
                            range.Cells[rowCnt + 1, j].HorizontalAlignment = HAlign.Left;
                            range.Cells[rowCnt + 1, j].Value = range.Cells[rowCnt + 1, j].Value;
                        }
                    }

                }
                intRowOffset += 65535;
            }

            string FilePathXLS = objExportProperties.FileDirectoryPath + @"\" + objExportProperties.FileName + ".xls";
            // Saved and sent as .xls, so GetMIMEType receives ".xls" here.
            workbook.SaveAs(FilePathXLS, FileFormat.Excel8);
            workbook.Close();
            FilePath = FilePathXLS;
            if (!isReturnFilePath)
                WriteFileToResponse(objExportProperties.FileDirectoryPath, objExportProperties.FileName, ".xls");
        }
        /// <summary>
        /// Fills the rows reserved by intHeaderRows: company name, sub heading and report name on
        /// rows 0 to 2, each merged across the table's intcol columns and centered, then one
        /// left-aligned row per stored parameter from row 3 on.
        /// </summary>
        private static void CreateHeaderAndParameter(ExportProperties objExportProperties, IWorkbook workbook, IWorksheet worksheet, bool IsSummary, int intcol)
        {
            IRange range = worksheet.Cells[0, 0, 0, intcol - 1];
            range.Value = objExportProperties.CompanyName;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            // The style is applied first and the font name and color after it, so these override
            // the style's font.
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            // Indexes are relative to range, so this merges the same row range was set to, across
            // all table columns.
            range.Cells[0, 0, 0, intcol - 1].Merge();

            range = worksheet.Cells[1, 0, 1, intcol - 1];
            range.Value = objExportProperties.SubHeading;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            range.Cells[0, 0, 0, intcol - 1].Merge();

            range = worksheet.Cells[2, 0, 2, intcol - 1];
            range.Value = objExportProperties.ReportName;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            range.Cells[0, 0, 0, intcol - 1].Merge();

            if (objExportProperties._SetParameter.Count > 0)
            {
                range = worksheet.Cells[3, 0, 3, intcol - 1];
                int intRow = 3;
                // Each parameter takes one row in the dictionary's enumeration order, as key and
                // value joined by a space, e.g. key "Branch:" and value "North" give "Branch:
                // North"; intRow ends at 3 plus the parameter count.
                foreach (KeyValuePair<string, string> KVP in objExportProperties._SetParameter)
                {
                    range = worksheet.Cells[intRow, 0, intRow, intcol - 1];
                    range.Value = KVP.Key + " " + KVP.Value;
                    range.HorizontalAlignment = HAlign.Left;
                    range.VerticalAlignment = VAlign.Center;
                    range.Style = workbook.Styles["Heading 4"];
                    range.Font.Name = "Times New Roman";
                    range.Font.Color = Colors.Yellow;
                    range.Cells[0, 0, 0, intcol - 1].Merge();
                    intRow++;
                }
            }
        }
        /// <summary>
        /// Writes only the three title rows on rows 0 to 2, laid out as in
        /// CreateHeaderAndParameter, with no parameter rows.
        /// </summary>
        private static void CreateHeader(ExportProperties objExportProperties, IWorkbook workbook, IWorksheet worksheet, bool IsSummary, int intcol)
        {
            IRange range = worksheet.Cells[0, 0, 0, intcol - 1];
            range.Value = objExportProperties.CompanyName;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            range.Cells[0, 0, 0, intcol - 1].Merge();

            range = worksheet.Cells[1, 0, 1, intcol - 1];
            range.Value = objExportProperties.SubHeading;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            range.Cells[0, 0, 0, intcol - 1].Merge();

            range = worksheet.Cells[2, 0, 2, intcol - 1];
            range.Value = objExportProperties.ReportName;
            range.HorizontalAlignment = HAlign.Center;
            range.VerticalAlignment = VAlign.Center;
            range.Style = workbook.Styles["Heading 4"];
            range.Font.Name = "Arial";
            range.Font.Color = Colors.Black;
            range.Cells[0, 0, 0, intcol - 1].Merge();

        }
        /// <summary>
        /// All dots are removed before matching, so ".zip" and "zip" both match; matching is
        /// case-sensitive, so ".ZIP" falls to the default branch and throws. This class passes only
        /// ".zip" and ".xls".
        /// </summary>
        private static string GetMIMEType(string FileExt)
        {
            switch (FileExt.Replace(".", ""))
            {
                case "html":
                    return "text / html";
                case "zip":
                    return "application/zip";
                case "xls":
                    return "application/ms-excel";
                case "":
                    return "css";
                case "text/css":
                    return "text/css";
                case "gif":
                    return "image/gif";
                case "xbm":
                    return "image/x-xbitmap";
                case "xpm":
                    return "image/x-xpixmap";
                case "png":
                    return "image/x-png";
                case "ief":
                    return "image/ief";
                case "jpeg":
                case "jpg":
                case "jpe":
                    return "image/jpeg";
                case "tiff":
                case "tif":
                    return "image/tiff";
                case "rgb":
                    return "image/rgb";
                case "g3f":
                    return "image/g3fax";
                case "bmp":
                    return "image/x-ms-bmp";
                case "rtf":
                    return "application/rtf";
                case "doc":
                    return "application/msword";
                case "oda":
                    return "application/oda";
                case "ppt":
                    return "application/ms-powerpoint";
                case "pdf":
                    return "application/x-pdf ";
                case "csv":
                    return "text/csv";
                default:
                    throw new Exception("Invalid File Extension");
            }
        }
        /// <summary>
        /// The path is built the same way as in the export methods; if that file is missing,
        /// nothing is written and the response is left as it was.
        /// </summary>
        private static void WriteFileToResponse(string FileDirectory, string StrFileName, string FileExt)
        {
            FileInfo objFileInfo = new FileInfo(FileDirectory + "\\" + StrFileName + FileExt);

            if (objFileInfo.Exists)
            {
                // Clearing buffered content and headers first keeps page output already buffered
                // out of the download; HttpContext.Current is used, so this must run during an
                // ASP.NET request.
                HttpContext.Current.Response.ClearContent();
                HttpContext.Current.Response.ClearHeaders();
                // The download name is the base file name plus extension, without the directory.
                HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=" + StrFileName + FileExt);
                // An extension GetMIMEType has no entry for throws here, after content and headers
                // have already been cleared.
                HttpContext.Current.Response.ContentType = GetMIMEType(FileExt);
                HttpContext.Current.Response.WriteFile(objFileInfo.FullName);
                // Ends the request after the file is written; in ASP.NET this is done by aborting
                // the thread.
                HttpContext.Current.Response.End();
            }
        }
    }
}
