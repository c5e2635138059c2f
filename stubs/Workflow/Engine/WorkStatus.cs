// Stand-in for the Workflow platform (host): what the host answers about a workflow it runs.
using System;

namespace LogicBase.Core.Models.Workflow
{
  /// <summary>The status of a workflow, by its tracking id.</summary>
  [Serializable]
  public class WorkStatus
  {
    public string WorkflowTrackingId { get; set; }
    public string Status { get; set; }
  }

  /// <summary>A workflow task that waits in a workflow.</summary>
  [Serializable]
  public class WorkflowTaskResult
  {
    public string TaskId { get; set; }
    public string Name { get; set; }
  }
}
