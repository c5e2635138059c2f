// Stand-in for the Workflow platform (host): the attributes and editors that only inform the
// process designer (categories, property pages, editors, publishers, licensing context). They
// carry nothing at run time, but VariableType, which names the type of a variable a property reads or adds.
using System;
using System.Drawing.Design;

namespace LogicBase.Core
{
  /// <summary>The type of the variable that a property reads or adds, and whether it is an array.</summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class VariableTypeAttribute : Attribute
  {
    public VariableTypeAttribute(Type type)
      : this(type, false, false)
    {
    }

    public VariableTypeAttribute(Type type, bool isArray)
      : this(type, isArray, false)
    {
    }

    /// <summary>The type is the one another property of the component names.</summary>
    public VariableTypeAttribute(string typeProperty, bool isArray)
    {
      TypeProperty = typeProperty;
      IsArray = isArray;
    }

    public VariableTypeAttribute(Type type, bool isArray, bool canBeNull)
    {
      Type = type;
      IsArray = isArray;
      CanBeNull = canBeNull;
    }

    /// <summary>The designer's form: whether the property is read (input) or added (output).</summary>
    public VariableTypeAttribute(Type type, bool isInput, bool isOutput, bool isArray = false)
      : this(type, isArray, false)
    {
    }

    public Type Type { get; private set; }
    public string TypeProperty { get; private set; }
    public bool IsArray { get; private set; }
    public bool CanBeNull { get; private set; }
    public bool New { get; set; }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class ComponentCategoryAttribute : Attribute { public ComponentCategoryAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class ComponentImageAttribute : Attribute { public ComponentImageAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class ComponentUsageAttribute : Attribute { public ComponentUsageAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class ComponentNameAttribute : Attribute { public ComponentNameAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class BrarezaPublisherAttribute : Attribute { public BrarezaPublisherAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class AlvovioPublisherAttribute : Attribute { public AlvovioPublisherAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class SetupEnsembleAttribute : Attribute
  {
    public SetupEnsembleAttribute(params object[] args) { }

    /// <summary>Readies the host's link to the Process Manager; the stand-in's Process Manager is in process (stubs/Workflow/ProcessManager/).</summary>
    public static void DoSetup() { }
  }
}

namespace LogicBase.Core.PropertySheets
{
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class PropertyPageJoinAttribute : Attribute
  {
    public PropertyPageJoinAttribute(params object[] args) { }
    public PropertyPageJoinAttribute(string page, string[] categories) { }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class PropertyIndexAttribute : Attribute { public PropertyIndexAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class PropertyEditorAttribute : Attribute { public PropertyEditorAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class PropertyPageOrderAttribute : Attribute
  {
    public PropertyPageOrderAttribute(params object[] args) { }
    public PropertyPageOrderAttribute(string[] pages) { }
  }
}

namespace LogicBase.Core.Utilities.PropertySheets
{
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class HideIfValueIsAttribute : Attribute { public HideIfValueIsAttribute(params object[] args) { } }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class BoolConditionalHideAttribute : Attribute { public BoolConditionalHideAttribute(params object[] args) { } }

  /// <summary>How the designer hides a property by a bool property (the names the files use).</summary>
  public enum BoolConditionalHideType { Hide, FALSE, HideByFalse, Negation, HIDE_IS_FALSE, NotTrueAny, HideIfPropertyIsFalse, BecomesHidden, ShowOnFalseValue, ShowOnTrueValue, Disable, IfFalse, True }

  /// <summary>The designer's editor that shows an enum as radio buttons.</summary>
  public class RadioButtonGroup { }
}

namespace LogicBase.Core.Data.TypeEditors
{
  /// <summary>The designer's editor that picks a variable of the property's type.</summary>
  public class VariableTypeEditor : UITypeEditor { }

  /// <summary>The designer's list of the data types to pick from.</summary>
  public class TypeListTypeConverter : System.ComponentModel.TypeConverter { }
}

namespace LogicBase.Core.Licensing.New.Attributes
{
  /// <summary>The licensed service a component belongs to; the host checks its licence, not this stand-in.</summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class ServiceContextAttribute : Attribute { public ServiceContextAttribute(params object[] args) { } }
}
