/*
 * Maps one plan of a change request: a title, an int sequence number, a creator, two requirement
 * flags, and an array of PlanDetail rows linked by the 'change_plan_id' key. BaseChangeRequest
 * holds these plans in its ChangePlans array. Each setter stores its value and then calls
 * MarkDirty.
 */
using System;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Change
{
  [Serializable]
  [RelationalMappingTable]
  public class ChangePlan : AbstractRelationalMappingObject
  {
    //fields
    [RelationalMappingField("PlanID")]
    private string changePlanId;
    [RelationalMappingField]
    private string planTitle;
    /// <summary>
    /// An int here, while PlanDetail keeps its own sequence number as a string.
    /// </summary>
    [RelationalMappingField]
    private int sequenceNumber;
    [RelationalMappingField]
    private string creator;
    [RelationalMappingField]
    private bool requiresNewCI;
    [RelationalMappingField]
    private bool requiresNewBusinessService;
    //child objects
    [RelationalMappingNonOwnedKeyRelationship("change_plan_id", true)]
    private PlanDetail[] _changePlanDetails = new PlanDetail[0];

    //properites
    public string ChangePlanId
    {
      // The field behind ChangePlanId is mapped under the name 'PlanID' instead of its field name.
      get
      {
        return changePlanId;
      }
      set
      {
        changePlanId = value;
        MarkDirty();
      }
    }

    public string PlanTitle
    {
      get
      {
        return planTitle;
      }
      set
      {
        planTitle = value;
        MarkDirty();
      }
    }

    public int SequenceNumber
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

    public string Creator
    {
      get
      {
        return creator;
      }
      set
      {
        creator = value;
        MarkDirty();
      }
    }

    public bool RequiresNewCI
    {
      get
      {
        return requiresNewCI;
      }
      set
      {
        requiresNewCI = value;
        MarkDirty();
      }
    }

    public bool RequiresNewBusinessService
    {
      get
      {
        return requiresNewBusinessService;
      }
      set
      {
        requiresNewBusinessService = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Returns the stored array itself, so replacing an element in place does not call MarkDirty.
    /// The array starts empty and is never null unless null is assigned.
    /// </summary>
    public PlanDetail[] changePlanDetails
    {
      get
      {
        return _changePlanDetails;
      }
      set
      {
        _changePlanDetails = value;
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
