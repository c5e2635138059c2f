// Stand-in for System.DirectoryServices.AccountManagement, which Mono does not ship, and for the
// ActiveDs COM interface: Active Directory is a server these machines lack. The directory's groups
// are read from ActiveDirectory.xml in the host's data folder:
//   <directory><group name="Helpdesk" usnChanged="4294967301"/></directory>
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Reflection;
using System.Xml;
using LogicBase.Core.Models.Workflow;

namespace ActiveDs
{
  /// <summary>A 64-bit directory number, in two halves.</summary>
  public interface IADsLargeInteger
  {
    int HighPart { get; set; }
    int LowPart { get; set; }
  }

  public class LargeInteger : IADsLargeInteger
  {
    public int HighPart { get; set; }
    public int LowPart { get; set; }
  }
}

namespace System.DirectoryServices.AccountManagement
{
  public enum ContextType
  {
    Machine,
    Domain,
    ApplicationDirectory
  }

  /// <summary>The directory to search: here, the groups of the data folder's ActiveDirectory.xml.</summary>
  public class PrincipalContext : IDisposable
  {
    public PrincipalContext(ContextType contextType, string name)
      : this(contextType, name, null, null, null)
    {
    }

    public PrincipalContext(ContextType contextType, string name, string container, string userName, string password)
    {
      ContextType = contextType;
      Name = name;
      Container = container;
    }

    public ContextType ContextType { get; private set; }
    public string Name { get; private set; }
    public string Container { get; private set; }

    internal IEnumerable<XmlElement> Groups()
    {
      string file = Path.Combine(WorkflowSettings.DataFolder, "ActiveDirectory.xml");
      if (!File.Exists(file)) throw new PrincipalServerDownException("No directory at " + file);
      XmlDocument doc = new XmlDocument();
      doc.Load(file);
      foreach (XmlElement group in doc.SelectNodes("/directory/group")) yield return group;
    }

    public void Dispose() { }
  }

  public class PrincipalServerDownException : Exception
  {
    public PrincipalServerDownException(string message) : base(message) { }
  }

  public abstract class Principal : IDisposable
  {
    protected Principal(PrincipalContext context)
    {
      Context = context;
    }

    public PrincipalContext Context { get; private set; }
    public string Name { get; set; }

    internal IDictionary<string, object> Attributes { get; set; }

    /// <summary>The directory entry behind the principal, holding its attributes.</summary>
    public object GetUnderlyingObject()
    {
      DirectoryEntry entry = new DirectoryEntry();
      // a new entry keeps its properties in memory and never binds to a server (Mono's flag for it)
      FieldInfo isNew = typeof(DirectoryEntry).GetField("_Nflag", BindingFlags.NonPublic | BindingFlags.Instance);
      if (isNew != null) isNew.SetValue(entry, true);
      entry.Properties["name"].Value = Name;
      foreach (KeyValuePair<string, object> a in Attributes) entry.Properties[a.Key].Value = a.Value;
      return entry;
    }

    public void Dispose() { }
  }

  public class GroupPrincipal : Principal
  {
    public GroupPrincipal(PrincipalContext context) : base(context)
    {
      Attributes = new Dictionary<string, object>();
    }
  }

  public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
  {
    private readonly List<T> items;

    internal PrincipalSearchResult(List<T> items)
    {
      this.items = items;
    }

    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    public void Dispose() { }
  }

  /// <summary>Finds the principals like the filter: here groups, by name where the filter names one (* matches any).</summary>
  public class PrincipalSearcher : IDisposable
  {
    private readonly Principal filter;

    public PrincipalSearcher(Principal queryFilter)
    {
      filter = queryFilter;
    }

    public PrincipalSearchResult<Principal> FindAll()
    {
      List<Principal> found = new List<Principal>();
      string pattern = "^" + Text.RegularExpressions.Regex.Escape(filter.Name ?? "*").Replace("\\*", ".*") + "$";
      foreach (XmlElement g in filter.Context.Groups())
      {
        string name = g.GetAttribute("name");
        if (!Text.RegularExpressions.Regex.IsMatch(name, pattern, Text.RegularExpressions.RegexOptions.IgnoreCase)) continue;
        GroupPrincipal group = new GroupPrincipal(filter.Context) { Name = name };
        if (g.HasAttribute("usnChanged"))
        {
          long usn = long.Parse(g.GetAttribute("usnChanged"));
          group.Attributes["USNChanged"] = new ActiveDs.LargeInteger { HighPart = (int)(usn >> 32), LowPart = (int)(usn & 0xFFFFFFFF) };
        }
        found.Add(group);
      }
      return new PrincipalSearchResult<Principal>(found);
    }

    public void Dispose() { }
  }
}
