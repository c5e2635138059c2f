// Stand-in for the Workflow platform (host): the Helpdesk solution's web service, in process, over
// Helpdesk.xml in the host's data folder (a DataSet: one table a kind of record, e.g. workitem rows
// with number, version and comment; a version is a number, so it sorts as one). ExecuteQuery runs
// the plain queries the components send:
//   select <columns> from <table> [where <column> = '<value>'] [order by <column> [asc|desc]]
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using LogicBase.Core.Models.Workflow;

namespace Alvovio.Workflow.Core.HelpdeskWS
{
  public class WebService
  {
    private static readonly Regex Query = new Regex(
      @"^\s*select\s+(?<columns>.+?)\s+from\s+(?<table>\w+)(\s+where\s+(?<where>\w+)\s*=\s*'(?<value>(''|[^'])*)')?(\s+order\s+by\s+(?<order>\w+(\s+(asc|desc))?))?\s*$",
      RegexOptions.IgnoreCase);

    /// <summary>The rows the query selects, at most <paramref name="maxRows"/>, as one table of a DataSet.</summary>
    public DataSet ExecuteQuery(string sql, int maxRows)
    {
      Match m = Query.Match(sql);
      if (!m.Success) throw new ArgumentException("Query not understood: " + sql);
      DataSet store = new DataSet("helpdesk");
      string file = Path.Combine(WorkflowSettings.DataFolder, "Helpdesk.xml");
      if (File.Exists(file))
      {
        store.Tables.Add("workitem").Columns.Add("version", typeof(int));
        store.ReadXml(file, XmlReadMode.InferSchema);
      }
      DataTable table = store.Tables[m.Groups["table"].Value];
      if (table == null) throw new ArgumentException("No table " + m.Groups["table"].Value);

      string filter = m.Groups["where"].Success ? m.Groups["where"].Value + " = '" + m.Groups["value"].Value + "'" : null;
      string[] columns = m.Groups["columns"].Value.Trim() == "*"
        ? null
        : Array.ConvertAll(m.Groups["columns"].Value.Split(','), c => c.Trim());
      DataTable result = columns == null ? table.Clone() : new DataView(table).ToTable(table.TableName, false, columns).Clone();
      foreach (DataRow row in table.Select(filter, m.Groups["order"].Value))
      {
        if (result.Rows.Count >= maxRows) break;
        DataRow copy = result.NewRow();
        foreach (DataColumn c in result.Columns) copy[c.ColumnName] = row[c.ColumnName];
        result.Rows.Add(copy);
      }
      DataSet answer = new DataSet();
      answer.Tables.Add(result);
      return answer;
    }
  }
}

namespace Alvovio.ProcessManager.WebServiceProxies.WorkItemWS
{
  /// <summary>A work item of the Process Manager.</summary>
  [Serializable]
  public class WorkItemDataType
  {
    public string Number { get; set; }
    public string Comment { get; set; }
  }
}

namespace Alvovio.Workflow.Components_ServiceDesk.Designers { internal static class ReportsNamespaceMarker { } }
