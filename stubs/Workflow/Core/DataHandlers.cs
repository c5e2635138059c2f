// Stand-in for the Workflow platform (host): data handlers, by which the host asks a data type
// for a new value or an empty array of it, and converts values into it.
using System;

namespace LogicBase.Core.Data
{
  public interface IDataHandler
  {
    Type DataType { get; }
    object CreateNew(bool array);
    bool CanConvert(Type t);
  }

  public interface IMultipleValueDataHandler : IDataHandler { }

  public interface ISingleValueDataHandler : IDataHandler { }

  public abstract class AbstractDataHandler : IDataHandler
  {
    public abstract Type DataType { get; }

    public abstract object CreateNew(bool array);

    protected virtual bool CanConvertFrom(Type t)
    {
      return false;
    }

    public bool CanConvert(Type t)
    {
      return DataType.IsAssignableFrom(t) || CanConvertFrom(t);
    }
  }

  /// <summary>A handler of a single value (an enum, a simple type) that converts from the types it names.</summary>
  public abstract class AbstractSimpleDataHandler : AbstractDataHandler
  {
    public abstract Type[] ConvertFromTypes();

    public abstract object Convert(object o);

    protected override bool CanConvertFrom(Type t)
    {
      return Array.IndexOf(ConvertFromTypes(), t) >= 0;
    }
  }

  /// <summary>An assembly's list of the data handlers it brings to the host.</summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public abstract class DataHandlersAttribute : Attribute
  {
    public abstract IDataHandler[] DataHandlers { get; }
  }
}
