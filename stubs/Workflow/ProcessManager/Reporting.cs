// Stand-in for the Workflow platform (host): the Process Manager's process reporting. A workflow's
// process report (one record a report, and the permissions that say who sees it) is saved through
// ReportDataSaveGateway to the reporting storage, which keeps them in ProcessManager.xml (see
// Store.cs) and numbers the reports, a counter for each prefix; the report saved last in a run is
// kept in the run's storage as its process report ("____runtime_report_process").
using System;
using System.Collections.Generic;
using LogicBase.Components.Ensemble;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.ExecutionEngine;

namespace LogicBase.Core.Ensemble.ReportingStorageGateway
{
  /// <summary>A process report record.</summary>
  [Serializable]
  public class LogProcessReport
  {
    public string ReportLogProcessID { get; set; }
    public string ReportProcessID { get; set; }
    public string SessionID { get; set; }
    public string ProjectName { get; set; }
    public string ServiceID { get; set; }
    public string ProcessName { get; set; }
    public string Description { get; set; }
    public string ModelInWhichComponentWasRun { get; set; }
    public string UrlOfProcess { get; set; }
    public string InputData { get; set; }
    public string Result { get; set; }
    public string PriorityName { get; set; }
    public string PriorityColor { get; set; }
    public DateTime ProcessStarted { get; set; }
    public DateTime ScheduleCompleteDate { get; set; }
    public string ProcessViewerPageID { get; set; }
    public long ExecutionOrder { get; set; }
    public ReportLogProcessPermission[] Permissions { get; set; }
    public string LanguagePreference { get; set; }
    public string Browser { get; set; }
    public string Platform { get; set; }
    public string ReferralURL { get; set; }
    public string UserHostAddress { get; set; }
    public string UserHostName { get; set; }
    public string AnonymousID { get; set; }
    public string LogonUserIdentity { get; set; }
    public string IsAuthenticated { get; set; }
    public string IsSecure { get; set; }
    public string IsLocal { get; set; }
  }

  /// <summary>Who may see the process reports of a workflow (its session).</summary>
  [Serializable]
  public class ReportLogProcessPermission
  {
    public string ReportLogProcessPermissionID { get; set; }
    public string SessionID { get; set; }
    public PermissionType ReferenceType { get; set; }
    public string ReferenceID { get; set; }
  }

  /// <summary>The reporting storage web service.</summary>
  public class ReportingStorageGatewayService : ProcessManagerProxy
  {
    /// <summary>The next report number for the prefix (1, 2, ...), for a session the store knows.</summary>
    public int GetNextReportIdentity(string sessionId, string prefix)
    {
      return ProcessManagerStore.Change(sessionId, s =>
      {
        ReportIdentity identity = s.ReportIdentities.Find(i => i.Prefix == prefix);
        if (identity == null) s.ReportIdentities.Add(identity = new ReportIdentity { Prefix = prefix });
        return ++identity.Last;
      });
    }

    /// <summary>The process report of that number; null where there is none.</summary>
    public LogProcessReport GetProcessReport(string sessionId, string reportProcessId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Reports.Find(r => r.ReportProcessID == reportProcessId));
    }

    /// <summary>The report permissions of a workflow (the SessionID of its reports).</summary>
    public ReportLogProcessPermission[] GetProcessPermissions(string sessionId, string processSessionId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.ReportPermissions.FindAll(p => p.SessionID == processSessionId).ToArray());
    }
  }
}

namespace LogicBase.Components.Ensemble.Reporting
{
  /// <summary>When a component's report data is saved.</summary>
  public enum ProcessDataSavingMode
  {
    Default,
    Deferred,
    EndOfProcess,
    Immediately
  }

  public interface IProcessDataSavingModeProvider
  {
    ProcessDataSavingMode DataSavingMode { get; }
  }

  public enum ContainerAction
  {
    Append,
    Replace
  }

  public enum PermissionEntryMethod
  {
    Interactive,
    Scripted
  }

  public enum VariableSource
  {
    Static,
    Variable
  }

  /// <summary>A report permission held in a variable.</summary>
  [Serializable]
  public class ProcessPermissionHolder
  {
    public ReportLogProcessPermission Permission { get; set; }
  }

  /// <summary>A key and its value, as the designer picks one.</summary>
  [Serializable]
  public class StringKVP<T>
  {
    public string Key { get; set; }
    public T Value { get; set; }
  }

  /// <summary>Saves report data to the reporting storage (here at once, whatever the saving mode).</summary>
  public class ReportDataSaveGateway
  {
    public static ReportDataSaveGateway GetInstance()
    {
      return new ReportDataSaveGateway();
    }

    /// <summary>Saves the report, in place of a saved one with its ReportLogProcessID, and keeps it as the run's process report.</summary>
    public void SaveData(LogProcessReport report, IData data, IProcessDataSavingModeProvider provider)
    {
      ProcessManagerStore.Change(null, s =>
      {
        s.Reports.RemoveAll(r => r.ReportLogProcessID == report.ReportLogProcessID);
        s.Reports.Add(report);
        return report;
      });
      AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData["____runtime_report_process"] = report;
    }

    /// <summary>Saves report permissions: added to those of their sessions, or in their place.</summary>
    public void SaveEnsembleObject(IData data, ReportLogProcessPermission[] permissions, ContainerAction action, IProcessDataSavingModeProvider provider)
    {
      ProcessManagerStore.Change(null, s =>
      {
        if (action == ContainerAction.Replace)
          s.ReportPermissions.RemoveAll(p => Array.Exists(permissions, q => q.SessionID == p.SessionID));
        s.ReportPermissions.AddRange(permissions);
        return permissions;
      });
    }
  }
}
