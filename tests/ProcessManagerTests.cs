/*
 * Runs process-manager workflow components through the engine over a ProcessManager.xml that each
 * test's constructor rewrites, then reads the effects back through the reporting, task, profile
 * and user services. NewData supplies the project properties that shape report numbers: prefix
 * SD-, pad character 0 and width 6. Report and TaskComponent build component XML with fixed fields
 * and let a test vary one part. All calls use session s-1, which the written file contains, and a
 * run with another session fails.
 */
using System;
using System.IO;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.Profile;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Ensemble.WorkflowTasks;
using LogicBase.Core.Models.Workflow;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>The 006 components over the Process Manager stand-in (ProcessManager.xml in the data folder).</summary>
  [Collection("ProcessManager store")]
  public class ProcessManagerTests
  {
    /// <summary>
    /// Service calls use this constant, while the component XML repeats the same literal. Both must
    /// match the SessionID written into the file.
    /// </summary>
    private const string Session = "s-1";

    /// <summary>
    /// xUnit builds a new instance per test, so each test starts from this file content. The report
    /// tests expect numbering to begin at SD-000001, which relies on this rewrite.
    /// </summary>
    public ProcessManagerTests()
    {
      Directory.CreateDirectory(WorkflowSettings.DataFolder);
      // The link records a Manager relationship from u-bob to u-carol, which the task test follows
      // from the first user to the second. The profile holds Site and Old, and Old is a field its
      // definition lacks.
      File.WriteAllText(Path.Combine(WorkflowSettings.DataFolder, "ProcessManager.xml"), "<processManager>"
        + "<user><UserID>u-bob</UserID><PrimaryEmail>bob@example.com</PrimaryEmail></user>"
        + "<user><UserID>u-carol</UserID><PrimaryEmail>carol@example.com</PrimaryEmail></user>"
        + "<group><GroupID>g-support</GroupID><GroupName>Support</GroupName></group>"
        + "<permission><PermissionID>p-reports</PermissionID><Name>ServiceDesk.Reports</Name></permission>"
        + "<relationshipType><RelationShipTypeId>r-manager</RelationShipTypeId><Name>Manager</Name></relationshipType>"
        + "<link><From>u-bob</From><To>u-carol</To><RelationshipTypeID>r-manager</RelationshipTypeID></link>"
        + "<session><SessionID>s-1</SessionID></session>"
        + "<profileDefinition><ProfileDefinitionID>pd-1</ProfileDefinitionID><Name>Incident Extras</Name><Fields><string>Cost</string><string>Site</string></Fields></profileDefinition>"
        + "<profile><ProfileID>pr-1</ProfileID><ProfileDefinitionID>pd-1</ProfileDefinitionID><Values><ProfileValue><Field>Site</Field><Value>Leeds</Value></ProfileValue><ProfileValue><Field>Old</Field><Value>x</Value></ProfileValue></Values></profile>"
        + "</processManager>");
    }

    private static OrchestrationData NewData()
    {
      OrchestrationData data = new OrchestrationData();
      // The three _Reporting values give the report ID format. For example, number 1 padded to
      // width 6 with 0 after the SD- prefix gives SD-000001.
      data["[ProjectProperties].EnsembleURL"] = "http://127.0.0.1/ProcessManager";
      data["[ProjectProperties]._ReportingProcessPrefix"] = "SD-";
      data["[ProjectProperties]._ReportingPadChar"] = "0";
      data["[ProjectProperties]._ReportingPadLength"] = "6";
      return data;
    }

    /// <summary>
    /// Builds a ForceProcessReportRecord component with a fixed session, description and result.
    /// extra is placed before the closing tag to add properties.
    /// </summary>
    private static string Report(string extra)
    {
      return "<component type=\"SD.WorkflowExtensions.ProcessManager.ForceProcessReportRecord, SD.WorkflowExtensions\">"
        + "<property name=\"UsersSessionId\" value=\"s-1\"/><property name=\"DescriptionText\" value=\"Printer jammed\"/>"
        + "<property name=\"ActionName\" value=\"Incident\"/><property name=\"Priority\" value=\"High\"/>"
        + "<property name=\"PriorityColor\" value=\"Red\"/><property name=\"ModelUsed\" value=\"Reports\"/>"
        + "<property name=\"Result\" value=\"Received\"/>" + extra + "</component>";
    }

    [Fact]
    public void ForcedReportsAreNumberedStoredAndSeenByTheirPermissions()
    {
      OrchestrationData data = NewData();
      // The Permissions property carries its value as nested XML instead of a value attribute, and
      // it attaches group g-support to the report.
      Host.RunOne(data, Report("<property name=\"Permissions\"><ArrayOfReportLogProcessPermission><ReportLogProcessPermission>"
        + "<ReferenceType>Group</ReferenceType><ReferenceID>g-support</ReferenceID></ReportLogProcessPermission></ArrayOfReportLogProcessPermission></property>"));

      // The assigned report ID is written to the [Global] scope of the data.
      Assert.Equal("SD-000001", data["[Global].ReportProcessID"]);
      ReportingStorageGatewayService reports = new ReportingStorageGatewayService();
      LogProcessReport report = reports.GetProcessReport(Session, "SD-000001");
      Assert.Equal("Printer jammed", report.Description);
      Assert.Equal("Received", report.Result);
      // Permissions are looked up by the report's SessionID, not by its report ID.
      Assert.Equal("g-support", Assert.Single(reports.GetProcessPermissions(Session, report.SessionID)).ReferenceID);

      // a later workflow takes the next number
      OrchestrationData next = NewData();
      // This data object shares nothing with the first run, so the next number is not carried in
      // the data.
      Host.RunOne(next, Report(string.Empty));
      Assert.Equal("SD-000002", next["[Global].ReportProcessID"]);
    }

    [Fact]
    public void AProcessViewPageWithNoProcessReportIsLoggedAndNothingIsSaved()
    {
      OrchestrationData data = NewData();
      // SelectProcessViewPage with no report earlier in the run. The run still ends without error,
      // no report ID is set, and nothing is stored.
      Host.RunOne(data, Report("<property name=\"SelectProcessViewPage\" value=\"true\"/>"));

      Assert.False(data.Contains("[Global].ReportProcessID"));
      Assert.Null(new ReportingStorageGatewayService().GetProcessReport(Session, "SD-000001"));
    }

    [Fact]
    public void ALaterReportInTheRunSetsTheProcessViewPageOfTheRunsReport()
    {
      // Two reports in one model. The first stores SD-000001, and the second sets pv-1, the page
      // keyed Incident like the ActionName, on that report.
      Host.Run(NewData(), Report(string.Empty) + Report("<property name=\"SelectProcessViewPage\" value=\"true\"/>"
        + "<property name=\"ProcessViewerPageID\"><StringKVPOfString><Key>Incident</Key><Value>pv-1</Value></StringKVPOfString></property>"));

      Assert.Equal("pv-1", new ReportingStorageGatewayService().GetProcessReport(Session, "SD-000001").ProcessViewerPageID);
      // Every stored report carries SD-000001, so the second component did not create a report of
      // its own.
      Assert.All(LogicBase.Core.Ensemble.ProcessManagerStore.Read(Session, s => s.Reports), r => Assert.Equal("SD-000001", r.ReportProcessID));
    }

    private static string TaskComponent(string person)
    {
      // The task name is a merge template filled from the Summary variable, and person is inserted
      // into the person assignment so tests can vary its relationship. The group assignment names
      // Support by its group name.
      return "<component type=\"SD.WorkflowExtensions.ProcessManager.AddProcessActionTaskByTrackingID, SD.WorkflowExtensions\">"
        + "<property name=\"SessionID\" value=\"s-1\"/><property name=\"WorkflowTrackingId\" value=\"SD-000007\"/>"
        + "<property name=\"TaskName\"><AsciiMergeDataType><PreMergedData>Look at: [Summary]</PreMergedData></AsciiMergeDataType></property>"
        + "<property name=\"TaskDescription\"><HTMLMergeDataType/></property>"
        + "<property name=\"PersonAssignments\"><AssignmentStructure><Assignments><Assignment>" + person + "</Assignment></Assignments></AssignmentStructure></property>"
        + "<property name=\"GroupAssignments\"><AssignmentStructure><Assignments><Assignment><Value>Support</Value></Assignment></Assignments></AssignmentStructure></property>"
        + "</component>";
    }

    [Fact]
    public void ATaskIsAddedForTheTrackingIdWithItsAssignments()
    {
      OrchestrationData data = NewData();
      data["Summary"] = "Printer jammed";
      // The first user's email with relationship Manager resolves through the link to the second
      // user. So the assignments are that user's email, then the group name, in that order.
      Host.RunOne(data, TaskComponent("<Value>bob@example.com</Value><Relationship>Manager</Relationship>"));

      WorkflowTaskService tasks = new WorkflowTaskService();
      string taskId = (string)data["ProcessActionTaskID"];
      Task task = tasks.GetTask(Session, taskId);
      Assert.Equal("Look at: Printer jammed", task.Name);
      Assert.Equal("SD-000007", task.SessionID);
      // With no priority and no SetLateDateAndDueDate, the task gets Medium and neither a due date
      // nor a late date.
      Assert.Equal(TaskPriority.Medium, task.Priority);
      Assert.Null(task.DueDate);
      Assert.Null(task.LateDate);
      Assert.Equal(new[] { "carol@example.com", "Support" }, Array.ConvertAll(tasks.GetTaskAssignments(Session, taskId), a => a.ReferenceName));
    }

    [Fact]
    public void ATaskWithNoNameTakesTheDefaultsTheDesignerMakes()
    {
      OrchestrationData data = NewData();
      Host.RunOne(data, "<component type=\"SD.WorkflowExtensions.ProcessManager.AddProcessActionTaskByTrackingID, SD.WorkflowExtensions\">"
        + "<property name=\"SessionID\" value=\"s-1\"/><property name=\"WorkflowTrackingId\" value=\"SD-000007\"/>"
        + "<property name=\"SetLateDateAndDueDate\" value=\"true\"/></component>");

      Task task = new WorkflowTaskService().GetTask(Session, (string)data["ProcessActionTaskID"]);
      // The default name begins with a space, and the assertion expects it exactly.
      Assert.Equal(" New Process Action Task", task.Name);
      // Days counts whole days, so the due date lies at least 7 and under 8 days after assignment,
      // and the late date likewise at 14.
      Assert.Equal(7, (task.DueDate.Value - task.AssignedDate).Days);
      Assert.Equal(14, (task.LateDate.Value - task.AssignedDate).Days);
    }

    [Fact]
    public void AnUnknownRelationshipIsLoggedAndTheTaskKeepsItsOtherAssignments()
    {
      OrchestrationData data = NewData();
      // Mentor is not a relationship type in the file, so the person assignment is dropped while
      // the group assignment stays and the run has no error.
      Host.RunOne(data, TaskComponent("<Value>bob@example.com</Value><Relationship>Mentor</Relationship>"));

      TaskAssignment only = Assert.Single(new WorkflowTaskService().GetTaskAssignments(Session, (string)data["ProcessActionTaskID"]));
      Assert.Equal("Support", only.ReferenceName);
    }

    /// <summary>
    /// string.Format puts the profile or definition ID into {0}. These strings contain no other
    /// braces, so formatting is safe to call.
    /// </summary>
    private const string Fix = "<component type=\"SD.WorkflowExtensions.ProcessManager.FixProfileValuesComponent, SD.WorkflowExtensions\">"
      + "<property name=\"SessionID\" value=\"s-1\"/><property name=\"ProfileId\" value=\"{0}\"/></component>";
    private const string Regenerate = "<component type=\"SD.WorkflowExtensions.ProcessManager.RegenerateProfileWebServiceComponent, SD.WorkflowExtensions\">"
      + "<property name=\"SessionID\" value=\"s-1\"/><property name=\"ProfileDefinitionId\" value=\"{0}\"/></component>";

    [Fact]
    public void ProfileValuesAreFixedToTheirDefinition()
    {
      Host.RunOne(NewData(), string.Format(Fix, "pr-1"));

      // The definition's fields come out in its order: Cost is added with an empty value, Site
      // keeps its value, and Old is dropped.
      ProfileValue[] values = new ProfileService().GetProfile(Session, "pr-1").Values;
      Assert.Equal(new[] { "Cost=", "Site=Leeds" }, Array.ConvertAll(values, v => v.Field + "=" + v.Value));
    }

    [Fact]
    public void AProfileDefinitionsWebServiceIsGeneratedAgainEachRun()
    {
      // Runs twice with fresh data. The version counts the runs, and the URL is the EnsembleURL
      // property, then Profiles, then the definition name with its space removed, plus .asmx.
      Host.RunOne(NewData(), string.Format(Regenerate, "pd-1"));
      Host.RunOne(NewData(), string.Format(Regenerate, "pd-1"));

      ProfileDefinition definition = new ProfileService().GetProfileDefinition(Session, "pd-1");
      Assert.Equal("http://127.0.0.1/ProcessManager/Profiles/IncidentExtras.asmx", definition.ServiceUrl);
      Assert.Equal(2, definition.ServiceVersion);
    }

    [Fact]
    public void UnknownProfilesAndUnknownSessionsFail()
    {
      // Host.Run does not assert on errors, so an unknown ID appears as the single run's Error of
      // type ArgumentException instead of failing inside the helper.
      Assert.IsType<ArgumentException>(Assert.Single(Host.Run(NewData(), string.Format(Fix, "pr-9"))).Error);
      Assert.IsType<ArgumentException>(Assert.Single(Host.Run(NewData(), string.Format(Regenerate, "pd-9"))).Error);
      // Replace swaps every s-1 in the report XML, and here that is only UsersSessionId.
      Assert.Contains("Invalid session", Assert.Single(Host.Run(NewData(), Report(string.Empty).Replace("s-1", "s-9"))).Error.Message);
    }

    [Fact]
    public void TicketHistoryListsTheTicketsCommentsNewestFirst()
    {
      // Ticket 7 has three work items, one without a comment, and ticket 8 must not appear.
      // Sorting the versions newest-first as numbers gives 10, 9, 2: Closed, Opened and an empty
      // comment, each followed by the delimiter, hence Closed;Opened;;. A text sort would put
      // version 9 first.
      File.WriteAllText(Path.Combine(WorkflowSettings.DataFolder, "Helpdesk.xml"), "<helpdesk>"
        + "<workitem><number>7</number><version>9</version><comment>Opened</comment></workitem>"
        + "<workitem><number>8</number><version>1</version><comment>Other ticket</comment></workitem>"
        + "<workitem><number>7</number><version>2</version></workitem>"
        + "<workitem><number>7</number><version>10</version><comment>Closed</comment></workitem></helpdesk>");
      OrchestrationData data = new OrchestrationData();
      string component = "<component type=\"Alvovio.Workflow.Components.ServiceDesk.GetTicketHistoryByIdComponent, SD.WorkflowExtensions\">"
        + "<property name=\"TicketID\" value=\"7\"/><property name=\"Delimiter\" value=\";\"/><property name=\"Result\" value=\"History\"/></component>";

      Host.RunOne(data, component);
      Assert.Equal("Closed;Opened;;", data["History"]);

      // where the Helpdesk cannot answer, the component logs it and leaves an empty list
      File.Delete(Path.Combine(WorkflowSettings.DataFolder, "Helpdesk.xml"));
      Host.RunOne(data, component);
      // After the failure, History holds an empty array, replacing the earlier string.
      Assert.Empty((Array)data["History"]);
    }

    [Fact]
    public void PermissionsAddedToAGroupAreStoredOrTheCallFails()
    {
      OrchestrationData data = new OrchestrationData();
      // PermissionsToAdd reads this array through a variable reference, and the name matches the
      // permission in the file.
      data["Perms"] = new[] { "ServiceDesk.Reports" };
      // {0} takes the target group name: Support exists in the file, and Nobody does not.
      string component = "<component type=\"SD.Components.ServiceCalls.AddPermissionsToGroupComponent, SD.Components\">"
        + "<property name=\"SessionID\" value=\"s-1\"/><property name=\"TargetGroupName\" value=\"{0}\"/>"
        + "<property name=\"PermissionsToAdd\" variable=\"Perms\"/></component>";

      Host.RunOne(data, string.Format(component, "Support"));
      Assert.Contains(new LogicBase.Core.Ensemble.UserMan.Userman().GetGroupPermissions(Session, "Support"), p => p.Name == "ServiceDesk.Reports");

      // Host.Run is used so the failed run's error message can be inspected rather than failing in
      // RunOne.
      var runs = Host.Run(data, string.Format(component, "Nobody"));
      Assert.StartsWith("Failed invoking Userman", runs[0].Error.Message);
    }
  }
}
