/*
 * Data handler for PlanDetail: it creates a single instance or a zero-length array by reflection,
 * and CanConvertFrom returns false for every type.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Change
{
  public class PlanDetailDataTypeHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override Type DataType
    {
      get
      {
        return typeof(PlanDetail);
      }
    }

    public override object CreateNew(bool array)
    {
      if (array)
      {
        // Gives a PlanDetail[] of length 0; the else branch uses PlanDetail's implicit public
        // parameterless constructor.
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
