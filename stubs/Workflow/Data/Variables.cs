// Stand-in for the Workflow platform (host): the workflow's data (named variables), the
// definitions of the variables a component adds, and the value-or-variable property types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace LogicBase.Core.Data
{
  /// <summary>The named variables of a running workflow.</summary>
  public interface IData
  {
    object this[string name] { get; set; }
    bool Contains(string name);
    string[] Names { get; }
  }

  /// <summary>The host's variables: a plain dictionary by name.</summary>
  [Serializable]
  public class OrchestrationData : IData
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    /// <summary>A variable that was never set reads as null.</summary>
    public object this[string name]
    {
      get
      {
        object value;
        return name != null && values.TryGetValue(name, out value) ? value : null;
      }
      set { values[name] = value; }
    }

    public bool Contains(string name)
    {
      return values.ContainsKey(name);
    }

    public string[] Names
    {
      get { return new List<string>(values.Keys).ToArray(); }
    }
  }

  /// <summary>A variable that a component adds to the workflow's data.</summary>
  [Serializable]
  public class DataDefinition
  {
    public DataDefinition(string name, Type dataType)
      : this(name, dataType, false)
    {
    }

    public DataDefinition(string name, Type dataType, bool isArray)
      : this(name, dataType, isArray, true)
    {
    }

    public DataDefinition(string name, Type dataType, bool isArray, bool canBeNull)
    {
      Name = name;
      DataType = dataType;
      IsArray = isArray;
      CanBeNull = canBeNull;
    }

    public string Name { get; private set; }
    public Type DataType { get; private set; }
    public bool IsArray { get; private set; }
    public bool CanBeNull { get; private set; }

    public override string ToString()
    {
      return Name + ": " + DataType.Name + (IsArray ? "[]" : string.Empty);
    }
  }
}

namespace LogicBase.Core.Data.DataTypes
{
  /// <summary>
  /// A component's input: a constant of its declared type, or the name of a variable that
  /// holds the value at run time.
  /// </summary>
  [Serializable]
  public class VariableOrValueDataType
  {
    private Type dataType;
    private object defaultValue;
    private string variableName;

    public VariableOrValueDataType(Type dataType)
    {
      this.dataType = dataType;
    }

    public VariableOrValueDataType(Type dataType, object defaultValue)
      : this(dataType)
    {
      this.defaultValue = defaultValue;
    }

    public Type DataType { get { return dataType; } }

    /// <summary>The constant, used where no variable is named.</summary>
    public object DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

    /// <summary>The variable to read at run time; empty for a constant.</summary>
    public string VariableName { get { return variableName; } set { variableName = value; } }

    public bool IsVariable { get { return !string.IsNullOrEmpty(variableName); } }

    public bool IsFilledIn()
    {
      if (IsVariable) return true;
      return defaultValue != null && !(defaultValue is string && ((string)defaultValue).Length == 0);
    }

    public object GetValue(IData data)
    {
      object value = IsVariable ? data[variableName] : defaultValue;
      return ConvertTo(value, dataType);
    }

    public T GetValue<T>(IData data)
    {
      return (T)ConvertTo(GetValue(data), typeof(T));
    }

    internal static object ConvertTo(object value, Type type)
    {
      if (value == null || type == null || type.IsInstanceOfType(value)) return value;
      if (type.IsEnum) return Enum.Parse(type, value.ToString());
      if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
      {
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
      }
      TypeConverter converter = TypeDescriptor.GetConverter(type);
      if (value is string && converter.CanConvertFrom(typeof(string))) return converter.ConvertFromInvariantString((string)value);
      return value;
    }

    public override string ToString()
    {
      return IsVariable ? "[" + variableName + "]" : Convert.ToString(defaultValue);
    }
  }

  /// <summary>
  /// A component's array input: built at run time from variables that each hold one item or an
  /// array of items, and constant items.
  /// </summary>
  [Serializable]
  public class ArrayBuilderDataType
  {
    private Type dataType;
    private List<VariableOrValueDataType> items = new List<VariableOrValueDataType>();

    public ArrayBuilderDataType(Type dataType)
    {
      this.dataType = dataType;
    }

    public Type DataType { get { return dataType; } }

    public List<VariableOrValueDataType> Items { get { return items; } }

    public int Count { get { return items.Count; } }

    public bool IsFilledIn()
    {
      return items.Count > 0;
    }

    public Array GetValue(IData data)
    {
      ArrayList result = new ArrayList();
      foreach (VariableOrValueDataType item in items)
      {
        object value = item.IsVariable ? data[item.VariableName] : item.DefaultValue;
        if (value is Array && !dataType.IsArray)
        {
          foreach (object o in (Array)value) result.Add(VariableOrValueDataType.ConvertTo(o, dataType));
        }
        else if (value != null)
        {
          result.Add(VariableOrValueDataType.ConvertTo(value, dataType));
        }
      }
      return result.ToArray(dataType);
    }

    public override string ToString()
    {
      return string.Join(", ", items.ConvertAll(i => i.ToString()).ToArray());
    }
  }

  /// <summary>An input that must name a variable or hold a constant.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class VariableOrValueNotEmptyRuleAttribute : Attribute
  {
    public VariableOrValueNotEmptyRuleAttribute(params object[] args) { }
  }
}
