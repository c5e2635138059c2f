// Stand-in for the Workflow platform (host): the Process Manager's store. The Process Manager's
// web services (Userman, workflow tasks, process reports, profiles) are stood in for in process,
// over one file of the host's data folder, ProcessManager.xml: its users, groups, permissions,
// organisation units, relationship types, links and sessions are seeded there (see
// example/data/ProcessManager.xml), and what the services store is written back to it, so that a
// later call, or a later run, reads it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.Profile;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Ensemble.UserMan;
using LogicBase.Core.Ensemble.WorkflowTasks;
using LogicBase.Core.ExecutionEngine;
using LogicBase.Core.Models.Workflow;

namespace LogicBase.Core.Ensemble
{
  /// <summary>A link from a user (or a group) to a user, group, permission or organisation unit, of a relationship type.</summary>
  public class Link
  {
    public string From { get; set; }
    public string To { get; set; }
    public string RelationshipTypeID { get; set; }
  }

  /// <summary>A session: the user it was opened for (none for the host's own).</summary>
  public class Session
  {
    public string SessionID { get; set; }
    public string UserID { get; set; }
  }

  /// <summary>A task as the task service keeps it: with its responses and assignments.</summary>
  public class StoredTask
  {
    public Task Task { get; set; }
    public TaskResponse[] Responses { get; set; }
    public TaskAssignment[] Assignments { get; set; }
  }

  /// <summary>The last report number given for a prefix.</summary>
  public class ReportIdentity
  {
    public string Prefix { get; set; }
    public int Last { get; set; }
  }

  [XmlRoot("processManager")]
  public class ProcessManagerStore
  {
    private static readonly object fileLock = new object();

    [XmlElement("user")] public List<UserInfo> Users = new List<UserInfo>();
    [XmlElement("group")] public List<Group> Groups = new List<Group>();
    [XmlElement("permission")] public List<Permission> Permissions = new List<Permission>();
    [XmlElement("organizationUnit")] public List<OrganizationUnit> OrganizationUnits = new List<OrganizationUnit>();
    [XmlElement("relationshipType")] public List<RelationshipType> RelationshipTypes = new List<RelationshipType>();
    [XmlElement("link")] public List<Link> Links = new List<Link>();
    [XmlElement("session")] public List<Session> Sessions = new List<Session>();
    [XmlElement("task")] public List<StoredTask> Tasks = new List<StoredTask>();
    [XmlElement("report")] public List<LogProcessReport> Reports = new List<LogProcessReport>();
    [XmlElement("reportPermission")] public List<ReportLogProcessPermission> ReportPermissions = new List<ReportLogProcessPermission>();
    [XmlElement("reportIdentity")] public List<ReportIdentity> ReportIdentities = new List<ReportIdentity>();
    [XmlElement("profileDefinition")] public List<ProfileDefinition> ProfileDefinitions = new List<ProfileDefinition>();
    [XmlElement("profile")] public List<ProfileRecord> Profiles = new List<ProfileRecord>();

    private static string FileName
    {
      get { return Path.Combine(WorkflowSettings.DataFolder, "ProcessManager.xml"); }
    }

    private static ProcessManagerStore Load()
    {
      if (!File.Exists(FileName)) return new ProcessManagerStore();
      using (FileStream file = File.OpenRead(FileName))
      {
        return (ProcessManagerStore)new XmlSerializer(typeof(ProcessManagerStore)).Deserialize(file);
      }
    }

    private void Save()
    {
      Directory.CreateDirectory(WorkflowSettings.DataFolder);
      using (FileStream file = File.Create(FileName))
      {
        new XmlSerializer(typeof(ProcessManagerStore)).Serialize(file, this);
      }
    }

    /// <summary>Answers from the store, for a session it knows.</summary>
    public static T Read<T>(string sessionId, Func<ProcessManagerStore, T> read)
    {
      lock (fileLock)
      {
        ProcessManagerStore store = Load();
        store.CheckSession(sessionId);
        return read(store);
      }
    }

    /// <summary>Changes the store, for a session it knows, and writes it back.</summary>
    public static T Change<T>(string sessionId, Func<ProcessManagerStore, T> change)
    {
      lock (fileLock)
      {
        ProcessManagerStore store = Load();
        if (sessionId != null) store.CheckSession(sessionId);
        T result = change(store);
        store.Save();
        return result;
      }
    }

    private void CheckSession(string sessionId)
    {
      if (!Sessions.Exists(s => s.SessionID == sessionId))
        throw new SoapException("Invalid session '" + sessionId + "'", SoapException.ClientFaultCode);
    }
  }

  /// <summary>What the Process Manager's web service proxies share: their address and time-out.</summary>
  public abstract class ProcessManagerProxy
  {
    private int timeout = 100000;

    public string Url { get; set; }
    public int Timeout { get { return timeout; } set { timeout = value; } }
  }
}

namespace LogicBase.Core.Utilities
{
  public static class EnsembleHelper
  {
    /// <summary>The Process Manager's base URL, where the workflow names none.</summary>
    public static string GetBaseURL()
    {
      return "http://127.0.0.1/ProcessManager";
    }

    public static string GetBaseURL(IData data)
    {
      return data[Constants.ENSEMBLE_URL] != null ? data[Constants.ENSEMBLE_URL].ToString() : GetBaseURL();
    }

    public static Userman GetUserManProxy(IData data)
    {
      return new Userman { Url = GetBaseURL(data) + "/Userman/Userman.asmx" };
    }

    /// <summary>Opens a session for the host itself (no user).</summary>
    public static string GetHostSessionID()
    {
      return Ensemble.ProcessManagerStore.Change(null, store =>
      {
        Ensemble.Session session = new Ensemble.Session { SessionID = Guid.NewGuid().ToString() };
        store.Sessions.Add(session);
        return session.SessionID;
      });
    }
  }
}
