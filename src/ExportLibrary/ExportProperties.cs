/*
 * Holds the settings one export reads: output directory and base file name, title texts, sheet
 * name, and parameter pairs that become extra title rows.
 */
using System.Collections.Generic;

namespace ExportLibrary
{
    public class ExportProperties
    {
        internal Dictionary<string, string> _SetParameter;
        public ExportProperties()
        {
            _SetParameter = new Dictionary<string, string>();
        }
        public string FileDirectoryPath { get; set;}
        /// <summary>
        /// Need to Provide File Name without Extension, Extension will Appended at run time       
        /// </summary>
        public string FileName { get; set; }
        public string CompanyName { get; set; }
        public string SubHeading { get; set; }
        public string ReportName { get; set; }
        public string ReportSheetName { get; set; }

        public bool IsSummaryInSeparteSheet { get; set; }

        /// <summary>
        /// An empty FieldName is skipped; a repeated one makes Dictionary.Add throw. Each stored
        /// pair adds one title row when CompanyName is set.
        /// </summary>
        public void SetParameter(string FieldName, string FieldValue)
        {
            if (FieldName != "")
            {
                _SetParameter.Add(FieldName, FieldValue);
            }
        }
    }
}
