// The server stand-in's data: one XML file, a section a table, a row an element with attributes.
// App_Data/ServiceDesk.xml is the seed; where WORKFLOW_DATA names a folder, the server works on
// a copy there (made at first use), so that submits do not change the seed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;

namespace ServiceDeskServer
{
  public static class DataFile
  {
    private static readonly object Gate = new object();

    public static string FilePath
    {
      get
      {
        string seed = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "ServiceDesk.xml");
        string folder = Environment.GetEnvironmentVariable("WORKFLOW_DATA");
        if (string.IsNullOrEmpty(folder)) return seed;
        string work = Path.Combine(folder, "ServiceDesk.xml");
        lock (Gate)
        {
          if (!File.Exists(work)) File.Copy(seed, work);
        }
        return work;
      }
    }

    /// <summary>The rows of a section (empty where the section is missing).</summary>
    public static List<XmlElement> Rows(string section)
    {
      List<XmlElement> rows = new List<XmlElement>();
      XmlDocument doc = Load();
      XmlNode node = doc.DocumentElement.SelectSingleNode(section);
      if (node != null)
        foreach (XmlNode child in node.ChildNodes)
          if (child is XmlElement) rows.Add((XmlElement)child);
      return rows;
    }

    /// <summary>The first row of a section whose attribute has the value (case ignored), or null.</summary>
    public static XmlElement Find(string section, string attribute, string value)
    {
      if (string.IsNullOrEmpty(value)) return null;
      return Rows(section).Find(r => string.Equals(r.GetAttribute(attribute), value, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Whether the text holds the part (case ignored); an empty part matches all.</summary>
    public static bool Has(string text, string part)
    {
      return string.IsNullOrEmpty(part) || (text ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>Stores a row with a new id (prefix-number) and process id; answers both.</summary>
    public static string[] Store(string section, string element, string prefix, params string[] attributes)
    {
      lock (Gate)
      {
        string file = FilePath;
        XmlDocument doc = Load();
        XmlNode node = doc.DocumentElement.SelectSingleNode(section);
        if (node == null) node = doc.DocumentElement.AppendChild(doc.CreateElement(section));
        int next = 1;
        foreach (XmlNode row in node.ChildNodes)
        {
          XmlElement e = row as XmlElement;
          int n;
          if (e != null && e.GetAttribute("id").StartsWith(prefix + "-") && int.TryParse(e.GetAttribute("id").Substring(prefix.Length + 1), out n) && n >= next) next = n + 1;
        }
        string id = prefix + "-" + next;
        string processId = Guid.NewGuid().ToString();
        XmlElement added = doc.CreateElement(element);
        added.SetAttribute("id", id);
        added.SetAttribute("processId", processId);
        for (int i = 0; i + 1 < attributes.Length; i += 2)
          if (attributes[i + 1] != null) added.SetAttribute(attributes[i], attributes[i + 1]);
        node.AppendChild(added);
        doc.Save(file);
        return new string[] { id, processId };
      }
    }

    private static XmlDocument Load()
    {
      XmlDocument doc = new XmlDocument();
      lock (Gate)
      {
        doc.Load(FilePath);
      }
      return doc;
    }
  }

  /// <summary>The answer of a submission: the new tracking id and process id.</summary>
  public class TrackingIDAndProcessID
  {
    public string WorkflowTrackingID { get; set; }
    public string ProcessID { get; set; }

    public static TrackingIDAndProcessID Of(string[] stored)
    {
      return new TrackingIDAndProcessID { WorkflowTrackingID = stored[0], ProcessID = stored[1] };
    }
  }
}
