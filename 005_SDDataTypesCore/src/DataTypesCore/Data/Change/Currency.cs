/*
 * Maps a currency description: a symbol, a name, and a flag for whether the symbol follows the
 * amount. BaseChangeRequest links two of these to its cost amounts; the amount itself is not
 * stored here.
 */
using System;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Change
{
  [Serializable]
  [RelationalMappingTable]
  public class Currency : AbstractRelationalMappingObject
  {
    //fields
    [RelationalMappingField]
    private string currencySymbol;
    [RelationalMappingField]
    private string currencyName;
    [RelationalMappingField]
    private bool isSymbolDisplayedAfterAmount;

    //properties
    public string CurrencySymbol
    {
      get
      {
        return currencySymbol;
      }
      set
      {
        currencySymbol = value;
        MarkDirty();
      }
    }

    public string CurrencyName
    {
      get
      {
        return currencyName;
      }
      set
      {
        currencyName = value;
        MarkDirty();
      }
    }

    public bool IsSymbolDisplayedAfterAmount
    {
      get
      {
        return isSymbolDisplayedAfterAmount;
      }
      set
      {
        isSymbolDisplayedAfterAmount = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Returns null; no field is checked, so a null symbol or name is not rejected here.
    /// </summary>
    protected override LogicBase.Framework.InvalidReason[] RunValidation()
    {
      return null;
    }
  }
}
