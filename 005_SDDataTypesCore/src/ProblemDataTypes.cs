using System;

using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Routing.Data;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;

using LogicBase.Framework;


using SD.DataTypesCore.Data.Incident;

namespace SD.DataTypesCore.Data.Problem
{
  /// <summary>
  /// Abstract base problem ticket.  Contains all the common fields.
  /// </summary>
  [Serializable]
  [RelationalMappingTable("ServiceDeskProblemManagement")]
  public abstract class BaseProblemTicket : AbstractRelationalMappingObject
  {
    [RelationalMappingField]
    private string changesWaitID;
    [RelationalMappingField]
    private string urgency;
    [RelationalMappingField]
    private string kBWaitID;
    [RelationalMappingField]
    private string trackingID;
    [RelationalMappingField]
    private string sessionID;
    [RelationalMappingField]
    private string taskID;
    [RelationalMappingField]
    private string processID;
    [RelationalMappingField]
    private string changeTicketTrackingId;

    [RelationalMappingField]
    private string title;
    /// <summary>
    /// The long free-text fields are mapped to nTEXT columns, and the remaining strings use the
    /// default column mapping.
    /// </summary>
    [RelationalMappingField("description", "nTEXT")]
    private string description;
    [RelationalMappingField("resolutionorWorkaround", "nTEXT")]
    private string resolutionorWorkaround;
    [RelationalMappingField]
    private string source;
    [RelationalMappingField]
    private string priority;
    /// <summary>
    /// The column is named "impact" while the field and property use other names, so renaming
    /// either leaves the stored column unchanged.
    /// </summary>
    [RelationalMappingField("impact")]
    private string impactLevel;
    [RelationalMappingField("rootCause", "nTEXT")]
    private string rootCause;
    [RelationalMappingField]
    private string actionToDate;
    [RelationalMappingField]
    private string category;
    [RelationalMappingField]
    private string nextStep;
    [RelationalMappingField]
    private string rfc;
    /// <summary>
    /// Starts at SLA.MIN_DATE, the value the ResolutionDate setter reads as unresolved, so a fresh
    /// ticket agrees with resolved being false.
    /// </summary>
    [RelationalMappingField]
    private DateTime resolutionDate = SLA.MIN_DATE;

    [RelationalMappingField]
    private DateTime implementationDate;
    [RelationalMappingField]
    private DateTime dueDate;

    [RelationalMappingField]
    private DateTime dateCreated;

    [RelationalMappingField]
    private bool resolved = false;

    /// <summary>
    /// The SLA is held through the sla_id key. The SLA property fills this in lazily, so it stays
    /// null only until the first read.
    /// </summary>
    [RelationalMappingOwnedKeyRelationship("sla_id", true, RelationshipUpdatePolicy.AlwaysUpdateIdentityFields)]
    private SLA problemSLA;

    /// <summary>
    /// Default
    /// </summary>
    protected BaseProblemTicket() {}
    
    /// <summary>
    /// Reports no invalid reasons for any field. Derived tickets inherit this unless they override
    /// it.
    /// </summary>
    protected override InvalidReason[] RunValidation() { return null; }

    /// <summary>
    /// A trace logging field so we can trace all logging messages
    /// for a single work to complete
    /// </summary>
    public string SessionID
    {
      get
      {
        return sessionID;
      }
      set
      {
        sessionID = value;
        // Every other mapped setter in this class also calls MarkDirty, so the change is seen when
        // the object is next saved.
        MarkDirty();
      }
    }

    public string ChangesWaitID
    {
      get
      {
        return changesWaitID;
      }
      set
      {
        changesWaitID = value;
        MarkDirty();
      }
    }

    public string Category
    {
      get
      {
        return category;
      }
      set
      {
        category = value;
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

    #region "ID stuff"
    /// <summary>
    /// The ID of the wait object
    /// </summary>
    public string KBWaitID
    {
      get
      {
        return kBWaitID;
      }
      set
      {
        kBWaitID = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// The id SAW assigned itself.
    /// </summary>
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

    /// <summary>
    /// The ID given from the outside world.  Meaning the service request.
    /// </summary>
    public string TaskID
    {
      get
      {
        return taskID;
      }
      set
      {
        taskID = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// The ID of the originating BPM process.
    /// </summary>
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

    /// <summary>
    /// The tracking ID of the change this ticket is attached to.
    /// </summary>
    public string ChangeTicketTrackingId
    {
      get
      {
        return changeTicketTrackingId;
      }
      set
      {
        changeTicketTrackingId = value;
        MarkDirty();
      }
    }
    #endregion

    public string Title
    {
      get
      {
        return title;
      }
      set
      {
        title = value;
        MarkDirty();
      }
    }
    
    public string Description
    {
      get
      {
        return description;
      }
      set
      {
        description = value;
        MarkDirty();
      }
    }

    public string ResolutionorWorkaround
    {
      get
      {
        return resolutionorWorkaround;
      }
      set
      {
        resolutionorWorkaround = value;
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

    /// <summary>
    /// The impact on the business the problem could have... Meant to specify a HIGH/MEDIUM/LOW rating, or something similar
    /// </summary>
    public string BusinessImpactLevel
    {
      get
      {
        return impactLevel;
      }
      set
      {
        impactLevel = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// The priority of the problem.
    /// </summary>
    public string ProblemPriority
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
    /// A description of the root cause, or possible root cause of the problem
    /// </summary>
    public string RootCause
    {
      get
      {
        return rootCause;
      }
      set
      {
        rootCause = value;
        MarkDirty();
      }
    }

    public string ActionToDate
    {
      get
      {
        return actionToDate;
      }
      set
      {
        actionToDate = value;
        MarkDirty();
      }
    }

    public string NextStep
    {
      get
      {
        return nextStep;
      }
      set
      {
        nextStep = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// If there is an RFC, specify it here
    /// </summary>
    public string Rfc
    {
      get
      {
        return rfc;
      }
      set
      {
        rfc = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// This is the date this is created.  Used to define the warn and late dates since resolution can take a while.
    /// It works off SLA.WorkStartedDate.
    /// </summary>
    public DateTime CreateDate
    {
      get
      {
        // Reads through the SLA property. On a ticket without an SLA this creates one, and its
        // constructor stamps the work start with the current time, so later reads return that same
        // value.
        return SLA.WorkStartedDate;
      }
    }

    /// <summary>
    /// The Implementation date (if this is associated with a change, this is the date the change is to be sent)
    /// </summary>
    public DateTime ImplementationDate
    {
      get
      {
        return implementationDate;
      }
      set
      {
        implementationDate = value;
        MarkDirty();
      }
    } 

    /// <summary>
    /// The date this ticket is due for work to be completed. 
    /// </summary>
    public DateTime DueDate
    {
      get
      {
        return dueDate;
      }
      set
      {
        dueDate = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// The date this ticket is created. 
    /// </summary>
    public DateTime DateCreated
    {
      get
      {
        return dateCreated;
      }
      // No MarkDirty here, so assigning only this value does not flag the ticket as changed.
      set
      {
        dateCreated = value;
      }
    } 


    /// <summary>
    /// The date the ticket was resolved.  Defaults to min_date for unresolved tickets
    /// </summary>
    public DateTime ResolutionDate
    {
      get
      {
        return resolutionDate;
      }
      set
      {
        // Resolved is derived from the date. DateTime.MinValue, DateTime.MaxValue and SLA.MIN_DATE
        // (1850-01-01) all mean unresolved, and any other date means resolved. For example,
        // assigning 1850-01-01 clears Resolved, while assigning 1850-01-02 sets it.
        if (value != DateTime.MinValue && value != DateTime.MaxValue && value != SLA.MIN_DATE)
        {
          resolved = true;
        }
        else
        {
          resolved = false;
        }

        resolutionDate = value;
        MarkDirty();
      }
    }
    
    /// <summary>
    /// Ticket resolution
    /// </summary>
    public bool Resolved
    {
      // Kept apart from ResolutionDate. A later ResolutionDate assignment recomputes this flag and
      // overwrites whatever was set here.
      get { return resolved; }
      set { resolved = value; MarkDirty(); }
    }
    
    /// <summary>
    /// The SLA object for the ticket
    /// </summary>
    public SLA SLA
    {
      get
      {
        // Never returns null. A missing SLA is created on first read but is not marked dirty; only
        // an assignment through the setter does that.
        if (problemSLA == null)
        {
          problemSLA = new SLA();
        }
        return problemSLA;
      }
      set
      {
        problemSLA = value;
        MarkDirty();
      }
    }
  }

  /// <summary>
  /// Basetickets' lists data handler
  /// </summary>
  public class BaseProblemTicketDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {

    public override Type DataType
    {
      get
      {
        return typeof(BaseProblemTicket);
      }
    }

    public override object CreateNew(bool array)
    {
      // An array request yields an empty array typed as BaseProblemTicket.
      if (array)
        return Array.CreateInstance(DataType, 0);
      else
        return Activator.CreateInstance(DataType);
    }

    /// <summary>
    /// No source type is accepted, so values of this type are only created, never converted from
    /// other types.
    /// </summary>
    protected override bool CanConvertFrom(Type t)
    {
      return false;
    }

  }
}
