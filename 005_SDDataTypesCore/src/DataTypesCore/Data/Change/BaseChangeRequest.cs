/*
 * Holds the persisted fields of a change request, mapped onto the table named
 * ServiceDeskChangeManagement. These cover titles and free text, dates, impact and risk ratings,
 * cost estimates with their currencies, release and schedule links, and state flags. ChangePlan
 * and VotingTask arrays and two Currency objects are attached through non-owned key relationships
 * named by their key columns. Every setter writes its field and then calls the inherited
 * MarkDirty, so only writes made through properties reach it. The class is abstract, so only
 * subclasses can be instantiated.
 */
using System;
using Alvovio.ProcessManager.WebServiceProxies;
using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.Data.Sql;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using SD.DataTypesCore.Data;
using LogicBase.Core.Serialization;

namespace SD.DataTypesCore.Data.Change
{
  [Serializable]
  [RelationalMappingTable("ServiceDeskChangeManagement")]
  public abstract class BaseChangeRequest : AbstractRelationalMappingObject
  {
    // fields
    [RelationalMappingField]
    private string trackingID;
    [RelationalMappingField]
    private string processID;
    [RelationalMappingField]
    private string sessionID;
    [RelationalMappingField]
    private string planCategoryID;
    [RelationalMappingField]
    private string changeTitle;
    /// <summary>
    /// Long free-text fields pass an explicit name and 'nTEXT' as a second argument; nTEXT is the
    /// large Unicode text type in SQL Server. Short strings use the attribute without arguments.
    /// </summary>
    [RelationalMappingField("change_justification", "nTEXT")]
    private string changeJustification;
    /// <summary>
    /// The four DateTime fields are value types, so an unset date is DateTime.MinValue, not null;
    /// code that tests for a missing date must compare against that value.
    /// </summary>
    [RelationalMappingField]
    private DateTime neededByDate;
    [RelationalMappingField]
    private DateTime scheduledDate;
    [RelationalMappingField]
    private DateTime implementationStartDate;
    [RelationalMappingField]
    private DateTime implementationEndDate;
    [RelationalMappingField]
    private string changeType;
    [RelationalMappingField]
    private string customerImpacted;
    [RelationalMappingField]
    private string businessUnitImpacted;
    [RelationalMappingField("environmentImpacted", "nTEXT")]
    private string environmentImpacted;
    [RelationalMappingField]
    private string locationImpacted;
    /// <summary>
    /// Holds whole seconds in an int, exposed through the property EstimatedDuration; for example,
    /// 2 hours is 7200. The largest value is 2,147,483,647 seconds, about 68 years.
    /// </summary>
    [RelationalMappingField]
    private int estimatedDurationInSeconds;
    [RelationalMappingField("resourcesRequired", "nTEXT")]
    private string resourcesRequired;
    [RelationalMappingField]
    private bool contractualObligation;
    /// <summary>
    /// These three flags start false explicitly; a bool field would default to false anyway.
    /// </summary>
    [RelationalMappingField]
    private bool changeDone = false;
    [RelationalMappingField]
    private bool changeVerified = false;
    [RelationalMappingField]
    private bool changeNeedsVerification = false;
    [RelationalMappingField("risk_and_impact", "nTEXT")]
    private string riskandImpact;
    /// <summary>
    /// An int score kept separately from the free-text riskandImpact; nothing here derives one from
    /// the other.
    /// </summary>
    [RelationalMappingField]
    private int riskAndImpactScore;
    [RelationalMappingField("impact_of_not_implementing", "nTEXT")]
    private string impactofNotImplementing;
    [RelationalMappingField("depends_for_change", "nTEXT")]
    private string dependsForChange;
    [RelationalMappingField]
    private bool willSiteFunctionalityBeImpaired;
    [RelationalMappingField]
    private string releaseTicketTrackingID;
    [RelationalMappingField]
    private string urgency;
    [RelationalMappingField]
    private string impact;
    [RelationalMappingField]
    private string priority;
    [RelationalMappingField("change_description", "nTEXT")]
    private string changeDescription;
    [RelationalMappingField("change_schedule", "nTEXT")]
    private string changeSchedule;
    [RelationalMappingField]
    private string source;

    /// <summary>
    /// Both cost amounts are decimals with no unit of their own; the matching Currency sits in a
    /// separate relationship field, and setting an amount never touches its Currency.
    /// </summary>
    [RelationalMappingField]
    private decimal estimatedCostToImplement;
    [RelationalMappingField]
    private decimal estimatedCostOfNotImplementing;

    [RelationalMappingField("publicDescription", "nTEXT")]
    private string publicDescription;

    //child objects
    [RelationalMappingNonOwnedKeyRelationship("change_id", true)]
    private ChangePlan[] _changePlans = new ChangePlan[0];
    /// <summary>
    /// Each Currency link is a single non-owned relationship keyed by its own column name,
    /// 'not_implement_id' here and 'implement_id' below; both stay null until assigned.
    /// </summary>
    [RelationalMappingNonOwnedKeyRelationship("not_implement_id", true)]
    private Currency estimatedCostOfNotImplementingCurrency;
    [RelationalMappingNonOwnedKeyRelationship("implement_id", true)]
    private Currency estimatedCostToImplementCurrency;
    [RelationalMappingField]
    private bool isUnplanned;
    [RelationalMappingField]
    private bool isAvailableAsTemplate;
    [RelationalMappingField]
    private bool isOpenForVoting;
    [RelationalMappingField]
    private bool implementOnRelease;
    /// <summary>
    /// releasePlanID, releaseSequence and implementOnRelease are independent: setting
    /// ImplementOnRelease fills no plan ID, and releaseSequence stays 0 until set.
    /// </summary>
    [RelationalMappingField]
    private string releasePlanID;
    [RelationalMappingField]
    private int releaseSequence;
    [RelationalMappingField]
    private string taskIDOfImplementationAction;
    [RelationalMappingField]
    private string scheduleEntryID;
    /// <summary>
    /// Starts as an empty array, like _changePlans, so a new request reports zero voting tasks
    /// rather than null unless a caller assigns null.
    /// </summary>
    [RelationalMappingNonOwnedKeyRelationship("task_id", true)]
    private VotingTask[] _votingTasks = new VotingTask[0];

    // properties
    public string PlanCategoryID
    {
      get
      {
        return planCategoryID;
      }
      // Every setter in this class has this shape: store the value, then call MarkDirty. MarkDirty
      // is called even when the new value equals the old one, because no comparison is made.
      set
      {
        planCategoryID = value;
        MarkDirty();
      }
    }

    public string ProcessID
    {
      get
      {
        return processID;
      }
      set
      {
        processID = value;
        MarkDirty();
      }
    }

    public string SessionID
    {
      get
      {
        return sessionID;
      }
      set
      {
        sessionID = value;
        MarkDirty();
      }
    }

    public bool ImplementOnRelease
    {
      get
      {
        return implementOnRelease;
      }
      set
      {
        implementOnRelease = value;
        MarkDirty();
      }
    }

    public string ReleasePlanID
    {
      get
      {
        return releasePlanID;
      }
      set
      {
        releasePlanID = value;
        MarkDirty();
      }
    }

    public int ReleaseSequence
    {
      get
      {
        return releaseSequence;
      }
      set
      {
        releaseSequence = value;
        MarkDirty();
      }
    }

    public string TaskIDOfImplementationAction
    {
      get
      {
        return taskIDOfImplementationAction;
      }
      set
      {
        taskIDOfImplementationAction = value;
        MarkDirty();
      }
    }

    public string CustomerImpacted
    {
      get
      {
        return customerImpacted;
      }
      set
      {
        customerImpacted = value;
        MarkDirty();
      }
    }

    public string EnvironmentImpacted
    {
      get
      {
        return environmentImpacted;
      }
      set
      {
        environmentImpacted = value;
        MarkDirty();
      }
    }

    public string LocationImpacted
    {
      get
      {
        return locationImpacted;
      }
      set
      {
        locationImpacted = value;
        MarkDirty();
      }
    }

    public string ResourcesRequired
    {
      get
      {
        return resourcesRequired;
      }
      set
      {
        resourcesRequired = value;
        MarkDirty();
      }
    }

    public string Urgency
    {
      get
      {
        return urgency;
      }
      set
      {
        urgency = value;
        MarkDirty();
      }
    }

    public string Priority
    {
      get
      {
        return priority;
      }
      set
      {
        priority = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// The setter is written before the getter here; accessor order has no effect in C#.
    /// </summary>
    public string Impact
    {
      set
      {
        impact = value;
        MarkDirty();
      }
      get
      {
        return impact;
      }
    }

    public string ChangeDescription
    {
      get
      {
        return changeDescription;
      }
      set
      {
        changeDescription = value;
        MarkDirty();
      }
    }

    public string ChangeSchedule
    {
      get
      {
        return changeSchedule;
      }
      set
      {
        changeSchedule = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Returns the stored array itself, so replacing an element in place, as in ChangePlans[0] =
    /// plan, bypasses this setter and MarkDirty. Assign a whole new array to record the change.
    /// Assigning null replaces the empty default.
    /// </summary>
    public ChangePlan[] ChangePlans
    {
      get
      {
        return _changePlans;
      }
      set
      {
        _changePlans = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Same behaviour as ChangePlans: element writes skip MarkDirty, and only assigning the whole
    /// array calls it.
    /// </summary>
    public VotingTask[] VotingTasks
    {
      get
      {
        return _votingTasks;
      }
      set
      {
        _votingTasks = value;
        MarkDirty();
      }
    }

    public string PublicDescription
    {
      get
      {
        return publicDescription;
      }
      set
      {
        publicDescription = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Hands out the Currency object itself; editing its fields calls MarkDirty on that Currency
    /// through its own setters, not on this request.
    /// </summary>
    public Currency EstimatedCostOfNotImplementingCurrency
    {
      get
      {
        return estimatedCostOfNotImplementingCurrency;
      }
      set
      {
        estimatedCostOfNotImplementingCurrency = value;
        MarkDirty();
      }
    }

    public Currency EstimatedCostToImplementCurrency
    {
      get
      {
        return estimatedCostToImplementCurrency;
      }
      set
      {
        estimatedCostToImplementCurrency = value;
        MarkDirty();
      }
    }

    public bool IsUnplanned
    {
      get
      {
        return isUnplanned;
      }
      set
      {
        isUnplanned = value;
        MarkDirty();
      }
    }

    public string ScheduleEntryID
    {
      get
      {
        return scheduleEntryID;
      }
      set
      {
        scheduleEntryID = value;
        MarkDirty();
      }
    }

    public string TrackingID
    {
      get
      {
        return trackingID;
      }
      set
      {
        trackingID = value;
        MarkDirty();
      }
    }
    public string ChangeTitle
    {
      get
      {
        return changeTitle;
      }
      set
      {
        changeTitle = value;
        MarkDirty();
      }
    }
    public string ChangeJustification
    {
      get
      {
        return changeJustification;
      }
      set
      {
        changeJustification = value;
        MarkDirty();
      }
    }

    public DateTime NeededByDate
    {
      get
      {
        return neededByDate;
      }
      set
      {
        neededByDate = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// ScheduledDate and the implementation start and end dates are not checked against each other;
    /// an end date earlier than its start date is stored as given.
    /// </summary>
    public DateTime ScheduledDate
    {
      get
      {
        return scheduledDate;
      }
      set
      {
        scheduledDate = value;
        MarkDirty();
      }
    }

    public DateTime ImplementationStartDate
    {
      get
      {
        return implementationStartDate;
      }
      set
      {
        implementationStartDate = value;
        MarkDirty();
      }
    }

    public DateTime ImplementationEndDate
    {
      get
      {
        return implementationEndDate;
      }
      set
      {
        implementationEndDate = value;
        MarkDirty();
      }
    }

    public string Source
    {
      get
      {
        return source;
      }
      set
      {
        source = value;
        MarkDirty();
      }
    }

    public bool ChangeDone
    {
      get
      {
        return changeDone;
      }
      set
      {
        changeDone = value;
        MarkDirty();
      }
    }

    public bool ChangeVerified
    {
      get
      {
        return changeVerified;
      }
      set
      {
        changeVerified = value;
        MarkDirty();
      }
    }

    public bool ChangeNeedsVerification
    {
      get
      {
        return changeNeedsVerification;
      }
      set
      {
        changeNeedsVerification = value;
        MarkDirty();
      }
    }


    /// <summary>
    /// Reads and writes the field changeType; the property name and field name differ, so search
    /// for both when renaming.
    /// </summary>
    public string TypeOfChange
    {
      get
      {
        return changeType;
      }
      set
      {
        changeType = value;
        MarkDirty();
      }
    }

    public string BusinessUnitImpacted
    {
      get
      {
        return businessUnitImpacted;
      }
      set
      {
        businessUnitImpacted = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Passes seconds through unchanged: setting 90 stores 90 and reading returns 90, with no
    /// TimeSpan conversion.
    /// </summary>
    public int EstimatedDuration
    {
      get
      {
        return estimatedDurationInSeconds;
      }
      set
      {
        estimatedDurationInSeconds = value;
        MarkDirty();
      }
    }

    public bool ContractualObligation
    {
      get
      {
        return contractualObligation;
      }
      set
      {
        contractualObligation = value;
        MarkDirty();
      }
    }


    public string RiskandImpact
    {
      get
      {
        return riskandImpact;
      }
      set
      {
        riskandImpact = value;
        MarkDirty();
      }
    }

    public int RiskAndImpactScore
    {
      get
      {
        return riskAndImpactScore;
      }
      set
      {
        riskAndImpactScore = value;
        MarkDirty();
      }
    }

    public string ImpactofNotImplementing
    {
      get
      {
        return impactofNotImplementing;
      }
      set
      {
        impactofNotImplementing = value;
        MarkDirty();
      }
    }


    /// <summary>
    /// Backed by dependsForChange, which is mapped under the name 'depends_for_change'.
    /// </summary>
    public string DependenciesForChange
    {
      get
      {
        return dependsForChange;
      }
      set
      {
        dependsForChange = value;
        MarkDirty();
      }
    }


    public bool WillSiteFunctionalityBeImpaired
    {
      get
      {
        return willSiteFunctionalityBeImpaired;
      }
      set
      {
        willSiteFunctionalityBeImpaired = value;
        MarkDirty();
      }
    }

    public string ReleaseTicketTrackingID
    {
      get
      {
        return releaseTicketTrackingID;
      }
      set
      {
        releaseTicketTrackingID = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Amount only; EstimatedCostToImplementCurrency holds its currency.
    /// </summary>
    public decimal EstimatedCostToImplement
    {
      get
      {
        return estimatedCostToImplement;
      }
      set
      {
        estimatedCostToImplement = value;
        MarkDirty();
      }
    }

    public decimal EstimatedCostOfNotImplementing
    {
      get
      {
        return estimatedCostOfNotImplementing;
      }
      set
      {
        estimatedCostOfNotImplementing = value;
        MarkDirty();
      }
    }

    public bool IsAvailableAsTemplate
    {
      get
      {
        return isAvailableAsTemplate;
      }
      set
      {
        isAvailableAsTemplate = value;
        MarkDirty();
      }
    }

    public bool IsOpenForVoting
    {
      get
      {
        return isOpenForVoting;
      }
      set
      {
        isOpenForVoting = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Returns null and inspects no field, so no rule here ties dates, scores or costs together.
    /// </summary>
    protected override LogicBase.Framework.InvalidReason[] RunValidation()
    {
      return null;
    }
  }
}
