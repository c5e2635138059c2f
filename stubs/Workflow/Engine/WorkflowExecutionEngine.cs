// Stand-in for the Workflow platform (host): the engine that runs a model file. A model sets its
// variables, then creates each component, sets its properties as the designer does, saves and
// loads it through its own streams, validates it and runs it on the shared data, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.ExecutionEngine;
using LogicBase.Framework;

namespace LogicBase.Core.Models.Workflow
{
  /// <summary>Where the host keeps its files; each is one setting (an environment variable).</summary>
  public static class WorkflowSettings
  {
    /// <summary>The folder of the model files (WORKFLOW_MODELS, default ./models).</summary>
    public static string ModelFolder
    {
      get { return Environment.GetEnvironmentVariable("WORKFLOW_MODELS") ?? "models"; }
    }

    /// <summary>The folder of the host's data files (WORKFLOW_DATA, default ./data).</summary>
    public static string DataFolder
    {
      get { return Environment.GetEnvironmentVariable("WORKFLOW_DATA") ?? "data"; }
    }
  }

  /// <summary>What one component of a model did.</summary>
  public class ComponentRun
  {
    public string ComponentName { get; set; }
    public Type ComponentType { get; set; }
    public InvalidReason[] InvalidReasons { get; set; }
    /// <summary>The path a multi-path component took; null for a single path.</summary>
    public string Path { get; set; }
    /// <summary>The variables the component added or changed, each with its value then (see Format).</summary>
    public Dictionary<string, string> ChangedVariables { get; set; }
    public Exception Error { get; set; }
  }

  public partial class WorkflowExecutionEngine : AbstractExecutionEngine
  {
    /// <summary>Runs the model <paramref name="name"/> from the model folder on <paramref name="data"/>; answers its tracking id.</summary>
    public string Start(IData data, string name)
    {
      return StartAndReturnAllIDs(data, name).WorkflowTrackingID;
    }

    /// <summary>Runs a model file on <paramref name="data"/>, stopping at the first component that is invalid or throws.</summary>
    public List<ComponentRun> RunModel(string file, IData data)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(file);
      List<ComponentRun> runs = new List<ComponentRun>();
      SetContextOnThread(new TLExecutionContext(data, doc.DocumentElement.GetAttribute("name")));
      try
      {
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
          XmlElement e = node as XmlElement;
          if (e == null) continue;
          if (e.Name == "data")
          {
            Type type = e.HasAttribute("type") ? Type.GetType(e.GetAttribute("type"), true) : typeof(string);
            data[e.GetAttribute("name")] = ReadValue(e, type);
          }
          else if (e.Name == "component")
          {
            ComponentRun run = RunComponent(e, data);
            runs.Add(run);
            if (run.Error != null) break;
          }
        }
      }
      finally
      {
        SetContextOnThread(null);
      }
      return runs;
    }

    private ComponentRun RunComponent(XmlElement e, IData data)
    {
      Type type = Type.GetType(e.GetAttribute("type"), true);
      ComponentRun run = new ComponentRun { ComponentType = type, ComponentName = type.Name, ChangedVariables = new Dictionary<string, string>() };
      try
      {
        object designed = Activator.CreateInstance(type);
        foreach (XmlElement p in e.SelectNodes("property"))
        {
          SetProperty(designed, p);
        }
        // the designer's property grid reads each property (its getter may fill a default); a getter that throws shows an error there, it does not stop the save
        foreach (PropertyInfo prop in type.GetProperties())
        {
          if (prop.GetGetMethod() == null || prop.GetIndexParameters().Length > 0) continue;
          try { prop.GetValue(designed, null); }
          catch (TargetInvocationException) { }
        }
        // the host saves the component and loads it back before it runs it
        ObjectWriteStream saved = new ObjectWriteStream();
        ((IStorable)designed).WriteToStream(saved);
        object component = Activator.CreateInstance(type);
        ((IStorable)component).ReadFromStream(saved.ToReadStream());

        IValidWithNofication valid = component as IValidWithNofication;
        if (valid != null)
        {
          bool ok = valid.IsValid(true);
          run.InvalidReasons = valid.InvalidReasons;
          if (!ok) throw new InvalidOperationException("The component is not valid, so it does not run");
        }

        Dictionary<string, string> before = Snapshot(data);
        if (component is IMultiPathComponent)
        {
          run.Path = ((IMultiPathComponent)component).Run(data);
        }
        else if (component is ISinglePathComponent)
        {
          ((ISinglePathComponent)component).Run(data);
        }
        else if (component is IMergeField)
        {
          data[e.HasAttribute("result") ? e.GetAttribute("result") : "MergeResult"] = ((IMergeField)component).GetResult(data);
        }
        foreach (KeyValuePair<string, string> now in Snapshot(data))
        {
          string old;
          if (!before.TryGetValue(now.Key, out old) || old != now.Value) run.ChangedVariables[now.Key] = now.Value;
        }
      }
      catch (Exception ex)
      {
        run.Error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
      }
      return run;
    }

    private static Dictionary<string, string> Snapshot(IData data)
    {
      Dictionary<string, string> values = new Dictionary<string, string>();
      foreach (string name in data.Names) values[name] = Format(data[name]);
      return values;
    }

    /// <summary>A value as text: its XmlSerializer form where its type allows, else its ToString.</summary>
    public static string Format(object value)
    {
      if (value == null) return "(null)";
      if (value is string || value.GetType().IsPrimitive || value is Enum || value is DateTime) return Convert.ToString(value);
      try
      {
        StringWriter text = new StringWriter();
        XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
        using (XmlWriter writer = XmlWriter.Create(text, settings))
        {
          SerializerFor(value.GetType()).Serialize(writer, value);
        }
        return text.ToString();
      }
      catch (Exception)
      {
        return value.ToString();
      }
    }

    private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

    private static XmlSerializer SerializerFor(Type type)
    {
      lock (serializers)
      {
        XmlSerializer s;
        if (!serializers.TryGetValue(type, out s)) serializers[type] = s = new XmlSerializer(type);
        return s;
      }
    }

    /// <summary>An element's value: its inner XML element read by XmlSerializer, its text, or a new instance where it is empty.</summary>
    private static object ReadValue(XmlElement e, Type type)
    {
      XmlElement inner = null;
      foreach (XmlNode n in e.ChildNodes) if (n is XmlElement) { inner = (XmlElement)n; break; }
      if (inner != null) return SerializerFor(type).Deserialize(new XmlNodeReader(inner));
      if (e.HasAttribute("value")) return FromText(e.GetAttribute("value"), type);
      if (e.InnerText.Length > 0 || type == typeof(string)) return FromText(e.InnerText, type);
      return Activator.CreateInstance(type);
    }

    private static object FromText(string text, Type type)
    {
      if (type == typeof(string)) return text;
      if (type.IsEnum) return Enum.Parse(type, text);
      if (type == typeof(TimeSpan)) return TimeSpan.Parse(text);
      if (type == typeof(Type)) return Type.GetType(text, true);
      return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets a property as the designer's property grid does: a value-or-variable input takes a
    /// constant (<c>value</c> or inner XML) or a variable name (<c>variable</c>); an array input takes
    /// the variables it lists (comma separated); any other property takes its value.
    /// </summary>
    private static void SetProperty(object component, XmlElement p)
    {
      string name = p.GetAttribute("name");
      PropertyInfo prop = component.GetType().GetProperty(name);
      if (prop == null) throw new ArgumentException("No property " + name + " on " + component.GetType().Name);
      object current = prop.GetValue(component, null);
      VariableTypeAttribute declared = (VariableTypeAttribute)Attribute.GetCustomAttribute(prop, typeof(VariableTypeAttribute));
      if (prop.PropertyType == typeof(VariableOrValueDataType))
      {
        VariableOrValueDataType v = (VariableOrValueDataType)current ?? new VariableOrValueDataType(declared != null ? declared.Type : typeof(string));
        if (p.HasAttribute("variable")) v.VariableName = p.GetAttribute("variable");
        else v.DefaultValue = ReadValue(p, v.DataType ?? typeof(string));
        prop.SetValue(component, v, null);
      }
      else if (prop.PropertyType == typeof(ArrayBuilderDataType))
      {
        ArrayBuilderDataType a = (ArrayBuilderDataType)current ?? new ArrayBuilderDataType(declared != null ? declared.Type : typeof(object));
        foreach (string variable in p.GetAttribute("variable").Split(','))
        {
          VariableOrValueDataType item = new VariableOrValueDataType(a.DataType);
          item.VariableName = variable.Trim();
          a.Items.Add(item);
        }
        prop.SetValue(component, a, null);
      }
      else
      {
        prop.SetValue(component, ReadValue(p, prop.PropertyType), null);
      }
    }
  }
}
