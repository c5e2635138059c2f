/*
 * Persisted SLA records: a start date plus business time spans give warn and late dates, which
 * feed a compliance rating. AbstractSLAData works the dates out lazily from workStartedDate
 * through ProcessDateTimeFrom and caches them in warnDate and lateDate, using MIN_DATE to mean
 * "not set". AbstractSLADataWithSLALevels adds an array of SLAData levels, and SLA drives those
 * levels by name, creating a level the first time any name is looked up. For dates to come out,
 * the work start must be set and SetTimeSpans must clear the cache. The requirement classes only
 * carry data, and the handlers describe types to the framework.
 */
using System;
using System.Collections.Generic;

using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Routing.Data;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;

using LogicBase.Framework;


namespace SD.DataTypesCore.Data.Incident
{
  /// <summary>
  /// This class stores the base dates for an sla.  Mainly warn/late dates into the data store
  /// Not to be used directly, as it doesn't know how to define the possibly multi level of an
  /// SLA.  E.G., Incidents need an SLA for each resolution group, AND an overall one.
  /// </summary>
  [Serializable]
  [RelationalMappingTable("ServiceDeskSLALevelManagementBase")]
  public abstract class AbstractSLAData : AbstractRelationalMappingObject
  {

    /// <summary>
    /// Cached warn and late dates. MIN_DATE means not worked out yet; the WarnDate and LateDate
    /// getters fill these in on the first read after work has started.
    /// </summary>
    [RelationalMappingField]
    protected DateTime warnDate = SLA.MIN_DATE;
    [RelationalMappingField]
    protected DateTime lateDate = SLA.MIN_DATE;
    /// <summary>
    /// While this is MIN_DATE the SLA counts as not started, and WarnDate and LateDate keep
    /// returning MIN_DATE.
    /// </summary>
    [RelationalMappingField]
    private DateTime workStartedDate = SLA.MIN_DATE;
    [RelationalMappingField]
    private DateTime satisfiedDate;
    [RelationalMappingField]
    private bool satisfiedOnTime;
    [RelationalMappingField]
    private bool satisfiedBeforeWarn;
    /// <summary>
    /// Shared with subclasses; Satisfied, Current and TriedChangeAfterSatisfied are all read from
    /// this one value.
    /// </summary>
    [RelationalMappingField]
    protected SLALevelStatus status;
    [RelationalMappingField]
    private string slaName;

    // This is the identifier to link to something on the external side.  That
    // is a slaId for External BPM, or an operational view url for Remedy...
    [RelationalMappingFieldIndex("SLAExternalID", false)]
    [RelationalMappingField]
    private string slaExternalId;

    // this is set from the service request type business time span
    private BusinessTimeSpan _warningBusinessTimeSpan;
    /// <summary>
    /// These two are not mapped as fields; they are stored through the mapped properties below.
    /// </summary>
    private BusinessTimeSpan _lateBusinessTimeSpan;

    // this is the created timespans, based on creation of the service request.
    // I do it this way because I can't decide how to relationally database a
    // time span of a service request.

    [RelationalMappingField]
    private TimeSpanDataType warningTSpan;
    /// <summary>
    /// Only the raw span lengths are stored here. The calendar settings come from the
    /// BusinessTimeSpan properties or from the defaults built in the getters.
    /// </summary>
    [RelationalMappingField]
    private TimeSpanDataType lateTSpan;

    /// <summary>
    /// Stored as nvarchar(max) through the IStorable converter. The setter does not call MarkDirty,
    /// so on its own it does not flag the record as changed.
    /// </summary>
    [RelationalMappingField("WarningBusinessTimeSpan", "nvarchar(max)", typeof(RelationalMappingIStorableFieldConverter))]
    public BusinessTimeSpan WarningBusinessTimeSpan
    {
      get
      {
        return _warningBusinessTimeSpan;
      }
      set
      {
        _warningBusinessTimeSpan = value;
      }
    }

    [RelationalMappingField("LateBusinessTimeSpan", "nvarchar(max)", typeof(RelationalMappingIStorableFieldConverter))]
    public BusinessTimeSpan LateBusinessTimeSpan
    {
      get
      {
        return _lateBusinessTimeSpan;
      }
      set
      {
        _lateBusinessTimeSpan = value;
      }
    }

    /// <summary>
    /// Sentinel meaning "no date" for every date field in these classes.
    /// </summary>
    public static readonly DateTime MIN_DATE = new DateTime(1850, 01, 01);

    public override void BeforeSave()
    {
      base.BeforeSave();
    }

    /// <summary>
    /// Also sets status to Started, whatever the earlier status was. It does not clear cached warn
    /// or late dates; SetTimeSpans does that, as SetOverallTimeSpans does right after calling this.
    /// </summary>
    public void SetWorkStartedDate(DateTime dt)
    {

      workStartedDate = dt;

      status = SLALevelStatus.Started;

    }

    public BusinessTimeSpan WarnTimespan
    {
      get
      {
        // A null stored span means there is no warn window, so WarnDate falls back to MIN_DATE.
        if (warningTSpan == null) return null;

        BusinessTimeSpan timeSpanToUse;

        // With no configured calendar, a new default is built on each read: it skips weekends and
        // holidays, keeps the end inside business hours and uses the Exchange config.
        if (WarningBusinessTimeSpan == null)
        {
          timeSpanToUse = new BusinessTimeSpan();
          // Use the Exchange config until BPM can send us a business calendar
          timeSpanToUse.AllowEndTimeToFallOutsideBusinessHours = false;
          timeSpanToUse.BusinessTimeSpanConfigUsage = BusinessTimeSpanConfigUsage.Defaults;
          timeSpanToUse.SkipHolidays = true;
          timeSpanToUse.SkipWeekends = true;
          timeSpanToUse.BusinessTimeSpanConfig = BusinessTimeSpanConfig.GetExchangeConfig();
        }
        else
        {
          
          timeSpanToUse = WarningBusinessTimeSpan;
        }

        
        // When a configured span exists, this is the stored WarningBusinessTimeSpan object itself,
        // with its TimeSpan overwritten by the persisted length.
        timeSpanToUse.TimeSpan = warningTSpan;
        

        return timeSpanToUse;
      }
      set
      {
        // Only value.TimeSpan is kept here. The calendar of value survives only if
        // WarningBusinessTimeSpan is also set, as SetTimeSpans does.
        if (value == null)
        {
          warningTSpan = null;
        }
        else
        {
          warningTSpan = value.TimeSpan;
        }
        MarkDirty();
      }
    }

    public BusinessTimeSpan LateTimespan
    {
      get
      {
        if (lateTSpan == null) return null;

        BusinessTimeSpan timeSpanToUse;

        if (LateBusinessTimeSpan == null)
        {
          timeSpanToUse = new BusinessTimeSpan();
          // Use the Exchange config until BPM can send us a business calendar
          timeSpanToUse.AllowEndTimeToFallOutsideBusinessHours = false;
          timeSpanToUse.BusinessTimeSpanConfigUsage = BusinessTimeSpanConfigUsage.Defaults;
          timeSpanToUse.SkipHolidays = true;
          timeSpanToUse.SkipWeekends = true;
          timeSpanToUse.BusinessTimeSpanConfig = BusinessTimeSpanConfig.GetExchangeConfig();
        }
        else
        {
          
          timeSpanToUse = LateBusinessTimeSpan;
        }

        timeSpanToUse.TimeSpan = lateTSpan;
        return timeSpanToUse;
      }
      set
      {
        if (value == null)
        {
          lateTSpan = null;
        }
        else
        {
          lateTSpan = value.TimeSpan;
        }
      }
    }

    /// <summary>
    /// Calendars are set before the lengths so later getter reads use them. Resetting both cached
    /// dates to MIN_DATE makes the next WarnDate or LateDate read recompute them from
    /// workStartedDate. The start date and status are left unchanged.
    /// </summary>
    public void SetTimeSpans(BusinessTimeSpan warningSpan, BusinessTimeSpan lateSpan)
    {

      WarningBusinessTimeSpan = warningSpan;
      LateBusinessTimeSpan = lateSpan;

      WarnTimespan = warningSpan;
      LateTimespan = lateSpan;
      warnDate = lateDate = MIN_DATE;
    }

    public DateTime WarnDate
    {
      get
      {
        // Worked out only when started and not yet cached. When there is no span, MIN_DATE is
        // returned without caching, so a span set later still takes effect.
        if (MIN_DATE != workStartedDate && warnDate == MIN_DATE)
        {
          if (WarnTimespan == null)
          {
            return MIN_DATE;
          }
          // Cached in the field, so later reads, and the saved record, keep this value until
          // SetTimeSpans clears it.
          warnDate = WarnTimespan.ProcessDateTimeFrom(workStartedDate);
        }
        return warnDate;
      }
    }


    public DateTime LateDate
    {
      get
      {
        // Same lazy rule as WarnDate, applied to the late span.
        if (MIN_DATE != workStartedDate && lateDate == MIN_DATE)
        {
          if (LateTimespan == null)
          {
            return MIN_DATE;
          }
          lateDate = LateTimespan.ProcessDateTimeFrom(workStartedDate);
        }
        return lateDate;
      }
    }

    public DateTime WorkStartedDate
    {
      get
      {
        return workStartedDate;
      }
      set
      {
        workStartedDate = value;
      }
    }

    public DateTime SatisfiedDate
    {
      get
      {
        return satisfiedDate;
      }
    }

    public string SlaName
    {
      get
      {
        return slaName;
      }
      set
      {
        slaName = value;
        MarkDirty();
      }
    }

    public string SlaExternalId
    {
      get
      {
        return slaExternalId;
      }
      set
      {
        slaExternalId = value;
        MarkDirty();
      }
    }

    public bool SatisfiedOnTime
    {
      get
      {
        return satisfiedOnTime;
      }
    }

    public bool SatisfiedBeforeWarn
    {
      get
      {
        return satisfiedBeforeWarn;
      }
    }

    public bool Satisfied
    {
      get
      {
        return status == SLALevelStatus.Satisfied;
      }
      // Assigning false does nothing. Reading LateDate and WarnDate here may compute and cache
      // them. Example: warn at 10:00, late at 12:00, satisfied at 11:00 gives on time true and
      // before warn false, so Compliance is Warn. If both dates are MIN_DATE, both flags are
      // false.
      set
      {
        if (value)
        {
          satisfiedDate = DateTime.Now;
          satisfiedOnTime = satisfiedDate < LateDate;
          satisfiedBeforeWarn = satisfiedDate < WarnDate;
          status = SLALevelStatus.Satisfied;
        }
      }
    }

    public void Satisfy()
    {
      Satisfied = true;
    }

    /// <summary>
    /// Satisfied levels are rated by the flags recorded at that moment; open levels are rated
    /// against the current time.
    /// </summary>
    public SLACompliance Compliance
    {
      get
      {
        if (Satisfied)
        {
          if (SatisfiedBeforeWarn)
          {
            return SLACompliance.InWindow;
          }
          else if (SatisfiedOnTime)
          {
            return SLACompliance.Warn;
          }
          else
          {
            return SLACompliance.Late;
          }
        }
        else
        {
          if (DateTime.Now < WarnDate)
          {
            return SLACompliance.InWindow;
          }
          else if (DateTime.Now < LateDate)
          {
            return SLACompliance.Warn;
          }
          else
          {
            // Reached when now is past both dates. If both are still MIN_DATE, no SLA window was
            // ever set up, so the level reports InWindow rather than Late.
            if (WarnDate != SLA.MIN_DATE || LateDate != SLA.MIN_DATE)
            {
              return SLACompliance.Late;
            }
            else
            {
              return SLACompliance.InWindow;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Initial public SLA level data.  Contains an array of objects that are derived from
  /// AbstractSLAData
  /// </summary>
  [Serializable]
  [RelationalMappingTable("ServiceDeskSLADataWithLevels")]
  public abstract class AbstractSLADataWithSLALevels : AbstractSLAData
  {

    /// <summary>
    /// Child levels linked by parent_sla_id. This starts as an empty array, not null.
    /// </summary>
    [RelationalMappingNonOwnedKeyRelationship("parent_sla_id", true, RelationshipUpdatePolicy.AlwaysUpdateIdentityFields)]
    [RelationalMappingFieldIndex("parent_sla_id", false)]
    protected SLAData[] slas = new SLAData[0];

    /// <summary>
    /// Field initialisers run first, so a new object always sees MIN_DATE here; its clock starts
    /// now and its status becomes Started.
    /// </summary>
    protected AbstractSLADataWithSLALevels()
    {
      if (WorkStartedDate == MIN_DATE)
      {
        SetWorkStartedDate(DateTime.Now);
      }
    }

    /// <summary>
    /// Linear search with exact string equality. A missing level is created as NotStarted and
    /// appended by copying into a new array, so every lookup-by-name caller can add levels. This
    /// does not call MarkDirty.
    /// </summary>
    public SLAData GetDataForLevel(string level)
    {
      foreach (SLAData s in slas)
      {
        if (s.LevelName == level) return s;
      }

      List<SLAData> datas = new List<SLAData>(slas);
      SLAData data = new SLAData();
      data.LevelName = level;
      data.Status = SLALevelStatus.NotStarted;
      datas.Add(data);
      slas = datas.ToArray();

      return data;
    }

    /// <summary>
    /// Does not create levels. If levelName matches none of them, no level ends up current, but any
    /// level that was current is still cleared, and satisfied first if satisfyPrevious is true.
    /// </summary>
    public void SetLevelAsCurrent(string levelName, bool satisfyPrevious)
    {
      foreach (SLAData s in slas)
      {

        if (s.LevelName == levelName)
        {
          // SetCurrent starts the level clock if needed and forces its dates to be worked out.
          s.SetCurrent();
        }
        else
        {
          if (s.Current == true)
          {
            if (satisfyPrevious == true)
            {
              s.Satisfy();
            }
            s.Current = false;
          }
        }
      }
    }

    /// <summary>
    /// Static and null-tolerant; returns the first current level found, or null.
    /// </summary>
    public static SLAData GetCurrentSLA(AbstractSLADataWithSLALevels objectWithSLAData)
    {
      if (objectWithSLAData != null && objectWithSLAData.slas != null)
      {
        foreach (SLAData sd in objectWithSLAData.slas)
        {
          if (sd.Current) return sd;
        }
      }
      return null;
    }

    /// <summary>
    /// This and the next three getters use the first current level. With none current they fall
    /// back to null, MIN_DATE or InWindow.
    /// </summary>
    public string CurrentSLALevelName
    {
      get
      {
        if (slas != null)
        {
          foreach (SLAData sd in slas)
          {
            if (sd.Current) return sd.LevelName;
          }
        }
        return null;
      }
    }

    public DateTime CurrentSLALevelWarnDate
    {
      get
      {
        if (slas != null)
        {
          foreach (SLAData sd in slas)
          {
            if (sd.Current) return sd.WarnDate;
          }
        }
        return SLA.MIN_DATE;
      }
    }

    public DateTime CurrentSLALevelLateDate
    {
      get
      {
        if (slas != null)
        {
          foreach (SLAData sd in slas)
          {
            if (sd.Current) return sd.LateDate;
          }
        }
        return SLA.MIN_DATE;
      }
    }

    public SLACompliance CurrentSLALevelCompliance
    {
      get
      {
        if (slas != null)
        {
          foreach (SLAData sd in slas)
          {
            if (sd.Current) return sd.Compliance;
          }
        }
        return SLACompliance.InWindow;
      }
    }

    /// <summary>
    /// Hands out the live array, not a copy; replacing it marks this record dirty.
    /// </summary>
    public SLAData[] internalSlaData
    {
      get
      {
        return slas;
      }
      set
      {
        slas = value;
        MarkDirty();
      }
    }
  }

  /// <summary>
  /// This is where incident SLA's are specified.  Mainly the warn / late dates.  Incidents
  /// can have multiple SLA's.
  /// See: SLAData.
  /// </summary>
  [Serializable]
  [RelationalMappingTable("ServiceDeskSLA")]
  public class SLA : AbstractSLADataWithSLALevels
  {

    /// <summary>
    /// Shared by all instances; used only for the debug lines below.
    /// </summary>
    private static Log MYLOG = new Log("SLA Data");

    protected override InvalidReason[] RunValidation()
    {
      return null;
    }

    /// <summary>
    /// Restarts the overall clock at now before setting spans, so the cleared cache recomputes from
    /// the new start. The debug lines then read WarnDate and LateDate, which computes and caches
    /// them.
    /// </summary>
    public void SetOverallTimeSpans(BusinessTimeSpan warningTimespanToUse, BusinessTimeSpan lateTimespanToUse)
    {
      SetWorkStartedDate(DateTime.Now);
      SetTimeSpans(warningTimespanToUse, lateTimespanToUse);

      MYLOG.LogDebug(this, "Warn date set to: " + WarnDate);
      MYLOG.LogDebug(this, "Late date set to: " + LateDate);
    }

    /// <summary>
    /// Creates the level if absent. Its clock is not started here, so its dates stay MIN_DATE until
    /// SetCurrent. An empty or null externalLevelId leaves any existing external id unchanged.
    /// </summary>
    public void SetTimeSpansForLevel(string levelName, BusinessTimeSpan wanringSpan, BusinessTimeSpan lateSpan, string externalLevelId)
    {
      SLAData data = GetDataForLevel(levelName);
      data.SetTimeSpans(wanringSpan, lateSpan);
      
      if (!String.IsNullOrEmpty(externalLevelId))
      {
        data.SlaExternalId = externalLevelId;
      }
      
    }

    /// <summary>
    /// The empty string makes the overload above keep the level's existing external id.
    /// </summary>
    public void SetTimeSpansForLevel(string levelName, BusinessTimeSpan wanringSpan, BusinessTimeSpan lateSpan)
    {
      SetTimeSpansForLevel(levelName, wanringSpan, lateSpan, String.Empty);
    }

    /// <summary>
    /// The level getters and SatisfyLevel go through GetDataForLevel, so an unknown name adds a new
    /// NotStarted level as a side effect.
    /// </summary>
    public DateTime GetWarnDateForLevel(string levelName)
    {
      SLAData data = GetDataForLevel(levelName);
      return data.WarnDate;
    }

    public DateTime GetWarnDate()
    {
      return WarnDate;
    }

    public DateTime GetLateDateForLevel(string levelName)
    {
      SLAData data = GetDataForLevel(levelName);
      return data.LateDate;
    }

    public DateTime GetLateDate()
    {
      return LateDate;
    }

    public SLACompliance GetComplianceForLevel(string levelName)
    {
      SLAData data = GetDataForLevel(levelName);
      return data.Compliance;
    }

    public void SatisfyLevel(string name)
    {
      SLAData data = GetDataForLevel(name);
      data.Satisfy();
    }

    /// <summary>
    /// Walks internalSlaData and flags every level, so each child record counts as changed.
    /// </summary>
    public void MarkLevelsDirty()
    {
      foreach (SLAData data in internalSlaData)
      {
        data.MarkDirty();
      }
    }

  }

  /// <summary>
  /// This is the actual SLA level data that is type specific.  The Resolution group, etc.
  /// The warn and late dates are handled here.
  /// See: SLA.
  /// </summary>
  [Serializable]
  [RelationalMappingTable("ServiceDeskSLALevelManagement")]
  public class SLAData : AbstractSLAData
  {
    [RelationalMappingField]
    private string levelName;

    /// <summary>
    /// Setting true starts the clock if needed and overrides any status, Satisfied included.
    /// Setting false only demotes Current to Started and leaves other statuses as they are.
    /// </summary>
    public bool Current
    {
      get
      {
        return status == SLALevelStatus.Current;
      }
      set
      {
        if (value)
        {
          if (WorkStartedDate == MIN_DATE)
          {
            SetWorkStartedDate(DateTime.Now);
          }
          status = SLALevelStatus.Current;
        }
        else if (status == SLALevelStatus.Current)
        {
          status = SLALevelStatus.Started;
        }
        MarkDirty();
      }
    }

    public string LevelName
    {
      get
      {
        return levelName;
      }
      set
      {
        levelName = value;
        MarkDirty();
      }
    }

    public bool TriedChangeAfterSatisfied
    {
      get
      {
        return status == SLALevelStatus.TriedChangeAfterSatisfied;
      }
      // Assigning false does nothing; the status can only be moved away through Status or Current.
      set
      {
        if(value)
        {
          status = SLALevelStatus.TriedChangeAfterSatisfied;
        }
      }
    }

    public SLALevelStatus Status
    {
      get
      {
        return status;
      }
      // GetDataForLevel uses this to mark new levels NotStarted.
      set
      {
        status = value;
      }
    }

    protected override InvalidReason[] RunValidation()
    {
      return null;
    }

    /// <summary>
    /// The two reads below are for their side effect: now that work has started, they fill in the
    /// cached late and warn dates.
    /// </summary>
    public void SetCurrent()
    {
      Current = true;

      // Force recalc of dates...
      DateTime check;
      check = LateDate;
      check = WarnDate;
    }
  }

  /// <summary>
  /// Atomic SLA Level data handler
  /// </summary>
  public class SLALevelStatusDataHandler : AbstractSimpleDataHandler, ISingleValueDataHandler
  {
    public override Type DataType
    {
      get
      {
        return typeof(SLALevelStatus);
      }
    }

    /// <summary>
    /// The non-array case returns the first value declared in the enum.
    /// </summary>
    public override object CreateNew(bool array)
    {
      if (array)
        return Array.CreateInstance(DataType, 0);
      else
        return Enum.GetValues(DataType).GetValue(0);
    }

    public override Type[] ConvertFromTypes()
    {
      return new Type[] { typeof(string), typeof(SLALevelStatus) };
    }

    /// <summary>
    /// Enum values pass through unchanged. Anything else is parsed by its ToString text through
    /// Enum.Parse, which throws on an unknown name; a null argument fails at GetType.
    /// </summary>
    public override object Convert(object o)
    {
      if (o.GetType().IsEnum)
      {
        return o;
      }
      else
      {
        return Enum.Parse(DataType, o.ToString());
      }
    }

  }

  /// <summary>
  /// Atomic SLA Requirements object
  /// </summary>
  [Serializable]
  public class SLARequirements
  {
    private SLALevelRequirement[] levels;
    private string name;
    private string description;
    /// <summary>
    /// Both spans default to zero length rather than null.
    /// </summary>
    private BusinessTimeSpan warnTimeSpan = new BusinessTimeSpan(new TimeSpan(0L));
    private BusinessTimeSpan lateTimeSpan = new BusinessTimeSpan(new TimeSpan(0L));
      private string slaExternalId;
      private string startingLevel;

    public SLALevelRequirement[] Levels
    {
      get
      {
        return levels;
      }
      set
      {
        levels = value;
      }
    }

    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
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
      }
    }

    public BusinessTimeSpan WarnTimeSpan
    {
      get
      {
        return warnTimeSpan;
      }
      set
      {
        warnTimeSpan = value;
      }
    }

    public BusinessTimeSpan LateTimeSpan
    {
      get
      {
        return lateTimeSpan;
      }
      set
      {
        lateTimeSpan = value;
      }
    }

      public string SlaExternalId
      {
          get { return slaExternalId; }
          set { slaExternalId = value; }
      }

      public string StartingLevel
      {
          get { return startingLevel; }
          set { startingLevel = value; }
      }

      public override string ToString()
    {
      // A null Levels array is reported as 0 levels.
      return "SLA Requirement: [" + name + "] with " + (levels == null ? 0 : levels.Length) + " levels";
    }
  }

  /// <summary>
  /// Atomic SLA level requirements object.  Used when CHANGING the SLA level, and specifying the time span to accept
  /// the new SLA level until
  /// </summary>
  [Serializable]
  public class SLALevelRequirement
  {
    private string levelName;
    private string exernalID;

    private BusinessTimeSpan lateTimeSpan;
    private BusinessTimeSpan warnTimeSpan;

    public string LevelName
    {
      get
      {
        return levelName;
      }
      set
      {
        levelName = value;
      }
    }

    public string ExernalID
    {
      get
      {
        return exernalID;
      }
      set
      {
        exernalID = value;
      }
    }

    public BusinessTimeSpan LateTimeSpan
    {
      get
      {
        return lateTimeSpan;
      }
      set
      {
        lateTimeSpan = value;
      }
    }

    public BusinessTimeSpan WarnTimeSpan
    {
      get
      {
        return warnTimeSpan;
      }
      set
      {
        warnTimeSpan = value;
      }
    }

    public override string ToString()
    {
      // The late part is left out when no late span is set.
      return "SLA Level: [" + levelName + "] " + (lateTimeSpan == null ? string.Empty : " Late: " + lateTimeSpan.ToString());
    }
  }

  /// <summary>
  /// Atomic SLA Level Requirements handler
  /// </summary>
  public class SLARequirementsDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    /// <summary>
    /// An empty array or a new instance; CanConvertFrom below turns down every source type.
    /// </summary>
    public override object CreateNew(bool array)
    {
      if (array)
        return new SLARequirements[0];
      else
        return new SLARequirements();
    }

    public override Type DataType
    {
      get
      {
        return typeof(SLARequirements);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }
}
