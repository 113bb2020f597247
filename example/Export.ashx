<%@ WebHandler Language="C#" Class="ExportHandler" %>
using System;
using System.Data;
using System.IO;
using System.Web;
using ExportLibrary;

/// <summary>
/// Sends a small sales table as Sales.zip, or as Sales.xls when the query string has zip=0.
/// </summary>
public class ExportHandler : IHttpHandler
{
    public bool IsReusable
    {
        get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
        DataTable dtSales = new DataTable();
        dtSales.Columns.Add("Item", typeof(string));
        dtSales.Columns.Add("Qty", typeof(int));
        dtSales.Columns.Add("Amount", typeof(decimal));
        dtSales.Columns.Add("Date", typeof(DateTime));
        dtSales.Rows.Add("Apples", 3, 1.5m, new DateTime(2026, 1, 2));
        dtSales.Rows.Add("Pears", 4, 2.25m, new DateTime(2026, 1, 3));
        dtSales.Rows.Add("Plums", 10, 4.8m, new DateTime(2026, 1, 5));
        dtSales.Rows.Add("Total", 17, 8.55m, DBNull.Value);

        ExportProperties objExportProperties = new ExportProperties();
        objExportProperties.FileDirectoryPath = Path.GetTempPath();
        objExportProperties.FileName = "Sales";
        objExportProperties.ReportSheetName = "Sales";
        objExportProperties.CompanyName = "Acme Ltd";
        objExportProperties.SetParameter("Region:", "North");

        string FilePath;
        if (context.Request.QueryString["zip"] == "0")
            Export.ExportRecordWithoutZip(dtSales, objExportProperties, out FilePath, false);
        else
            Export.ExportRecord(dtSales, objExportProperties, out FilePath, false);
    }
}
