/*
 * Maps one blacklist row, made of an IP address, a domain and a creation timestamp, onto the table
 * named ServiceDeskBlackList through the relational mapping attributes. Each setter stores its
 * value and then calls the inherited MarkDirty, so only writes made through the properties reach
 * it.
 */
using System;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.BlackList
{
  [Serializable]
  [RelationalMappingTable("ServiceDeskBlackList")]
  public class BlackList : AbstractRelationalMappingObject
  {
    #region member variables
    [RelationalMappingField("IP_Address")]
    private string iPAddress;
    [RelationalMappingField("Domain")]
    private string domain;
    /// <summary>
    /// DateTime is a value type, so an unset stamp reads as DateTime.MinValue rather than null.
    /// </summary>
    [RelationalMappingField("DateTime_Created")]
    private DateTime dateTimeStamp;
    #endregion

    #region properties
    public string IPAddress
    {
      get
      {
        return iPAddress;
      }
      set
      {
        iPAddress = value;
        MarkDirty();
      }
    }

    public string Domain
    {
      get
      {
        return domain;
      }
      set
      {
        domain = value;
        MarkDirty();
      }
    }

    public DateTime DateTimeStamp
    {
      get
      {
        return dateTimeStamp;
      }
      set
      {
        dateTimeStamp = value;
        MarkDirty();
      }
    }
    #endregion

    #region internal methods
    /// <summary>
    /// Returns null and inspects no field; an empty or null IP address or domain is not rejected
    /// here.
    /// </summary>
    protected override InvalidReason[] RunValidation()
    {
      return null;
    }

    #endregion
  }
}
