// Stand-in for the Workflow platform (host): the Process Manager's workflow tasks (the task web
// service, which keeps each task with its responses and assignments in ProcessManager.xml, see
// Store.cs), and the assignments a task component is set up with (people, groups, permissions or
// organisation units, each maybe through a relationship). The designer's editors stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using LogicBase.Components.Default.TaskSources;
using LogicBase.Components.Ensemble;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble;

namespace LogicBase.Core.Ensemble.WorkflowTasks
{
  public enum TaskPriority
  {
    VeryLow,
    Low,
    Medium,
    High,
    VeryHigh,
    Emergency
  }

  public enum RespondDisplayFormat
  {
    WebApplication,
    Dialog
  }

  public enum BadAssignmentOption
  {
    FailWithError,
    Ignore
  }

  public class Task
  {
    public string TaskID { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string SessionID { get; set; }
    public TaskPriority Priority { get; set; }
    public DateTime AssignedDate { get; set; }
    public DateTime? DueDate { get; set; }
    public DateTime? LateDate { get; set; }
    public string CreatedBy { get; set; }
    public string Originator { get; set; }
    public string TaskTypeId { get; set; }
    public string RespondDisplayFormat { get; set; }
    public int FormWidth { get; set; }
    public int FormHeight { get; set; }
    public bool DoNotShowInTaskList { get; set; }
    public bool CanBeCompleted { get; set; }
  }

  public class TaskResponse
  {
    public string TaskResponseID { get; set; }
    public string TaskID { get; set; }
    public string Title { get; set; }
    public string URL { get; set; }
  }

  public class TaskAssignment
  {
    public string TaskAssignmentID { get; set; }
    public PermissionType ReferenceType { get; set; }
    public string ReferenceID { get; set; }
    public string ReferenceName { get; set; }
    public DateTime? AssignFromDate { get; set; }
    public DateTime? AssignToDate { get; set; }
  }

  public class TaskAttributeValue
  {
    public string Name { get; set; }
    public string Value { get; set; }
  }

  /// <summary>The task web service. Each call takes a session the store knows.</summary>
  public class WorkflowTaskService : ProcessManagerProxy
  {
    /// <summary>Keeps the task with its responses and assignments; a task id it holds already fails.</summary>
    public void AddTask(string sessionId, Task task, TaskResponse[] responses, TaskAssignment[] assignments, TaskAttributeValue[] attributes, BadAssignmentOption option)
    {
      ProcessManagerStore.Change(sessionId, s =>
      {
        if (s.Tasks.Exists(t => t.Task.TaskID == task.TaskID)) throw new ArgumentException("Task " + task.TaskID + " exists");
        s.Tasks.Add(new StoredTask { Task = task, Responses = responses, Assignments = assignments });
        return task.TaskID;
      });
    }

    public Task GetTask(string sessionId, string taskId)
    {
      StoredTask stored = Find(sessionId, taskId);
      return stored == null ? null : stored.Task;
    }

    public TaskAssignment[] GetTaskAssignments(string sessionId, string taskId)
    {
      StoredTask stored = Find(sessionId, taskId);
      return stored == null ? new TaskAssignment[0] : stored.Assignments;
    }

    public TaskResponse[] GetTaskResponses(string sessionId, string taskId)
    {
      StoredTask stored = Find(sessionId, taskId);
      return stored == null ? new TaskResponse[0] : stored.Responses;
    }

    private static StoredTask Find(string sessionId, string taskId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Tasks.Find(t => t.Task.TaskID == taskId));
    }
  }
}

namespace LogicBase.Components.Default.TaskSources
{
  /// <summary>Where the designer lists a component's tasks from.</summary>
  public interface ITaskSource
  {
  }

  public class ProcessManagerTaskSource : ITaskSource
  {
  }
}

namespace LogicBase.Components.Ensemble
{
  /// <summary>What an assignment refers to.</summary>
  public enum PermissionType
  {
    User,
    Group,
    Permission,
    OrganizationUnit
  }

  /// <summary>A component whose tasks the designer's assignment editors list.</summary>
  public interface IAssignmentEditor
  {
    ITaskSource GetTaskSource();
  }

  /// <summary>A date an assignment starts or ends: a variable's date, or this span of business time from now.</summary>
  [Serializable]
  public class AssignmentDate
  {
    public string Variable { get; set; }
    public BusinessTimeSpan FromNow { get; set; }

    public DateTime ComputeDateTime(IData data)
    {
      if (!string.IsNullOrEmpty(Variable)) return (DateTime)VariableOrValueDataType.ConvertTo(data[Variable], typeof(DateTime));
      return FromNow == null ? DateTime.Now : FromNow.ProcessDateTimeFrom(DateTime.Now);
    }
  }

  /// <summary>One assignment: an identifier (an email, a group or permission name, an organisation unit's path), or a variable holding one or more; maybe through a relationship.</summary>
  [Serializable]
  public class Assignment
  {
    public string Value { get; set; }
    public string Variable { get; set; }
    public string Relationship { get; set; }
    public AssignmentDate StartDate { get; set; }
    public AssignmentDate EndDate { get; set; }
  }

  /// <summary>The assignments of one kind a task component is set up with.</summary>
  [Serializable]
  public class AssignmentStructure
  {
    private List<Assignment> assignments = new List<Assignment>();
    [NonSerialized]
    private Dictionary<string, Assignment> byIdentifier = new Dictionary<string, Assignment>();

    public List<Assignment> Assignments { get { return assignments; } set { assignments = value; } }

    /// <summary>The identifiers assigned, the variables' values read from <paramref name="data"/>.</summary>
    public string[] GetAssignments(IData data)
    {
      byIdentifier = new Dictionary<string, Assignment>();
      List<string> identifiers = new List<string>();
      foreach (Assignment a in assignments)
      {
        object value = string.IsNullOrEmpty(a.Variable) ? a.Value : data[a.Variable];
        foreach (object one in value is string || !(value is IEnumerable) ? new object[] { value } : (IEnumerable)value)
        {
          if (one == null) continue;
          identifiers.Add(one.ToString());
          byIdentifier[one.ToString()] = a;
        }
      }
      return identifiers.ToArray();
    }

    /// <summary>The relationship the identifier is assigned through; null where it is assigned itself.</summary>
    public string GetRelationship(string identifier)
    {
      Assignment a = Find(identifier);
      return a == null || string.IsNullOrEmpty(a.Relationship) ? null : a.Relationship;
    }

    public AssignmentDate GetStartDate(string identifier)
    {
      Assignment a = Find(identifier);
      return a == null ? null : a.StartDate;
    }

    public AssignmentDate GetEndDate(string identifier)
    {
      Assignment a = Find(identifier);
      return a == null ? null : a.EndDate;
    }

    private Assignment Find(string identifier)
    {
      Assignment a;
      return byIdentifier != null && byIdentifier.TryGetValue(identifier, out a) ? a : null;
    }
  }

  public class PersonAssignmentEditor : UITypeEditor { }
  public class GroupAssignmentEditor : UITypeEditor { }
  public class OrgUnitAssignmentEditor : UITypeEditor { }
  public class PermissionAssignmentEditor : UITypeEditor { }
}
