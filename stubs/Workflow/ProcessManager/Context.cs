// Stand-in for the Workflow platform (host): the context of the workflow that runs on a thread
// (its id, its data and the storage its components share), the project it belongs to, merged
// text, and small utilities that the Process Manager components call.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LogicBase.Core.Data;
using LogicBase.Core.ExecutionEngine;

namespace LogicBase.Core.ExecutionEngine
{
  /// <summary>The names of the variables the host gives a workflow.</summary>
  public static class Constants
  {
    /// <summary>The base URL of the Process Manager.</summary>
    public const string ENSEMBLE_URL = "[ProjectProperties].EnsembleURL";
  }

  /// <summary>The top-level context of a running workflow: its id, its data and its shared storage.</summary>
  public class TLExecutionContext
  {
    private readonly GlobalStorageData globalStorageData = new GlobalStorageData();

    public TLExecutionContext(IData data, string modelName)
    {
      ID = Guid.NewGuid().ToString();
      Data = data;
      ModelName = modelName;
    }

    public string ID { get; private set; }
    public IData Data { get; private set; }
    public string ModelName { get; private set; }
    public GlobalStorageData GlobalStorageData { get { return globalStorageData; } }
  }

  /// <summary>Values the components of one workflow share; a name never set reads as null.</summary>
  public class GlobalStorageData
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public object this[string name]
    {
      get
      {
        object value;
        return values.TryGetValue(name, out value) ? value : null;
      }
      set { values[name] = value; }
    }

    public bool Exists(string name)
    {
      return values.ContainsKey(name);
    }

    public void Add(string name, object value)
    {
      values.Add(name, value);
    }
  }
}

namespace LogicBase.Core
{
  /// <summary>The project of the workflow that runs on this thread: here the model that the engine runs.</summary>
  public class CurrentProjectHolder
  {
    public static CurrentProjectHolder GetInstance()
    {
      return new CurrentProjectHolder();
    }

    public Project Project
    {
      get { return new Project(AbstractExecutionEngine.GetTopLevelContextFromThread()); }
    }
  }

  /// <summary>A project: its setup (name, designer properties) and its global variables ("[Global].X").</summary>
  public class Project
  {
    public Project(TLExecutionContext context)
    {
      ProjectSetupData = new ProjectData(context);
      GlobalData = new GlobalData { Data = new DataDefinitionCollection() };
      foreach (string name in context.Data.Names)
      {
        if (!name.StartsWith("[Global].")) continue;
        object value = context.Data[name];
        GlobalData.Data.Add(new DataDefinition(name.Substring("[Global].".Length), value == null ? typeof(string) : value.GetType()));
      }
    }

    public ProjectData ProjectSetupData { get; private set; }
    public GlobalData GlobalData { get; private set; }
  }

  public class GlobalData
  {
    public DataDefinitionCollection Data { get; set; }
  }

  /// <summary>A project's setup: its name and service id (the model's name) and its designer properties ("[ProjectProperties].X").</summary>
  public class ProjectData
  {
    private readonly IData data;

    public ProjectData(TLExecutionContext context)
    {
      data = context.Data;
      Name = context.ModelName;
      ServiceId = context.ModelName;
    }

    public string Name { get; private set; }
    public string ServiceId { get; private set; }

    public Property FindDesignerProperty(string name)
    {
      object value = data["[ProjectProperties]." + name];
      return value == null ? null : new Property { PropertyName = name, PropertyValue = Convert.ToString(value) };
    }
  }

  public class Property
  {
    public string PropertyName { get; set; }
    public string PropertyValue { get; set; }
  }
}

namespace LogicBase.Core.Data
{
  /// <summary>Variable definitions by name; an unknown name reads as null.</summary>
  public class DataDefinitionCollection : List<DataDefinition>
  {
    public DataDefinition this[string name]
    {
      get { return Find(d => d.Name == name); }
    }
  }
}

namespace LogicBase.Core.Data.DataTypes
{
  /// <summary>Text with merge fields "[variable]", each replaced by the variable's value when merged.</summary>
  [Serializable]
  public class AsciiMergeDataType
  {
    public AsciiMergeDataType() : this(string.Empty) { }

    public AsciiMergeDataType(string text)
    {
      PreMergedData = text;
    }

    public string PreMergedData { get; set; }

    public string GetMergedData(IData data)
    {
      return GetMergedData(data, null);
    }

    /// <summary>The merged text; a field with no variable stays as it is, or reads <paramref name="notFound"/> where given.</summary>
    public string GetMergedData(IData data, string notFound)
    {
      return Regex.Replace(PreMergedData ?? string.Empty, @"\[([^\[\]]+)\]",
        m => data.Contains(m.Groups[1].Value) ? Convert.ToString(data[m.Groups[1].Value]) : notFound ?? m.Value);
    }

    public void CopyFrom(AsciiMergeDataType other)
    {
      PreMergedData = other.PreMergedData;
    }

    public override string ToString()
    {
      return PreMergedData;
    }
  }

  /// <summary>HTML with merge fields, merged as AsciiMergeDataType.</summary>
  [Serializable]
  public class HTMLMergeDataType : AsciiMergeDataType
  {
  }
}

namespace LogicBase.Framework.Utilities
{
  public static class GuidUtil
  {
    /// <summary>A new guid whose last six bytes grow with time, so that ids sort in the order they were made.</summary>
    public static Guid SequentialGuid()
    {
      byte[] bytes = Guid.NewGuid().ToByteArray();
      byte[] time = BitConverter.GetBytes(DateTime.UtcNow.Ticks / 10000);
      Array.Reverse(time);
      Array.Copy(time, 2, bytes, 10, 6);
      return new Guid(bytes);
    }
  }

  public static class ArrayUtilities
  {
    public static bool IsEmpty(Array array)
    {
      return array == null || array.Length == 0;
    }
  }
}

// namespaces that the Process Manager components import and take nothing from
namespace LogicBase.Core.OutputWindow { internal static class ProcessManagerNamespaceMarker { } }
namespace LogicBase.Core.Utilities.MultilineStringEditors { internal static class ProcessManagerNamespaceMarker { } }
namespace LogicBase.Core.Validators { internal static class ProcessManagerNamespaceMarker { } }
namespace LogicBase.Components.Ensemble.Reporting.Editors { internal static class ProcessManagerNamespaceMarker { } }
namespace LogicBase.Components.Reporting.Common { internal static class ProcessManagerNamespaceMarker { } }
namespace LogicBase.Ensemble.Core { internal static class ProcessManagerNamespaceMarker { } }
