/*
 * Data handler for BaseChangeRequest, using reflective creation of an instance or an empty array
 * and declaring no conversions.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Change
{
  public class BaseChangeRequestDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override Type DataType
    {
      get
      {
        return typeof(BaseChangeRequest);
      }
    }

    public override object CreateNew(bool array)
    {
      if (array)
      {
        // Builds a BaseChangeRequest[] of length 0; an array whose element type is abstract is
        // allowed.
        return Array.CreateInstance(DataType, 0);
      }
      else
        return Activator.CreateInstance(DataType);
    }

    protected override bool CanConvertFrom(Type t)
    {
      return false;
    }
  }
}
