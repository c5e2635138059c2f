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

  public enum BreakLevel
  {
    Warning,
    Fatal
  }

  [Serializable]
  public class InvalidReason
  {
    private string reason;
    private BreakLevel level = BreakLevel.Fatal;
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

    public string Reason { get { return reason; } set { reason = value; } }
    public BreakLevel Level { get { return level; } set { level = value; } }
    public object Source { get { return source; } }

    public override string ToString()
    {
      return level + ": " + reason;
    }
  }
}
