/*
 * Runs the data components through Host.Run against a private copy of the example seed data,
 * checking which outcome path each component takes and what it writes into its result variables.
 * The constructor finds example/data by walking up from the test binary folder, copies its files
 * into a fresh temp folder and points WORKFLOW_DATA at that folder. Dispose restores the variable
 * and deletes the folder. C builds a component's XML, Incident builds the two rows that Run
 * inserts ahead of every scenario, and Found runs a single component and returns one variable's
 * text. Since WORKFLOW_DATA is process-wide, each instance sets it in its constructor before any
 * component runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>
  /// The components over the messaging exchange (group C), run through the engine on a copy of the
  /// example's seed data (example/data) in a temp data folder, with two incidents stored first.
  /// </summary>
  public class ExchangeComponentTests : IDisposable
  {
    /// <summary>
    /// Namespace prefixes that the rows join with a short class name; C tests the full type name
    /// and appends the assembly name.
    /// </summary>
    private const string DB = "SD.Components.DB.";
    private const string EX = "SD.Components.ExchangeComponents.";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder; the "N" format
    /// gives 32 hex digits with no dashes.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "exchange-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before the constructor overwrites it so that Dispose can put it back; if it was
    /// unset this is null, and setting null removes the variable again.
    /// </summary>
    private readonly string previous = Environment.GetEnvironmentVariable("WORKFLOW_DATA");

    public ExchangeComponentTests()
    {
      // Starts at the test binary folder and climbs one parent at a time until
      // example/data/servicedesk.xml exists. If no ancestor holds it, seed becomes null at the
      // root and Path.Combine throws, so construction fails.
      string seed = AppDomain.CurrentDomain.BaseDirectory;
      while (!File.Exists(Path.Combine(seed, "example", "data", "servicedesk.xml"))) seed = Path.GetDirectoryName(seed);
      Directory.CreateDirectory(folder);
      // Copies only the top-level files, not subfolders; the folder is brand new, so a copy
      // without overwrite cannot collide.
      foreach (string f in Directory.GetFiles(Path.Combine(seed, "example", "data"))) File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
      // Set only after the copy is complete, so components write into the copy and the seed files
      // stay as they were.
      Environment.SetEnvironmentVariable("WORKFLOW_DATA", folder);
    }

    public void Dispose()
    {
      // Restores the variable before deleting the folder; the recursive delete also removes any
      // files the components wrote.
      Environment.SetEnvironmentVariable("WORKFLOW_DATA", previous);
      Directory.Delete(folder, true);
    }

    /// <summary>
    /// Builds one component element. The connection property name differs between component
    /// families, and the order of the branches matters.
    /// </summary>
    private static string C(string type, params string[] properties)
    {
      // Traces: SearchIncidentsByNameAndDescription takes ExchangeConnectionString, and
      // SearchChangesByNameAndDescription takes ExchangeQueueName. That second name also contains
      // "ChangesBy", so it would get the lowercase exchangeQueueName if the ByNameAndDescription
      // branch came later. GetChangeRequestById gets exchangeQueueName, GetIncidentByTrackingID
      // falls through to ExchangeConnectionString, and the remediation type in the last row gets
      // StorageQueueName.
      string queue = type.StartsWith("Alvovio") ? "StorageQueueName"
        : type.EndsWith("ByNameAndDescription") ? (type.Contains("Incidents") ? "ExchangeConnectionString" : "ExchangeQueueName")
        : type.EndsWith("ChangeTaskIdToChangeComponent") || type.Contains("ChangeRequest") || type.Contains("CreatedByDate") || type.Contains("ChangesBy") || type.EndsWith("NotComplete") ? "exchangeQueueName"
        : "ExchangeConnectionString";
      // Every component gets the same endpoint value under the chosen name, placed before its own
      // properties.
      string body = "<property name=\"" + queue + "\" value=\"lme://127.0.0.1/servicedesk\"/>";
      foreach (string p in properties)
      {
        // Splits into at most two parts, so a value that contains '=' stays whole. An entry
        // without '=' leaves nv with one element, and nv[1] throws.
        string[] nv = p.Split(new[] { '=' }, 2);
        // A value starting with '$' becomes a variable reference without the '$'. For example,
        // "ItemsToInsert=$Printer,Mail" gives variable="Printer,Mail". No XML escaping is applied,
        // so values must not contain quotes, '<' or '&'.
        body += nv[1].StartsWith("$") ? "<property name=\"" + nv[0] + "\" variable=\"" + nv[1].Substring(1) + "\"/>" : "<property name=\"" + nv[0] + "\" value=\"" + nv[1] + "\"/>";
      }
      // Adds the assembly name SD.Components after the type.
      return "<component type=\"" + type + ", SD.Components\">" + body + "</component>";
    }

    /// <summary>
    /// Builds the incident rows that the seed scenarios query; the description is always the name
    /// plus a fixed suffix.
    /// </summary>
    private static ServiceDeskIncident Incident(string tracking, string process, string name, string date, string grouping)
    {
      ServiceDeskIncident i = new ServiceDeskIncident();
      i.TrackingID = tracking;
      i.ProcessID = process;
      i.IncidentName = name;
      i.IncidentDescription = name + " since Monday";
      // The ISO year-month-day form used by every caller parses to the same date under the
      // cultures that the culture test sets.
      i.DateCreated = DateTime.Parse(date);
      i.IncidentGrouping = grouping;
      // Only inc-1 gets a close code; the IsIncidentClosed row expects "Fixed" for it.
      i.CloseCode = tracking == "inc-1" ? "Fixed" : null;
      // RemoveIncidentByID targets this key; for example, "id-inc-2" removes the Mail incident.
      i.PrimaryKeyID = "id-" + tracking;
      i.Priority = "High";
      i.Source = "Phone";
      return i;
    }

    /// <summary>Stores two incidents (InsertOrUpdateIncident), runs the components, answers the last run.</summary>
    private static ComponentRun Run(OrchestrationData data, params string[] components)
    {
      // inc-1 falls inside the March1–March31 range and inc-2 lies after it, so each date-range
      // row has exactly one match and one non-match.
      data["Printer"] = Incident("inc-1", "IM-000100", "Printer down", "2024-03-02", "Hardware");
      data["Mail"] = Incident("inc-2", "IM-000101", "Mail slow", "2024-06-20", "Software");
      // Stored as DateTime values so that rows can pass them by reference as $March1 and $March31.
      data["March1"] = new DateTime(2024, 3, 1);
      data["March31"] = new DateTime(2024, 3, 31);
      // The insert always runs first, so every scenario starts with both incidents. Variables the
      // caller has already put into data (such as T and Gold) stay available to the later
      // components.
      List<ComponentRun> runs = Host.Run(data, C(DB + "InsertOrUpdateIncident", "ItemsToInsert=$Printer,Mail") + string.Concat(components));
      // Host.Run answers one run per component, including the insert; the count check catches a
      // sequence that stopped early.
      Assert.Equal(components.Length + 1, runs.Count);
      // No run may record an Error, so a lookup that finds nothing must take a path rather than
      // throw.
      runs.ForEach(r => Assert.Null(r.Error));
      // Only the last run is returned; callers that need earlier results read them from the shared
      // data object.
      return runs[runs.Count - 1];
    }

    private static string Found(string component, string variable, string path)
    {
      // Uses a new data object, so nothing carries over between rows.
      ComponentRun run = Run(new OrchestrationData(), component);
      // For the remediation row the expected path is null, so the component must report no path at
      // all.
      Assert.Equal(path, run.Path);
      // Tests that check only the path pass a null variable and get back an empty string.
      return variable == null ? "" : run.ChangedVariables[variable];
    }

    /// <summary>
    /// Each row gives the type, the properties separated by '|', the expected path, the text that
    /// must appear and the text that must not. For example, SearchIncident with CreateDateQueryType
    /// LessThan $March31 must list "Printer down" (inc-1) and not "Mail" (inc-2).
    /// </summary>
    [Theory]
    [InlineData(DB + "GetIncidentByTrackingID", "TrackingID=inc-2|ResultVariable=R", "Found", "<IncidentName>Mail slow<", "Printer")]
    [InlineData(DB + "SearchIncident", "SearchByName=true|SearchByProcessID=false|NameQueryType=Like|IncidentNameValue=Print%|ResultVariable=R", "Found", "Printer down", "Mail")]
    [InlineData(DB + "SearchIncident", "SearchByCreateDate=true|SearchByProcessID=false|CreateDateQueryType=LessThan|CreateDateValue=$March31|ResultVariable=R", "Found", "Printer down", "Mail")]
    [InlineData(DB + "SearchIncidentsByNameAndDescription", "NameSearchText=Mail|DescriptionSearchText=xyz|ResultName=R", "Data Found", "Mail slow", "Printer")]
    [InlineData(DB + "GetIncidentsCreatedByDate", "firstDate=$March1|lastDate=$March31|ResultVariableName=R", "Done", "Printer down", "Mail")]
    [InlineData(DB + "GetAllIncidentGroupings", "ResultObjectVariable=R", "Found", "<string>Software</string>", "Printer")]
    [InlineData(DB + "IsIncidentClosed", "IncidentTrackingID=inc-1|ClosedCodeVariableName=R", "true", "Fixed", "zzz")]
    [InlineData(DB + "GetLastXIncidentsBySubmitter", "SubmitterToFind=ann@example.com|NumberOfIncidentsToFind=5|ResultVariable=R", "Found", "IM-000101", "IM-000102")]
    [InlineData(DB + "GetLastXIncidentsBySubmitter", "SubmitterToFind=ann@example.com|NumberOfIncidentsToFind=1|ResultVariable=R", "Found", "IM-000101", "IM-000100")]
    [InlineData(DB + "GetChangeRequestByTicketId", "ticketId=CM-000002|ResultVariableName=R", "Done", "<Title>Replace printer<", "mail")]
    [InlineData(DB + "GetChangeRequestById", "changeRequestId=chg-1|ResultVariableName=R", "Done", "<Title>Upgrade mail server<", "printer")]
    [InlineData(DB + "GetChangeRequestsNotCompleted", "ResultVariableName=R", "Done", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetAllChangesNotComplete", "ResultVariableName=R", "Done", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetChangeRequestsByDateCompleted", "firstDate=2024-04-01|lastDate=2024-04-30|ResultVariableName=R", "Done", "Replace printer", "mail")]
    [InlineData(DB + "GetChangeRequestsByDateScheduled", "firstDate=2024-03-01|lastDate=2024-03-31|ResultVariableName=R", "Done", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetChangesByDateCompleted", "firstDate=$March1|lastDate=$March31|ResultVariableName=R", "Done", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetChangesByDateScheduled", "firstDate=$March1|lastDate=$March31|ResultVariableName=R", "Done", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetAllChangesAvailableAsTemplate", "ResultVariable=R", "Found", "Upgrade mail server", "printer")]
    [InlineData(DB + "GetAllRecurringChanges", "ResultVariable=R", "Found", "Monthly patching", "zzz")]
    [InlineData(DB + "GetChangeByProcessID", "ProcessID=CM-000002|ResultVariable=R", "Found", "Replace printer", "mail")]
    [InlineData(DB + "GetChangeByTrackingID", "TrackingID=chg-track-1|ResultVariable=R", "Found", "Upgrade mail server", "printer")]
    [InlineData(DB + "SearchChangesAdvanced", "SearchByName=true|SearchByProcessID=false|NameQueryType=Contains|ChangeNameValue=PRINTER|ResultVariable=R", "Found", "Replace printer", "mail")]
    [InlineData(DB + "SearchChangesByNameAndDescription", "NameSearchText=mail|DescriptionSearchText=zzz|ChangeListVariableName=R", "Changes Found", "Upgrade mail server", "printer")]
    [InlineData(EX + "GetProblemByTrackingID", "ProblemProcessTrackingID=prb-track-2|ResultObjectVariable=R", "Found", "<Title>Slow printer<", "outage")]
    [InlineData(EX + "GetProblemsCreatedByDate", "firstDate=$March1|lastDate=$March31|ResultVariableName=R", "Done", "Mail outages", "printer")]
    [InlineData(EX + "FindProblemsRelatedToChange", "ChangeProcessTrackingID=chg-track-1|ResultName=R", "Data Found", "Mail outages", "printer")]
    [InlineData(EX + "SearchProblemAdvanced", "SearchByName=true|SearchByProcessID=false|NameQueryType=Like|ProblemNameValue=Slow%|ResultVariable=R", "Found", "Slow printer", "outage")]
    [InlineData(EX + "SearchProblemsByNameAndDescription", "NameSearchText=%printer%|DescriptionSearchText=%connections%|ProblemListVariableName=R", "Problems Found", "Mail outages", "Slow printer")]
    [InlineData(EX + "SearchProblemsByNameAndDescription", "ProblemListVariableName=R", "Problems Found", "Mail outages", "Slow printer")]
    [InlineData(EX + "SearchIncidentTemplates", "NameQueryType=Like|NameValue=Pass%|ResultVariable=R", "Found", "Password reset", "Printer jam")]
    [InlineData(EX + "GetRoutingRules", "RoutingRulesListVariableName=R", "Found", "Software Team", "zzz")]
    [InlineData(EX + "GetServiceDeskCategoryMappings", "CategoryMappingListVariableName=R", "Found", "Hardware Team", "zzz")]
    [InlineData(EX + "GetBlackListedDomains", "BlackListedDomainsListVariableName=R", "Found", "spam.example", "zzz")]
    [InlineData("Alvovio.Workflow.Integrations.CCS.Remediation.Core.Components.GetRemediationRequestByExternalReferenceIdComponent", "ExternalReferenceId=EXT-42|RemediationRequestVariableName=R", null, "IM-000100", "zzz")]
    public void ReadsTheRowsThatMatch(string type, string properties, string path, string found, string notFound)
    {
      // Splitting on '|' turns the row into the params array for C; every row names R as its
      // result variable.
      string result = Found(C(type, properties.Split('|')), "R", path);
      Assert.Contains(found, result);
      Assert.DoesNotContain(notFound, result);
    }

    /// <summary>
    /// Rows whose keys match nothing. The remove and delete rows show that an unknown id takes the
    /// Not Found path rather than failing.
    /// </summary>
    [Theory]
    [InlineData(DB + "GetIncidentByTrackingID", "TrackingID=inc-9|ResultVariable=R", "Not Found")]
    [InlineData(DB + "SearchIncident", "ProcessIDValue=IM-00010|ResultVariable=R", "Not Found")]
    [InlineData(DB + "FindIncidentsByProblem", "ProblemTicketTrackingId=prb-track-1|IncidentListVariableName=R", "Not Found")]
    [InlineData(DB + "FindIncidentsRelatedToChange", "ChangeProcessTrackingID=chg-track-1|ResultName=R", "Data Not Found")]
    [InlineData(DB + "GetChangeRequestByTicketId", "ticketId=CM-000009|MethodCanReturnNull=true|ResultVariableName=R", "NoResult")]
    [InlineData(DB + "SearchChangesByNameAndDescription", "NameSearchText=zzz|DescriptionSearchText=zzz|ChangeListVariableName=R", "Changes Not Found")]
    [InlineData(EX + "SearchProblemsByNameAndDescription", "NameSearchText=Slow%|DescriptionSearchText=zzz|ProblemListVariableName=R", "Problems Not Found")]
    [InlineData(EX + "GetSubTaskTemplates", "ResultVariable=R", "Not Found")]
    [InlineData(DB + "RemoveIncidentByID", "ObjectId=no-such-id", "Not Found")]
    [InlineData(EX + "DeleteIncidentTemplate", "TemplateToDelete=tpl-9", "Not Found")]
    public void TakesTheNotFoundPathWhenNothingMatches(string type, string properties, string path)
    {
      Found(C(type, properties.Split('|')), null, path);
    }

    [Fact]
    public void LinkedIncidentsAreFoundByProblemAndChangeWithTheirTask()
    {
      // The links come before the two finds, so both see them. inc-2 is linked from the problem
      // side and inc-1 from the incident side, so a result that contains both shows the two link
      // directions meet. FindIncidentsByProblem runs last, so its R is what byProblem holds.
      ComponentRun byProblem = Run(new OrchestrationData(),
        C(EX + "AddIncidentIDtoProblem", "IncidentTrackingID=inc-2", "ProblemTrackingID=prb-track-1"),
        C(DB + "AddProblemIDToIncident", "IncidentTrackingID=inc-1", "ProblemTrackingID=prb-track-1"),
        C(DB + "AddChangeIDtoIncident", "IncidentTrackingID=inc-1", "ChangeTrackingID=chg-track-1"),
        C(DB + "AddIncidentTaskIDToIncident", "IncidentTrackingID=inc-1", "IncidentTaskID=task-7"),
        C(DB + "FindIncidentsRelatedToChange", "ChangeProcessTrackingID=chg-track-1", "ResultName=ByChange"),
        C(DB + "FindIncidentsByProblem", "ProblemTicketTrackingId=prb-track-1", "IncidentListVariableName=R"));
      Assert.Equal("Found", byProblem.Path);
      Assert.Contains("Printer down", byProblem.ChangedVariables["R"]);
      Assert.Contains("Mail slow", byProblem.ChangedVariables["R"]);
      // The task id attached to inc-1 has to appear in that incident's entry in the result.
      Assert.Contains("<Task_id>task-7</Task_id>", byProblem.ChangedVariables["R"]);
    }

    [Fact]
    public void TaskIdsAreAddedToChangesAndProblems()
    {
      // Shared across all runs so the assertions can read variables set by earlier components; Run
      // only returns the last run.
      OrchestrationData data = new OrchestrationData();
      Run(data,
        C(DB + "AddChangeTaskIdToChangeComponent", "changeTaskId=chg-task-9", "changeRequestWorkflowId=chg-track-1"),
        C(DB + "AddReleaseTaskIDToChangeTicket", "ChangeProcessTrackingID=chg-track-2", "ReleaseTaskID=rel-task-3"),
        C(EX + "AddProblemTaskIDToProblem", "ProblemTrackingID=prb-track-2", "ProblemTaskID=prb-task-5"),
        C(EX + "AddChangeIDtoProblem", "ProblemTaskID=prb-task-5", "ChangeTrackingID=chg-track-2"),
        C(DB + "GetChangeRequestsNotCompleted", "ResultVariableName=Open"),
        C(DB + "GetChangeByProcessID", "ProcessID=CM-000002", "ResultVariable=Done"),
        C(EX + "SearchProblemsByNameAndDescription", "NameSearchText=%", "DescriptionSearchText=%", "IncludeSatisfied=true", "ProblemListVariableName=Problems"));
      // The variables hold objects rather than text, so Format serializes them before the text
      // checks.
      Assert.Contains("chg-task-9", Format(data["Open"]));
      Assert.Contains("rel-task-3", Format(data["Done"]));
      Assert.Contains("prb-task-5", Format(data["Problems"]));
      // The change id attached through the problem task must show up in the problem list.
      Assert.Contains("chg-track-2", Format(data["Problems"]));
    }

    private static string Format(object value)
    {
      StringWriter w = new StringWriter();
      // Serializes by the runtime type, so result arrays and single objects both work; a null
      // value throws here.
      new System.Xml.Serialization.XmlSerializer(value.GetType()).Serialize(w, value);
      return w.ToString();
    }

    [Fact]
    public void RemovedAndDeletedRowsAreGone()
    {
      // GetIncidentByTrackingID stores inc-1 under Found, and RemoveIncident takes that object
      // through $Found, while RemoveIncidentByID removes inc-2 by its key. Together they remove
      // both inserted incidents before the file check.
      ComponentRun last = Run(new OrchestrationData(),
        C(DB + "GetIncidentByTrackingID", "TrackingID=inc-1", "ResultVariable=Found"),
        C(DB + "RemoveIncident", "ObjectToRemove=$Found"),
        C(DB + "RemoveIncidentByID", "ObjectId=id-inc-2"),
        C(EX + "DeleteIncidentTemplate", "TemplateToDelete=tpl-1"),
        C(EX + "DeleteRoutingRules"),
        C(EX + "DeleteCategoryMappings"),
        C(EX + "FixMappedAdGroupsComponent"),
        C(EX + "SearchIncidentTemplates", "NameQueryType=Like", "NameValue=%", "ResultVariable=Templates"));
      // After tpl-1 is deleted, a "%" search returns every remaining template: "Printer jam"
      // remains and "Password reset" is gone.
      Assert.Contains("Printer jam", last.ChangedVariables["Templates"]);
      Assert.DoesNotContain("Password reset", last.ChangedVariables["Templates"]);
      // Reads the data file directly, so what is checked is what was persisted rather than a
      // component's answer.
      string file = File.ReadAllText(Path.Combine(WorkflowSettings.DataFolder, "servicedesk.xml"));
      // These element names are absent only when no incident, routing rule or category mapping
      // rows remain.
      Assert.DoesNotContain("ServiceDeskIncidentManagement", file);
      Assert.DoesNotContain("ServiceDeskRoutingRules", file);
      Assert.DoesNotContain("ServiceDeskCategoryMapping", file);
    }

    [Theory]
    [InlineData("en-GB")]
    [InlineData("de-DE")]
    public void DateRangesGiveTheSameRowsInEveryCulture(string culture)
    {
      // The thread culture is saved and restored in finally, so other tests that run on this
      // thread keep their own culture.
      System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
      try
      {
        OrchestrationData data = new OrchestrationData();
        Run(data, C(DB + "GetIncidentsCreatedByDate", "firstDate=$March1", "lastDate=$March31", "ResultVariableName=Incidents"),
          C(DB + "GetChangesByDateScheduled", "firstDate=$March1", "lastDate=$March31", "ResultVariableName=Changes"),
          C(EX + "GetProblemsCreatedByDate", "firstDate=$March1", "lastDate=$March31", "ResultVariableName=Problems"));
        // Exactly one incident, inc-1, lies in the range; Assert.Single fails on zero or several,
        // and the cast requires the result to be an IncidentSearchResult array.
        Assert.Equal("Printer down", Assert.Single((SD.Components.DB.IncidentSearchResult[])data["Incidents"]).Incident_name);
        Assert.Contains("Upgrade mail server", Format(data["Changes"]));
        // Lowercase "printer" must be absent, so the printer change must fall outside the range.
        Assert.DoesNotContain("printer", Format(data["Changes"]));
        Assert.Contains("Mail outages", Format(data["Problems"]));
      }
      finally
      {
        System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
      }
    }

    [Fact]
    public void SavedTemplatesAndIncidentsComeBackWithTheirRelatedObjects()
    {
      OrchestrationData data = new OrchestrationData();
      SD.DataTypesCore.Data.Incident.SubTaskTemplate template = new SD.DataTypesCore.Data.Incident.SubTaskTemplate { TemplateName = "New hire" };
      // Two nested descriptions check that the array inside a template survives storing and
      // reading back.
      template.SubTaskDescription = new[] { new SD.DataTypesCore.Data.Incident.SubTaskDescription { Name = "Laptop" }, new SD.DataTypesCore.Data.Incident.SubTaskDescription { Name = "Badge" } };
      data["T"] = template;
      ServiceDeskIncident gold = Incident("inc-3", "IM-000102", "Gold", "2024-07-01", "Hardware");
      // Sets level L1 with two business time spans and an external id; after the round trip, only
      // the external id is checked.
      gold.SLA.SetTimeSpansForLevel("L1", new LogicBase.Core.Data.DataTypes.BusinessTimeSpan(TimeSpan.FromHours(4)), new LogicBase.Core.Data.DataTypes.BusinessTimeSpan(TimeSpan.FromHours(8)), "EXT-L1");
      data["Gold"] = gold;
      // Run inserts inc-1 and inc-2 first; then the template and the third incident are stored,
      // inc-3 is read back into Back, and GetSubTaskTemplates runs last, so its path is the one
      // checked.
      ComponentRun run = Run(data, C(EX + "SaveSubTaskTemplates", "SubTaskTemplateToStore=$T"), C(DB + "InsertOrUpdateIncident", "ItemsToInsert=$Gold"),
        C(DB + "GetIncidentByTrackingID", "TrackingID=inc-3", "ResultVariable=Back"), C(EX + "GetSubTaskTemplates", "ResultVariable=R"));
      Assert.Equal("Found", run.Path);
      Assert.Contains("<TemplateName>New hire</TemplateName>", run.ChangedVariables["R"]);
      Assert.Contains("<Name>Laptop</Name>", run.ChangedVariables["R"]);
      Assert.Contains("<Name>Badge</Name>", run.ChangedVariables["R"]);
      Assert.Equal("EXT-L1", ((ServiceDeskIncident)data["Back"]).SLA.GetDataForLevel("L1").SlaExternalId);
    }
  }
}
