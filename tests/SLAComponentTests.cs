/*
 * Runs the SLA and merge-field components through the host, and checks the SLA objects and
 * variables they change in the orchestration data. Component builds a description under the
 * SLAComponents prefix. Prop passes literal text and Var binds a property to a variable, and each
 * test chooses per property which form the component reads. Data seeds an SLA with 4h warn and 8h
 * late spans, and Started backdates start times to force compliance states. SetLevel and
 * MakeCurrent build the common level steps, so several components can be chained in one Host.Run
 * over shared data. Dates are checked against each SLA's own WorkStartedDate, not against the
 * clock.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using Brareza.ServiceDesk.Data;
using SD.DataTypesCore.Data.Incident;
using Xunit;

namespace ServiceDesk.Tests
{
  public class SLAComponentTests
  {
    private const string Components = "SD.Components.SLAComponents.";

    private static string Component(string name, string properties)
    {
      return "<component type=\"" + Components + name + ", SD.Components\">" + properties + "</component>";
    }

    private static string Prop(string name, string value)
    {
      return "<property name=\"" + name + "\" value=\"" + value + "\"/>";
    }

    /// <summary>
    /// Unlike Prop, which passes literal text, this binds the property to the variable of that name
    /// in the orchestration data.
    /// </summary>
    private static string Var(string name, string variable)
    {
      return "<property name=\"" + name + "\" variable=\"" + variable + "\"/>";
    }

    /// <summary>Data with an SLA "Sla" and business time spans "Warn" (4h) and "Late" (8h).</summary>
    private static OrchestrationData Data()
    {
      OrchestrationData data = new OrchestrationData();
      data["Sla"] = new SLA();
      data["Warn"] = new BusinessTimeSpan(TimeSpan.FromHours(4));
      data["Late"] = new BusinessTimeSpan(TimeSpan.FromHours(8));
      return data;
    }

    /// <summary>Data whose SLA and its level L1 started the hours given ago, on the 4h/8h spans; their dates not yet read.</summary>
    private static OrchestrationData Started(int overallHoursAgo, int levelHoursAgo)
    {
      // The overall SLA and level L1 get the same spans but separate start times, so their
      // compliance can differ.
      OrchestrationData data = Data();
      SLA sla = (SLA)data["Sla"];
      sla.WorkStartedDate = DateTime.Now.AddHours(-overallHoursAgo);
      sla.SetTimeSpans((BusinessTimeSpan)data["Warn"], (BusinessTimeSpan)data["Late"]);
      SLAData level = sla.GetDataForLevel("L1");
      level.WorkStartedDate = DateTime.Now.AddHours(-levelHoursAgo);
      level.SetTimeSpans((BusinessTimeSpan)data["Warn"], (BusinessTimeSpan)data["Late"]);
      return data;
    }

    private static string SetLevel(string level)
    {
      // The SLA and level name are given as literal text, while both spans are bound to the Warn
      // and Late variables.
      return Component("SetTimeSpanForSLAByLevel", Prop("SLA", "Sla") + Prop("levelName", level) + Var("warnTimeSpan", "Warn") + Var("lateTimeSpan", "Late"));
    }

    private static string MakeCurrent(string level, bool satisfyPrevious)
    {
      // bool.ToString gives "True" or "False", which becomes the SatisfyPreviousLevel value.
      return Component("SetCurrentSLAToLevel", Prop("SLA", "Sla") + Prop("NewSLAName", level) + Prop("SatisfyPreviousLevel", satisfyPrevious.ToString()));
    }

    [Fact]
    public void OverallTimeSpansGiveTheWarnAndLateDates()
    {
      OrchestrationData data = Data();
      // The three components share one data object, so the getters read the spans set by the
      // first. Their dates go to the variables named by ResultVariableName. With Warn at 4h and
      // Late at 8h, a start of 09:00 gives WarnAt 13:00 and LateAt 17:00.
      Host.Run(data, Component("SetOverallSLATimeSpanForSLA", Prop("SLA", "Sla") + Var("warnTimeSpan", "Warn") + Var("lateTimeSpan", "Late"))
        + Component("GetWarnDateForSLA", Var("serviceLevelAgreement", "Sla") + Prop("ResultVariableName", "WarnAt"))
        + Component("GetLateDateForSLA", Var("serviceLevelAgreement", "Sla") + Prop("ResultVariableName", "LateAt")));

      DateTime started = ((SLA)data["Sla"]).WorkStartedDate;
      Assert.Equal(started.AddHours(4), data["WarnAt"]);
      Assert.Equal(started.AddHours(8), data["LateAt"]);
    }

    [Fact]
    public void ProcessOverallTimeSpanAlsoNamesTheSLA()
    {
      OrchestrationData data = Data();
      // RunOne answers the name of the path the component took, and Done is expected. Besides the
      // spans, the component copies SLAName and SLAExternalId onto the SLA.
      Assert.Equal("Done", Host.RunOne(data, Component("SetProcessSLAOverallSLATimeSpan",
        Prop("SLA", "Sla") + Var("warnTimeSpan", "Warn") + Var("lateTimeSpan", "Late") + Prop("SLAName", "Gold") + Prop("SLAExternalId", "EXT-1"))));

      SLA sla = (SLA)data["Sla"];
      Assert.Equal("Gold", sla.SlaName);
      Assert.Equal("EXT-1", sla.SlaExternalId);
      Assert.Equal(sla.WorkStartedDate.AddHours(8), sla.GetLateDate());
    }

    [Fact]
    public void LevelMadeCurrentGivesItsDatesByLevel()
    {
      OrchestrationData data = Data();
      // The level's spans are set before it is made current. The warn getter is given both the
      // literal SLA property and the serviceLevelAgreement variable.
      Host.Run(data, SetLevel("L1") + MakeCurrent("L1", false)
        + Component("GetWarnDateComponentForSLAByLevel", Prop("SLA", "Sla") + Var("serviceLevelAgreement", "Sla") + Prop("levelName", "L1") + Prop("ResultVariableName", "WarnAt"))
        + Component("GetLateDateForSLAByLevel", Var("serviceLevelAgreement", "Sla") + Prop("levelName", "L1") + Prop("ResultVariableName", "LateAt")));

      SLAData level = ((SLA)data["Sla"]).GetDataForLevel("L1");
      Assert.Equal("L1", ((SLA)data["Sla"]).CurrentSLALevelName);
      Assert.Equal(level.WorkStartedDate.AddHours(4), data["WarnAt"]);
      Assert.Equal(level.WorkStartedDate.AddHours(8), data["LateAt"]);
    }

    [Fact]
    public void NewTimeSpansGiveTheDatesOfTheNewSpans()
    {
      OrchestrationData data = Data();
      data["Warn2"] = new BusinessTimeSpan(TimeSpan.FromHours(5));
      data["Late2"] = new BusinessTimeSpan(TimeSpan.FromHours(6));
      // The same two readers run twice, and the second run overwrites WarnAt and LevelLateAt. The
      // final values therefore show the 5h and 6h spans replacing 4h and 8h. For example, a start
      // of 09:00 ends with WarnAt at 14:00.
      string readDates = Component("GetWarnDateForSLA", Var("serviceLevelAgreement", "Sla") + Prop("ResultVariableName", "WarnAt"))
        + Component("GetLateDateForSLAByLevel", Var("serviceLevelAgreement", "Sla") + Prop("levelName", "L1") + Prop("ResultVariableName", "LevelLateAt"));
      Host.Run(data, Component("SetOverallSLATimeSpanForSLA", Prop("SLA", "Sla") + Var("warnTimeSpan", "Warn") + Var("lateTimeSpan", "Late"))
        + SetLevel("L1") + MakeCurrent("L1", false) + readDates
        + Component("SetOverallSLATimeSpanForSLA", Prop("SLA", "Sla") + Var("warnTimeSpan", "Warn2") + Var("lateTimeSpan", "Late2"))
        + Component("SetTimeSpanForSLAByLevel", Prop("SLA", "Sla") + Prop("levelName", "L1") + Var("warnTimeSpan", "Warn2") + Var("lateTimeSpan", "Late2"))
        + readDates);

      SLA sla = (SLA)data["Sla"];
      Assert.Equal(sla.WorkStartedDate.AddHours(5), data["WarnAt"]);
      Assert.Equal(sla.GetDataForLevel("L1").WorkStartedDate.AddHours(6), data["LevelLateAt"]);
    }

    [Fact]
    public void SatisfiedInsideItsWindowIsInWindowBeforeItsDatesWereRead()
    {
      // Both start times are an hour ago, inside the 4h warn span, and no warn or late date has
      // been read yet. L1 is marked Current directly, so SatisfyCurrentSLA has a level to satisfy.
      OrchestrationData data = Started(1, 1);
      SLA sla = (SLA)data["Sla"];
      sla.GetDataForLevel("L1").Status = SLALevelStatus.Current;

      Host.Run(data, Component("SatisfyCurrentSLA", Prop("SLA", "Sla")) + Component("SatisfyOverallSLA", Prop("SLA", "Sla")));

      // Satisfying inside the window leaves both the level and the overall compliance InWindow.
      Assert.Equal(SLACompliance.InWindow, sla.GetComplianceForLevel("L1"));
      Assert.Equal(SLACompliance.InWindow, sla.Compliance);
    }

    [Fact]
    public void ProcessTimeSpanByLevelKeepsTheExternalId()
    {
      OrchestrationData data = Data();
      // This component takes capitalised property names (LevelName, WarnTimeSpan, LateTimeSpan),
      // unlike SetTimeSpanForSLAByLevel. The 8h late span lands on the new L2 entry.
      Host.RunOne(data, Component("SetProcessSLATimeSpanByLevel",
        Prop("SLA", "Sla") + Prop("LevelName", "L2") + Prop("LevelExternalID", "EXT-L2") + Var("WarnTimeSpan", "Warn") + Var("LateTimeSpan", "Late")));

      SLAData level = ((SLA)data["Sla"]).GetDataForLevel("L2");
      Assert.Equal("EXT-L2", level.SlaExternalId);
      Assert.Equal(TimeSpan.FromHours(8), (TimeSpan)level.LateTimespan.TimeSpan);
    }

    [Fact]
    public void SwitchingLevelsSatisfiesThePreviousOneWhenAsked()
    {
      OrchestrationData data = Data();
      // L1 becomes current without satisfying anything, then switching to L2 with true satisfies
      // L1.
      Host.Run(data, SetLevel("L1") + SetLevel("L2") + MakeCurrent("L1", false) + MakeCurrent("L2", true));

      SLA sla = (SLA)data["Sla"];
      Assert.Equal("L2", sla.CurrentSLALevelName);
      Assert.True(sla.GetDataForLevel("L1").Satisfied);
    }

    [Fact]
    public void SatisfyingLevelsAndTheOverallSLA()
    {
      OrchestrationData data = Data();
      // SatisfyCurrentSLA satisfies L1 as the current level, SatisfySLALevel satisfies L2 by name
      // although it was never current, and SatisfyOverallSLA satisfies the SLA itself.
      Host.Run(data, SetLevel("L1") + SetLevel("L2") + MakeCurrent("L1", false)
        + Component("SatisfyCurrentSLA", Prop("SLA", "Sla"))
        + Component("SatisfySLALevel", Prop("SLA", "Sla") + Prop("LevelName", "L2"))
        + Component("SatisfyOverallSLA", Prop("SLA", "Sla")));

      SLA sla = (SLA)data["Sla"];
      Assert.True(sla.GetDataForLevel("L1").Satisfied);
      Assert.True(sla.GetDataForLevel("L2").Satisfied);
      Assert.True(sla.Satisfied);
    }

    [Fact]
    public void SatisfyCurrentOnAnSLAWithNoCurrentLevelSatisfiesNothing()
    {
      OrchestrationData data = Data();
      // L1 gets its spans but is never made current, so the SLA has no current level.
      Host.Run(data, SetLevel("L1"));

      // With no current level, the component still takes its Done path and leaves L1 unsatisfied.
      Assert.Equal("Done", Host.RunOne(data, Component("SatisfyCurrentSLA", Prop("SLA", "Sla"))));
      Assert.False(((SLA)data["Sla"]).GetDataForLevel("L1").Satisfied);
    }

    [Fact]
    public void ComplianceIsStoredOrTakenAsThePath()
    {
      // The overall SLA started 5h ago, past the 4h warn date but before the 8h late date, so it
      // is Warn. L1 started 10h ago, past its 8h late date, so it is Late.
      OrchestrationData data = Started(5, 10);

      Host.RunOne(data, Component("GetComplianceForSLA", Var("serviceLevelAgreement", "Sla") + Prop("ResultVariableName", "Overall")));
      Host.RunOne(data, Component("GetComplianceBySLAAndLevelName", Var("serviceLevelAgreement", "Sla") + Prop("levelName", "L1") + Prop("ResultVariableName", "Level")));

      Assert.Equal(SLACompliance.Warn, data["Overall"]);
      Assert.Equal(SLACompliance.Late, data["Level"]);
      // The rule components answer the compliance as the name of the path taken instead of storing
      // it in a variable.
      Assert.Equal("Warn", Host.RunOne(data, Component("GetComplianceRuleBySLA", Var("serviceLevelAgreement", "Sla"))));
      Assert.Equal("Late", Host.RunOne(data, Component("GetComplianceRuleBySLAAndLevelName", Var("serviceLevelAgreement", "Sla") + Prop("levelName", "L1"))));
    }

    [Fact]
    public void IncidentComponentsWorkOnTheIncidentsSLA()
    {
      // The incident carries its own SLA. L1 gets 1h and 2h spans directly on it before the
      // components bind the incident variable.
      OrchestrationData data = new OrchestrationData();
      ServiceDeskIncident incident = new ServiceDeskIncident();
      incident.SLA.SetTimeSpansForLevel("L1", new BusinessTimeSpan(TimeSpan.FromHours(1)), new BusinessTimeSpan(TimeSpan.FromHours(2)));
      data["Incident"] = incident;

      Host.RunOne(data, Component("SetSLALevelAsCurrent", Var("incident", "Incident") + Prop("levelName", "L1")));
      Assert.Equal("L1", incident.SLA.CurrentSLALevelName);

      // Closing the incident takes Done and satisfies the incident's SLA.
      Assert.Equal("Done", Host.RunOne(data, Component("CloseIncident", Var("incident", "Incident"))));
      Assert.True(incident.SLA.Satisfied);
    }

    [Fact]
    public void ComponentWithoutItsSLAIsInvalidAndDoesNotRun()
    {
      // Without an SLA property the run records an InvalidOperationException, and its invalid
      // reasons hold that exact text.
      var runs = Host.Run(Data(), Component("SatisfyOverallSLA", string.Empty));

      Assert.IsType<InvalidOperationException>(runs[0].Error);
      Assert.Contains(runs[0].InvalidReasons, r => r.Reason == "You must specify an SLA to operate on");
    }
  }

  /// <summary>
  /// Checks the text replacer formatter, which writes its result to the variable named by the
  /// component's result attribute.
  /// </summary>
  public class MergeFieldTests
  {
    [Fact]
    public void TextReplacerReplacesInTheVariable()
    {
      OrchestrationData data = new OrchestrationData();
      data["Subject"] = "Printer on floor 2 is down";

      // VariableName names the source variable by value. Replacing "floor 2" with "floor 3" in
      // Subject puts the merged text in Merged.
      Host.Run(data, "<component type=\"SD.Components.MergeFieldFormatters.TextReplacerFormatter, SD.Components\" result=\"Merged\">"
        + "<property name=\"VariableName\" value=\"Subject\"/><property name=\"FindText\" value=\"floor 2\"/><property name=\"ReplaceWith\" value=\"floor 3\"/></component>");

      Assert.Equal("Printer on floor 3 is down", data["Merged"]);
    }

    [Fact]
    public void TextReplacerWithoutFindTextIsInvalid()
    {
      var runs = Host.Run(new OrchestrationData(), "<component type=\"SD.Components.MergeFieldFormatters.TextReplacerFormatter, SD.Components\">"
        + "<property name=\"VariableName\" value=\"Subject\"/></component>");

      Assert.NotNull(runs[0].Error);
      // Only VariableName is given, and the run fails with exactly two invalid reasons.
      Assert.Equal(2, runs[0].InvalidReasons.Length);
    }
  }
}
