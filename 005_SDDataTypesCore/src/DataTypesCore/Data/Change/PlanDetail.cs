/*
 * Maps one detail row of a ChangePlan: long plan contents, a responsible contact, an estimated
 * duration, a sequence number, a not-applicable flag and a PlanType. ChangePlan attaches an array
 * of these, and each setter stores its value and then calls MarkDirty.
 */
using System;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Change
{
  [Serializable]
  [RelationalMappingTable]
  public class PlanDetail : AbstractRelationalMappingObject
  {
    //member variables
    [RelationalMappingField("PlanContents", "nTEXT")]
    private string contents;
    [RelationalMappingField]
    private string responsibleContact;
    /// <summary>
    /// Duration is a TimeSpanDataType here, unlike BaseChangeRequest, which keeps its duration as
    /// seconds in an int.
    /// </summary>
    [RelationalMappingField]
    private TimeSpanDataType estimatedDuration;
    /// <summary>
    /// Kept as a string, unlike ChangePlan's int SequenceNumber; an ordinal string comparison puts
    /// "10" before "2".
    /// </summary>
    [RelationalMappingField]
    private string sequenceNumber;
    [RelationalMappingField]
    private bool isNotApplicable;
    [RelationalMappingField]
    private PlanType planType;

    //properites
    public string Contents
    {
      get
      {
        return contents;
      }
      set
      {
        contents = value;
        MarkDirty();
      }
    }

    public string ResponsibleContact
    {
      get
      {
        return responsibleContact;
      }
      set
      {
        responsibleContact = value;
        MarkDirty();
      }
    }

    public TimeSpanDataType EstimatedDuration
    {
      get
      {
        return estimatedDuration;
      }
      set
      {
        estimatedDuration = value;
        MarkDirty();
      }
    }

    public string SequenceNumber
    {
      get
      {
        return sequenceNumber;
      }
      set
      {
        sequenceNumber = value;
        MarkDirty();
      }
    }

    public bool IsNotApplicable
    {
      get
      {
        return isNotApplicable;
      }
      set
      {
        isNotApplicable = value;
        MarkDirty();
      }
    }

    public PlanType PlanType
    {
      get
      {
        return planType;
      }
      set
      {
        planType = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Returns null; no field is checked.
    /// </summary>
    protected override LogicBase.Framework.InvalidReason[] RunValidation()
    {
      return null;
    }
  }
}
