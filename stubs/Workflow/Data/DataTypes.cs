// Stand-in for the Workflow platform (host): the data types of LogicBase.Core.Data.DataTypes
// that ServiceDesk data types hold: time spans, business time spans, files and process listings.
using System;
using System.Collections.Generic;

namespace LogicBase.Core.Data.DataTypes
{
  /// <summary>A time span as the host keeps it in data.</summary>
  [Serializable]
  public class TimeSpanDataType
  {
    private long ticks;

    public TimeSpanDataType() { }

    public TimeSpanDataType(TimeSpan span)
    {
      ticks = span.Ticks;
    }

    /// <summary>The span as text (d.hh:mm:ss), as XmlSerializer writes and reads it.</summary>
    [System.Xml.Serialization.XmlText]
    public string Value
    {
      get { return ToTimeSpan().ToString(); }
      set { ticks = System.TimeSpan.Parse(value).Ticks; }
    }

    public TimeSpan ToTimeSpan()
    {
      return new TimeSpan(ticks);
    }

    public static implicit operator TimeSpan(TimeSpanDataType t)
    {
      return t == null ? TimeSpan.Zero : t.ToTimeSpan();
    }

    public static implicit operator TimeSpanDataType(TimeSpan t)
    {
      return new TimeSpanDataType(t);
    }

    public override string ToString()
    {
      return ToTimeSpan().ToString();
    }
  }

  public enum BusinessTimeSpanConfigUsage
  {
    Defaults,
    Custom
  }

  /// <summary>The business day (its start and end) and the holidays that business time skips.</summary>
  [Serializable]
  public class BusinessTimeSpanConfig
  {
    private TimeSpan dayStart = TimeSpan.Zero;
    private TimeSpan dayEnd = TimeSpan.FromDays(1);
    private List<DateTime> holidays = new List<DateTime>();

    public TimeSpan DayStart { get { return dayStart; } set { dayStart = value; } }
    public TimeSpan DayEnd { get { return dayEnd; } set { dayEnd = value; } }
    public List<DateTime> Holidays { get { return holidays; } set { holidays = value; } }

    /// <summary>The exchange's calendar: whole days, no holidays.</summary>
    public static BusinessTimeSpanConfig GetExchangeConfig()
    {
      return new BusinessTimeSpanConfig();
    }
  }

  /// <summary>A span of business time: added to a date, it counts only business hours, and skips weekends and holidays as set.</summary>
  [Serializable]
  public class BusinessTimeSpan
  {
    private TimeSpanDataType timeSpan = new TimeSpanDataType();
    private bool skipWeekends;
    private bool skipHolidays;
    private bool allowEndTimeToFallOutsideBusinessHours = true;
    private BusinessTimeSpanConfigUsage usage = BusinessTimeSpanConfigUsage.Defaults;
    private BusinessTimeSpanConfig config = BusinessTimeSpanConfig.GetExchangeConfig();

    public BusinessTimeSpan() { }

    public BusinessTimeSpan(TimeSpan span)
    {
      timeSpan = span;
    }

    public TimeSpanDataType TimeSpan { get { return timeSpan; } set { timeSpan = value; } }
    public bool SkipWeekends { get { return skipWeekends; } set { skipWeekends = value; } }
    public bool SkipHolidays { get { return skipHolidays; } set { skipHolidays = value; } }
    [System.Xml.Serialization.XmlIgnore]
    public bool AllowEndTimeToFallOutsideBusinessHours { get { return allowEndTimeToFallOutsideBusinessHours; } set { allowEndTimeToFallOutsideBusinessHours = value; } }
    [System.Xml.Serialization.XmlIgnore]
    public BusinessTimeSpanConfigUsage BusinessTimeSpanConfigUsage { get { return usage; } set { usage = value; } }
    [System.Xml.Serialization.XmlIgnore]
    public BusinessTimeSpanConfig BusinessTimeSpanConfig { get { return config; } set { config = value; } }

    private bool IsBusinessDay(DateTime day)
    {
      if (skipWeekends && (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)) return false;
      return !(skipHolidays && config.Holidays.Contains(day.Date));
    }

    /// <summary>The date that this span of business time ends at, counted from <paramref name="start"/>.</summary>
    public DateTime ProcessDateTimeFrom(DateTime start)
    {
      TimeSpan left = timeSpan;
      DateTime at = start;
      while (true)
      {
        DateTime open = at.Date + config.DayStart;
        DateTime close = at.Date + config.DayEnd;
        if (!IsBusinessDay(at) || at >= close)
        {
          at = at.Date.AddDays(1) + config.DayStart;
          continue;
        }
        if (at < open) at = open;
        if (left <= close - at)
        {
          return at + left;
        }
        left -= close - at;
        at = close;
      }
    }

    public override string ToString()
    {
      return timeSpan + (skipWeekends ? " (business days)" : string.Empty);
    }
  }

  /// <summary>A file held in data: its name, type and content.</summary>
  [Serializable]
  public class FileDataType
  {
    public string FileName { get; set; }
    public string MimeType { get; set; }
    public byte[] FileBytes { get; set; }

    public byte[] Contents { get { return FileBytes; } }

    public override string ToString()
    {
      return FileName;
    }
  }

  /// <summary>A process the host lists: its id and name.</summary>
  [Serializable]
  public class ProcessListing
  {
    public string ProcessId { get; set; }
    public string ProcessName { get; set; }

    public override string ToString()
    {
      return ProcessId + " " + ProcessName;
    }
  }
}
