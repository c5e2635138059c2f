// Stand-in for the Workflow platform (host): what the host answers about the workflows its engine
// started (their status and tasks), the ids it hands back, the target of an auto-invoke, and the
// SOAP extension that logs each web method call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Services.Protocols;
using LogicBase.Core.Data;
using LogicBase.Core.Models;
using LogicBase.Framework;

namespace LogicBase.Core.Models.Workflow
{
  /// <summary>The ids of a workflow the engine started: its tracking id and its process id for reports.</summary>
  public class TrackingIDProcessIDResultHolder
  {
    public TrackingIDProcessIDResultHolder(string workflowTrackingID, string reportProcessID)
    {
      WorkflowTrackingID = workflowTrackingID;
      ReportProcessID = reportProcessID;
    }

    public string WorkflowTrackingID { get; private set; }
    public string ReportProcessID { get; private set; }
  }

  public partial class WorkflowExecutionEngine
  {
    /// <summary>Runs the model <paramref name="name"/> as <see cref="Start"/> does; answers its tracking id and process id.</summary>
    public TrackingIDProcessIDResultHolder StartAndReturnAllIDs(IData data, string name)
    {
      TrackingIDProcessIDResultHolder ids = WorkflowServices.Started(name);
      List<ComponentRun> runs = RunModel(System.IO.Path.Combine(WorkflowSettings.ModelFolder, name + ".xml"), data);
      WorkflowServices.Ended(ids.WorkflowTrackingID, runs.Exists(r => r.Error != null) ? "Failed" : "Completed");
      return ids;
    }
  }

  /// <summary>The host's answers about the workflows the engine started, by tracking id.</summary>
  public static class WorkflowServices
  {
    private static readonly Dictionary<string, WorkStatus> started = new Dictionary<string, WorkStatus>();

    internal static TrackingIDProcessIDResultHolder Started(string name)
    {
      lock (started)
      {
        WorkStatus status = new WorkStatus { WorkflowTrackingId = Guid.NewGuid().ToString(), Status = "Running" };
        started[status.WorkflowTrackingId] = status;
        return new TrackingIDProcessIDResultHolder(status.WorkflowTrackingId, name + "-" + started.Count);
      }
    }

    internal static void Ended(string trackingId, string status)
    {
      lock (started) started[trackingId].Status = status;
    }

    /// <summary>The status of a workflow the engine started; null for a tracking id it never started.</summary>
    public static WorkStatus TrackStatus(string workflowTrackingId)
    {
      lock (started)
      {
        WorkStatus status;
        return workflowTrackingId != null && started.TryGetValue(workflowTrackingId, out status) ? status : null;
      }
    }

    /// <summary>The tasks that wait in a workflow: none, as the engine runs each model to its end; null for an unknown id.</summary>
    public static WorkflowTaskResult[] GetCurrentWorkflowTasks(string workflowTrackingId)
    {
      return TrackStatus(workflowTrackingId) == null ? null : new WorkflowTaskResult[0];
    }

    public static string[] GetCurrentWorkflowTaskIDs(string workflowTrackingId)
    {
      WorkflowTaskResult[] tasks = GetCurrentWorkflowTasks(workflowTrackingId);
      return tasks == null ? null : Array.ConvertAll(tasks, t => t.TaskId);
    }

    /// <summary>Checks the waiting workflows for timeouts; true when every one it started has ended (none waits here).</summary>
    public static bool CheckTimeoutsAndEscalations()
    {
      lock (started)
      {
        foreach (WorkStatus status in started.Values) if (status.Status == "Running") return false;
        return true;
      }
    }

    /// <summary>Whether the models named (all where null) start by themselves: a model file does so with autostart="true".</summary>
    public static bool CheckAutoStart(string[] modelNames)
    {
      string[] files = modelNames == null
        ? Directory.GetFiles(WorkflowSettings.ModelFolder, "*.xml")
        : Array.ConvertAll(modelNames, n => System.IO.Path.Combine(WorkflowSettings.ModelFolder, n + ".xml"));
      foreach (string file in files)
      {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.Load(file);
        if (doc.DocumentElement.GetAttribute("autostart") == "true") return true;
      }
      return false;
    }
  }
}

namespace LogicBase.Core.Models
{
  /// <summary>A web method to call: the URL of its service and its name.</summary>
  public class WebMethodTarget
  {
    public WebMethodTarget()
    {
    }

    public WebMethodTarget(string url, string methodName)
    {
      Url = url;
      MethodName = methodName;
    }

    public string Url { get; set; }
    public string MethodName { get; set; }
  }
}

namespace LogicBase.Framework
{
  /// <summary>Logs each call of the web method it marks, and its answer, to the host's log.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  public class LogTraceExtension : SoapExtensionAttribute
  {
    public override Type ExtensionType { get { return typeof(LogTraceSoapExtension); } }
    public override int Priority { get; set; }
  }

  public class LogTraceSoapExtension : SoapExtension
  {
    private static readonly Log log = new Log(typeof(LogTraceExtension));

    public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) { return null; }
    public override object GetInitializer(Type serviceType) { return null; }
    public override void Initialize(object initializer) { }

    public override void ProcessMessage(SoapMessage message)
    {
      if (message.Stage == SoapMessageStage.AfterDeserialize) log.LogDebug(this, "call " + message.MethodInfo.Name);
      else if (message.Stage == SoapMessageStage.AfterSerialize) log.LogDebug(this, "answered " + message.MethodInfo.Name + (message.Exception != null ? ": " + message.Exception.Message : string.Empty));
    }
  }
}
