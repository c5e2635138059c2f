// Stand-in for the Workflow platform (host): how the host saves and loads a component
// (IStorable over ObjectWriteStream / ObjectReadStream), and the validation types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LogicBase.Framework
{
  public interface IStorable
  {
    void WriteToStream(ObjectWriteStream stream);
    void ReadFromStream(ObjectReadStream stream);
  }

  /// <summary>The named values a component writes when the host saves it.</summary>
  public class ObjectWriteStream
  {
    internal readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();

    public void AddValue(string name, object value)
    {
      using (MemoryStream mem = new MemoryStream())
      {
        new BinaryFormatter().Serialize(mem, new Holder { Value = value });
        values[name] = mem.ToArray();
      }
    }

    /// <summary>The stream that loads what was written here.</summary>
    public ObjectReadStream ToReadStream()
    {
      return new ObjectReadStream(new Dictionary<string, byte[]>(values));
    }

    [Serializable]
    internal class Holder
    {
      public object Value;
    }
  }

  /// <summary>The named values a component reads back when the host loads it.</summary>
  public class ObjectReadStream
  {
    private readonly Dictionary<string, byte[]> values;

    internal ObjectReadStream(Dictionary<string, byte[]> values)
    {
      this.values = values;
    }

    public bool ContainsValue(string name)
    {
      return values.ContainsKey(name);
    }

    public object GetValue(string name)
    {
      byte[] bytes;
      if (!values.TryGetValue(name, out bytes)) throw new KeyNotFoundException("No value '" + name + "' in the stream");
      using (MemoryStream mem = new MemoryStream(bytes))
      {
        return ((ObjectWriteStream.Holder)new BinaryFormatter().Deserialize(mem)).Value;
      }
    }

    public object GetValue(string name, Type type)
    {
      return GetValue(name);
    }

    public T GetValue<T>(string name)
    {
      return (T)GetValue(name);
    }

    /// <summary>The value, or <paramref name="defaultValue"/> where the stream has none of that name.</summary>
    public T GetValue<T>(string name, T defaultValue)
    {
      return ContainsValue(name) ? GetValue<T>(name) : defaultValue;
    }

    /// <summary>The value as text (an enum written reads back as its name).</summary>
    public string GetString(string name)
    {
      object value = GetValue(name);
      return value == null ? null : value.ToString();
    }
    public bool GetBoolean(string name) { return Convert.ToBoolean(GetValue(name)); }
    public int GetInt(string name) { return Convert.ToInt32(GetValue(name)); }
  }

  /// <summary>How a component's parameter is used (the designer's choice); the components name it variously.</summary>
  [Serializable]
  public enum WebParamUsageType
  {
    Simple, Mandatory, Ignored, AsDeclared, AsVariable, Constant, Datafield, Design,
    DesignUsage, Disable, Empty, EnterManually, ExecuteUsage, Ignore, IgnoreUsage, Input,
    Literal, ManualInput, None, NotUsed, NotVariable, NullByDefault, OPTIONAL, Optional,
    Parameter, REQUIRED, REQUIRE_NULL, Request, RequestMandatory, Required, Runtime, SOAP_Body,
    Static, Unused, Url, UseForce, UseForceExplicit, UseHidden, UseNull, UseValue,
    UseWithDefault, UseWithValue, Used, Value, Variable, displayed_Is_Out, hidden,
    isConstantValue, isMappedValue, isPropertyValue, required_Is_In
  }

  public class InvalidReasonsList
  {
    private readonly List<InvalidReason> reasons = new List<InvalidReason>();

    public void Add(InvalidReason reason)
    {
      reasons.Add(reason);
    }

    public void AddRange(IEnumerable<InvalidReason> range)
    {
      if (range != null) reasons.AddRange(range);
    }

    public int Count { get { return reasons.Count; } }

    public InvalidReason[] GetInvalidReasons()
    {
      return reasons.ToArray();
    }
  }

  public interface IValid
  {
    bool IsValid(bool recheck);
  }

  public interface IValidWithNofication : IValid
  {
    InvalidReason[] InvalidReasons { get; }
  }

  /// <summary>A string property that must not be empty.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class StringNotEmptyRuleAttribute : Attribute
  {
    public StringNotEmptyRuleAttribute(params object[] args) { }
  }
}
