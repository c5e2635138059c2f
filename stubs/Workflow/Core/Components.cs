// Stand-in for the Workflow platform (host): the component layer. A component is created by the
// host, its properties set, saved and loaded through its streams, validated, and run on the
// workflow's data, taking one path (single path) or the path it names (multi path).
using System;
using System.Collections.Generic;
using System.Reflection;
using LogicBase.Core.Data;
using LogicBase.Core.Data.Builders;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

namespace LogicBase.Core
{
  public interface IOrchestrationComponent : IStorable, IValidWithNofication
  {
    string Id { get; }
    string Name { get; set; }
  }

  public interface ISinglePathComponent : IOrchestrationComponent
  {
    void Run(IData data);
  }

  public interface IMultiPathComponent : IOrchestrationComponent
  {
    string Run(IData data);
    string[] GetConnectionPaths();
  }

  public interface ISinglePathDataAdded
  {
    DataDefinition[] GetAddedData();
  }

  public interface IMultiPathDataAdded
  {
    DataDefinition[] GetAddedData(string path);
  }

  /// <summary>What a component shares: identity, saving and loading, validation and logging.</summary>
  [Serializable]
  public abstract class AbstractOrchestrationComponent : IOrchestrationComponent
  {
    private string id = Guid.NewGuid().ToString();
    private string name;
    [NonSerialized]
    private InvalidReason[] invalidReasons;
    [NonSerialized]
    protected Log log;

    protected AbstractOrchestrationComponent()
    {
      log = new Log(GetType());
    }

    public string Id { get { return id; } }

    public string Name { get { return name ?? GetType().Name; } set { name = value; } }

    public virtual void WriteToStream(ObjectWriteStream stream)
    {
      stream.AddValue("_id", id);
      stream.AddValue("_name", name);
    }

    public virtual void ReadFromStream(ObjectReadStream stream)
    {
      if (stream.ContainsValue("_id")) id = stream.GetString("_id");
      if (stream.ContainsValue("_name")) name = stream.GetString("_name");
    }

    protected virtual InvalidReason[] RunValidation()
    {
      return new InvalidReason[0];
    }

    /// <summary>The reasons of the last check: the rule attributes of the properties, then the component's own.</summary>
    public InvalidReason[] InvalidReasons
    {
      get
      {
        if (invalidReasons == null) IsValid(true);
        return invalidReasons;
      }
    }

    public bool IsValid(bool recheck = true)
    {
      if (recheck || invalidReasons == null)
      {
        List<InvalidReason> reasons = new List<InvalidReason>(CheckRules());
        InvalidReason[] own = RunValidation();
        if (own != null) reasons.AddRange(own);
        invalidReasons = reasons.ToArray();
      }
      return Array.TrueForAll(invalidReasons, r => r == null || !r.IsBlocking);
    }

    private IEnumerable<InvalidReason> CheckRules()
    {
      foreach (PropertyInfo p in GetType().GetProperties())
      {
        if (p.GetIndexParameters().Length > 0 || !p.CanRead) continue;
        bool empty;
        if (Attribute.IsDefined(p, typeof(VariableOrValueNotEmptyRuleAttribute)))
        {
          VariableOrValueDataType v = p.GetValue(this, null) as VariableOrValueDataType;
          empty = v == null || !v.IsFilledIn();
        }
        else if (Attribute.IsDefined(p, typeof(StringNotEmptyRuleAttribute)))
        {
          empty = string.IsNullOrEmpty(p.GetValue(this, null) as string);
        }
        else if (Attribute.IsDefined(p, typeof(ArrayBuilderNotEmptyRuleAttribute)))
        {
          ArrayBuilderDataType a = p.GetValue(this, null) as ArrayBuilderDataType;
          empty = a == null || !a.IsFilledIn();
        }
        else if (Attribute.IsDefined(p, typeof(NullValueRuleAttribute)))
        {
          empty = p.GetValue(this, null) == null;
        }
        else
        {
          continue;
        }
        if (empty) yield return new InvalidReason(this, p.Name + " must be filled in", BreakLevel.Break, p.Name);
      }
    }

    #region logging

    public bool IsDebugEnabled { get { return true; } }
    public bool IsInfoEnabled { get { return true; } }
    public bool IsWarnEnabled { get { return true; } }
    public bool IsErrorEnabled { get { return true; } }

    private void Write(string level, object text)
    {
      Console.Error.WriteLine("[" + level + "] " + Name + ": " + text);
    }

    public void LogDebug(IData data, object text) { Write("DEBUG", text); }
    public void LogInfo(IData data, object text) { Write("INFO", text); }
    public void LogWarn(IData data, object text) { Write("WARN", text); }
    public void LogError(IData data, object text) { Write("ERROR", text); }
    public void LogError(IData data, string text, Exception ex) { Write("ERROR", text + ": " + ex); }

    #endregion
  }

  [Serializable]
  public abstract class AbstractSinglePathProcessComponent : AbstractOrchestrationComponent, ISinglePathComponent
  {
    public abstract void Run(IData data);

    public virtual DataDefinition[] GetAddedData()
    {
      return new DataDefinition[0];
    }
  }

  [Serializable]
  public abstract class AbstractMultiPathProcessComponent : AbstractOrchestrationComponent, IMultiPathComponent
  {
    public abstract string Run(IData data);

    public abstract string[] GetConnectionPaths();
  }

  /// <summary>Whether the host runs the workflow (false) or the designer edits it (true).</summary>
  public static class DesignMode
  {
    public static bool IsInDesignMode { get; set; }
  }
}

namespace LogicBase.Core.Data.Builders
{
  /// <summary>An array input that must have at least one item.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class ArrayBuilderNotEmptyRuleAttribute : Attribute
  {
    public ArrayBuilderNotEmptyRuleAttribute(params object[] args) { }
  }
}

namespace LogicBase.Framework
{
  /// <summary>A property that must not be null.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class NullValueRuleAttribute : Attribute
  {
    public NullValueRuleAttribute(params object[] args) { }
  }
}
