/*
 * Exercises the SLA and SLAData rules directly, without the host. Hours wraps whole hours in a
 * BusinessTimeSpan. Each test sets level spans, switches or satisfies levels, and checks
 * current-level names, warn and late dates against the start date, and compliance against the
 * clock.
 */
using System;
using LogicBase.Core.Data.DataTypes;
using SD.DataTypesCore.Data.Incident;
using Xunit;

namespace ServiceDesk.Tests
{
  public class SLARuleTests
  {
    private static BusinessTimeSpan Hours(int hours)
    {
      return new BusinessTimeSpan(TimeSpan.FromHours(hours));
    }

    [Fact]
    public void LevelMadeCurrentGetsItsWarnAndLateDatesFromItsStart()
    {
      SLA sla = new SLA();
      sla.SetTimeSpansForLevel("Level 1", Hours(1), Hours(2));
      sla.SetTimeSpansForLevel("Level 2", Hours(4), Hours(8));

      DateTime before = DateTime.Now;
      // The before value and the later DateTime.Now bracket the start time stamped when the level
      // becomes current. Level 1, never current, answers SLA.MIN_DATE for its warn date.
      sla.SetLevelAsCurrent("Level 2", false);

      Assert.Equal("Level 2", sla.CurrentSLALevelName);
      DateTime started = SLA.GetCurrentSLA(sla).WorkStartedDate;
      Assert.InRange(started, before, DateTime.Now);
      Assert.Equal(started.AddHours(4), sla.CurrentSLALevelWarnDate);
      Assert.Equal(started.AddHours(8), sla.GetLateDateForLevel("Level 2"));
      Assert.Equal(SLACompliance.InWindow, sla.CurrentSLALevelCompliance);
      Assert.Equal(SLA.MIN_DATE, sla.GetWarnDateForLevel("Level 1"));
    }

    [Fact]
    public void SwitchingLevelSatisfiesThePreviousOneOnlyWhenAsked()
    {
      SLA sla = new SLA();
      sla.SetTimeSpansForLevel("Level 1", Hours(1), Hours(2));
      sla.SetTimeSpansForLevel("Level 2", Hours(1), Hours(2));
      sla.SetTimeSpansForLevel("Level 3", Hours(1), Hours(2));

      sla.SetLevelAsCurrent("Level 1", false);
      // Switching to Level 2 with true satisfies Level 1 inside its window. Switching to Level 3
      // with false leaves Level 2 unsatisfied and no longer current.
      sla.SetLevelAsCurrent("Level 2", true);
      sla.SetLevelAsCurrent("Level 3", false);

      Assert.True(sla.GetDataForLevel("Level 1").Satisfied);
      Assert.Equal(SLACompliance.InWindow, sla.GetComplianceForLevel("Level 1"));
      Assert.False(sla.GetDataForLevel("Level 2").Satisfied);
      Assert.False(sla.GetDataForLevel("Level 2").Current);
      Assert.Equal("Level 3", sla.CurrentSLALevelName);
    }

    [Fact]
    public void NoCurrentLevelAnswersNothing()
    {
      SLA sla = new SLA();
      sla.SetTimeSpansForLevel("Level 1", Hours(1), Hours(2));

      // With levels set but none current, the current-level members answer null, MIN_DATE and
      // InWindow instead of failing.
      Assert.Null(SLA.GetCurrentSLA(sla));
      Assert.Null(sla.CurrentSLALevelName);
      Assert.Equal(SLA.MIN_DATE, sla.CurrentSLALevelLateDate);
      Assert.Equal(SLACompliance.InWindow, sla.CurrentSLALevelCompliance);
    }

    [Fact]
    public void ComplianceFollowsTheClockAgainstWarnAndLateDates()
    {
      SLAData warned = new SLAData();
      // Started 3h ago with 2h warn and 4h late, this one is past warn but before late. The second
      // started 5h ago and is past late.
      warned.WorkStartedDate = DateTime.Now.AddHours(-3);
      warned.SetTimeSpans(Hours(2), Hours(4));

      SLAData late = new SLAData();
      late.WorkStartedDate = DateTime.Now.AddHours(-5);
      late.SetTimeSpans(Hours(2), Hours(4));

      Assert.Equal(SLACompliance.Warn, warned.Compliance);
      Assert.Equal(SLACompliance.Late, late.Compliance);

      // Satisfying after the late date does not reset compliance: it stays Late, and
      // SatisfiedOnTime is false.
      late.Satisfy();
      Assert.False(late.SatisfiedOnTime);
      Assert.Equal(SLACompliance.Late, late.Compliance);
    }

    [Fact]
    public void OverallTimeSpansStartTheSLANow()
    {
      SLA sla = new SLA();
      // SetOverallTimeSpans also sets WorkStartedDate, and the warn and late dates are that start
      // plus 1h and 3h.
      sla.SetOverallTimeSpans(Hours(1), Hours(3));

      Assert.Equal(sla.WorkStartedDate.AddHours(1), sla.GetWarnDate());
      Assert.Equal(sla.WorkStartedDate.AddHours(3), sla.GetLateDate());
    }
  }
}
