// Stand-in for the Notification Server's ReportManagementService: runs a report of the data file
// (DataFile: App_Data/ServiceDesk.xml or its copy in WORKFLOW_DATA, section <reports>) by its GUID
// and answers its rows as a DataSet's XML with its schema, so that the columns keep their types.
//
//   <report guid="..." name="...">
//     <parameter name="ResourceType" column="ResourceType"/>      rows whose column equals the value
//     <parameter name="SearchString" column="Name" match="contains"/>
//     <parameter name="LoginNameOrEmail" column="Name,Email"/>    any of the columns
//     <parameter name="MaxResults" match="top"/>                  at most that many rows (0: all)
//     <parameter name="QueryTimeout"/>                            taken, filters nothing
//     <column name="_ResourceGuid" type="Guid"/>                  type: a System type, String by default
//     <row _ResourceGuid="..." Name="..."/>                       a missing attribute is an empty cell
//   </report>
//
// Parameter names are matched without spaces and case ("Location Id" is "LocationId"); values
// without case; an empty value filters nothing. An unknown GUID or parameter is a SOAP fault.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace ServiceDeskServer
{
  [WebService(Namespace = "http://www.brareza.com/asdk/ns/")]
  public class ReportManagementService : WebService
  {
    [WebMethod]
    public XmlNode RunReport(string reportGuid)
    {
      return Run(reportGuid, null);
    }

    [WebMethod]
    public XmlNode RunReportWithParameters(string reportGuid, string parameters)
    {
      return Run(reportGuid, parameters);
    }

    private static XmlNode Run(string reportGuid, string parameters)
    {
      XmlElement report = FindReport(reportGuid);
      List<XmlElement> rows = new List<XmlElement>();
      foreach (XmlElement row in report.SelectNodes("row")) rows.Add(row);
      if (!string.IsNullOrEmpty(parameters))
      {
        foreach (string pair in parameters.Split(','))
        {
          int eq = pair.IndexOf('=');
          string name = eq < 0 ? pair : pair.Substring(0, eq);
          string value = eq < 0 ? string.Empty : pair.Substring(eq + 1).Trim();
          rows = Filter(report, rows, name, value);
        }
      }
      return ToDataSetXml(report, rows);
    }

    private static XmlElement FindReport(string reportGuid)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(DataFile.FilePath);
      foreach (XmlElement report in doc.SelectNodes("/*/reports/report"))
      {
        if (string.Equals(report.GetAttribute("guid"), (reportGuid ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)) return report;
      }
      throw new SoapException("No report with GUID '" + reportGuid + "'", SoapException.ClientFaultCode);
    }

    private static string Key(string name)
    {
      return name.Replace(" ", string.Empty).ToLowerInvariant();
    }

    private static List<XmlElement> Filter(XmlElement report, List<XmlElement> rows, string name, string value)
    {
      XmlElement parameter = null;
      foreach (XmlElement p in report.SelectNodes("parameter"))
      {
        if (Key(p.GetAttribute("name")) == Key(name)) parameter = p;
      }
      if (parameter == null)
      {
        throw new SoapException("Report '" + report.GetAttribute("name") + "' has no parameter '" + name.Trim() + "'", SoapException.ClientFaultCode);
      }
      string match = parameter.GetAttribute("match");
      if (value.Length == 0) return rows;
      if (match == "top")
      {
        int top = int.Parse(value, CultureInfo.InvariantCulture);
        return top > 0 && top < rows.Count ? rows.GetRange(0, top) : rows;
      }
      string columns = parameter.GetAttribute("column");
      if (columns.Length == 0) return rows;
      return rows.FindAll(row => Array.Exists(columns.Split(','), column =>
      {
        string cell = row.GetAttribute(column.Trim());
        return match == "contains"
          ? cell.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0
          : string.Equals(cell, value, StringComparison.OrdinalIgnoreCase);
      }));
    }

    private static XmlNode ToDataSetXml(XmlElement report, List<XmlElement> rows)
    {
      DataTable table = new DataTable("Row");
      foreach (XmlElement c in report.SelectNodes("column"))
      {
        string type = c.GetAttribute("type");
        table.Columns.Add(c.GetAttribute("name"), Type.GetType("System." + (type.Length > 0 ? type : "String"), true));
      }
      foreach (XmlElement row in rows)
      {
        DataRow r = table.NewRow();
        foreach (DataColumn col in table.Columns)
        {
          if (!row.HasAttribute(col.ColumnName)) continue;
          string text = row.GetAttribute(col.ColumnName);
          r[col] = col.DataType == typeof(Guid) ? new Guid(text) : Convert.ChangeType(text, col.DataType, CultureInfo.InvariantCulture);
        }
        table.Rows.Add(r);
      }
      DataSet set = new DataSet("Report");
      set.Tables.Add(table);
      StringWriter writer = new StringWriter();
      set.WriteXml(writer, XmlWriteMode.WriteSchema);
      XmlDocument result = new XmlDocument();
      result.LoadXml(writer.ToString());
      return result.DocumentElement;
    }
  }
}
