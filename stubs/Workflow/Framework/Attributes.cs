// Stand-in for the Workflow platform (host): the marker attributes of LogicBase.Framework
// and the validation reason that data types and components answer.
using System;

namespace LogicBase.Framework
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
  public class CustomToStringAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
  public class IncludeInToStringAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
  public class CustomEqualsAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
  public class IncludeInEqualsAttribute : Attribute { }

  /// <summary>
  /// How far a reason stops a component. Only the levels that block it (from <c>Break</c> on)
  /// make it invalid; the others inform.
  /// </summary>
  public enum BreakLevel
  {
    None, Zero, Okay, NoBreak, Info, INFORMATIONAL, Message, Normal, RegularWarning, Continue,
    CanContinue, CanContinueSuccess, NotCritical, PublishByDefault, Verge,
    Break, Bad, Error, OnError, Design, ProcessDesign, Assembly, System, Connectivity,
    ValidComponent, ValidProperty, NoCalculations, NoSave, BlocksSave, Run, Runtime, CannotRun,
    CannotRunStatus, CannotExecuteComponent, ExceptionWhenExecuting, CriticalNoRun, HALTS, HALTS_SERVICE
  }

  [Serializable]
  public class InvalidReason
  {
    private string reason;
    private BreakLevel level = BreakLevel.Break;
    private string[] properties = new string[0];
    private object source;

    public InvalidReason()
    {
    }

    public InvalidReason(string reason)
    {
      this.reason = reason;
    }

    public InvalidReason(object source, string reason)
      : this(reason)
    {
      this.source = source;
    }

    public InvalidReason(object source, string reason, BreakLevel level)
      : this(source, reason)
    {
      this.level = level;
    }

    public InvalidReason(object source, string reason, string property)
      : this(source, reason, new string[] { property })
    {
    }

    public InvalidReason(object source, string reason, string[] properties)
      : this(source, reason)
    {
      this.properties = properties;
    }

    public InvalidReason(object source, string reason, BreakLevel level, string property)
      : this(source, reason, level, new string[] { property })
    {
    }

    public InvalidReason(object source, string reason, BreakLevel level, string[] properties)
      : this(source, reason, level)
    {
      this.properties = properties;
    }

    public string[] Properties { get { return properties; } }

    /// <summary>Whether this reason keeps the component from running.</summary>
    public bool IsBlocking { get { return level >= BreakLevel.Break; } }

    public string Reason { get { return reason; } set { reason = value; } }
    public BreakLevel Level { get { return level; } set { level = value; } }
    public object Source { get { return source; } }

    public override string ToString()
    {
      return level + ": " + reason;
    }
  }
}
