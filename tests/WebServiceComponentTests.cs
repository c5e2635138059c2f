/*
 * Exercises the service-calling components over HTTP against a server whose base address takes its
 * port from SERVICEDESK_PORT. Each test builds one component XML whose Url property points at a
 * .asmx endpoint under that address. Run prepends Inputs, a set of serialized variables that
 * components reference by name, checks that the final run has no error and returns the data
 * holder. Lookup tests render a result variable with WorkflowExecutionEngine.Format and look for
 * or reject fragments, while submission tests read ServiceDesk.xml from the WORKFLOW_DATA folder
 * to see what the server stored. No folder setup happens here, so WORKFLOW_DATA and the server
 * must exist before these tests run.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>The components that call the ServiceDesk web services, against the server stand-in
  /// (started by test.sh on 127.0.0.1:SERVICEDESK_PORT, seeded from App_Data/ServiceDesk.xml).</summary>
  public class WebServiceComponentTests
  {
    /// <summary>
    /// Computed once per process; a default port is used when SERVICEDESK_PORT is unset.
    /// </summary>
    private static readonly string Server = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SERVICEDESK_PORT") ?? "8089") + "/ServiceDesk/";

    /// <summary>The variables the submissions read.</summary>
    private const string Inputs =
      "<data name='Incident' type='Brareza.ServiceDesk.Data.ServiceDeskIncident, Brareza.ServiceDesk.Data'><ServiceDeskIncident><IncidentName>Network down</IncidentName>"
      + "<Priority>1</Priority><Classification_Category_01>Network</Classification_Category_01></ServiceDeskIncident></data>"
      + "<data name='Contact' type='LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact, Workflow'><ReportProcessContact><ContactEmail>bob@example.com</ContactEmail></ReportProcessContact></data>"
      + "<data name='Change' type='Brareza.ServiceDesk.Data.ChangeRequest, Brareza.ServiceDesk.Data'><ChangeRequest><ChangeTitle>New switch</ChangeTitle><TrackingID>CM-1</TrackingID></ChangeRequest></data>"
      + "<data name='Problem' type='Brareza.ServiceDesk.Data.ProblemTicket, Brareza.ServiceDesk.Data'><ProblemTicket><Title>Switches fail</Title></ProblemTicket></data>"
      + "<data name='Mail' type='LogicBase.Components.Email.EmailDataType, Workflow'><EmailDataType><From>bob@example.com</From><Subject>Cannot print</Subject></EmailDataType></data>"
      + "<data name='OldTicket' type='Brareza.ServiceDesk.Data.MigratedServiceDeskIncident, Brareza.ServiceDesk.Data'><MigratedServiceDeskIncident><TicketId>OLD-7</TicketId><Status>Open</Status></MigratedServiceDeskIncident></data>"
      + "<data name='Asset' type='LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference, Workflow'/>"
      + "<data name='Plan' type='LogicBase.Core.Data.DataTypes.FileDataType, Workflow'/>";

    /// <summary>Runs the component (the Url set to the stand-in's service) after the inputs; answers its data.</summary>
    private static IData Run(string type, string service, string properties)
    {
      IData data = new OrchestrationData();
      // Double quotes in the properties become single quotes, matching the markup here, so callers
      // may write either style. The service name is turned into the endpoint file name by adding
      // ".asmx".
      string component = "<component type='" + type + ", SD.Components'><property name='Url' value='" + Server + service + ".asmx'/>" + properties.Replace('"', '\'') + "</component>";
      var runs = Host.Run(data, Inputs + component);
      // Only the final run's Error is checked.
      Assert.Null(runs[runs.Count - 1].Error);
      // Returns the data holder so that callers can index the result variable they named.
      return data;
    }

    private static string Text(object value)
    {
      // Renders any result object as text so that tests can search it for fragments.
      return WorkflowExecutionEngine.Format(value);
    }

    /// <summary>
    /// Expected fragments are separated by '|', and a leading '!' means the fragment must be
    /// absent. For example, "Amsterdam Office|Berlin Office|!Boston" needs both offices and no
    /// Boston. The optional fourth value names the service, which defaults to
    /// ServiceDeskDataServices; the assignment and escalation rows use Routing.
    /// </summary>
    [Theory]
    [InlineData("GetAllDepartmentsComponent", "", "<Name>IT</Name>|<Name>Finance</Name>")]
    [InlineData("GetAllLocationsComponent", "", "LOC-1|LOC-2|LOC-3")]
    [InlineData("SearchLocationsComponent", "<property name='TextToFind' value='office'/>", "Amsterdam Office|Berlin Office|!Boston")]
    [InlineData("GetAllBusinessServicesComponent", "", "BS-1|BS-2")]
    [InlineData("GetAllHardwareTypesComponent", "<property name='AssetType' value='Laptop'/><property name='Status' value='Active'/><property name='Usage_Input_Catalog' value='Ignored'/><property name='Usage_Input_ItemName' value='Ignored'/><property name='Usage_Input_Manufacturer' value='Ignored'/><property name='Usage_Input_Model' value='Ignored'/><property name='Usage_Input_PartNumber' value='Ignored'/>", "Laptop AMS-17|!BOS-02|!Server")]
    [InlineData("GetAllSoftwareTypesComponent", "", "Office|Browser|!Microsoft")]
    [InlineData("GetAllSoftwareManufacturersComponent", "", "Microsoft|Mozilla|!Office")]
    [InlineData("GetAllSystemTypesComponent", "", "Desktop|Server|!Network")]
    [InlineData("GetAllOSTypesComponent", "", "<OSName>Ubuntu</OSName>|<OSVersion>10</OSVersion>|!Desktop")]
    [InlineData("GetAllCategorizationInfoComponent", "", "Hardware|Network|!Desktop")]
    [InlineData("GetAllCollectionsComponent", "", "Laptops|Servers")]
    [InlineData("GetAssetsinCollectionComponent", "<property name='CollectionName' value='Servers'/>", "A-2|!A-1")]
    [InlineData("GetAssetDetailsFromCMDB", "<property name='AssetID' value='A-2'/>", "<ManufacturerName>HP</ManufacturerName>|<AssociatedBusinessService>Payroll<")]
    [InlineData("SearchAssetsByName", "<property name='AssetName' value='server'/>", "A-2|!A-1")]
    [InlineData("GetAssetsForLocation", "<property name='LocationID' value='LOC-2'/>", "A-2|!A-1")]
    [InlineData("GetAssetsForOwnerComponent", "<property name='UserName' value='bob'/>", "A-2|!A-1")]
    [InlineData("GetLocationForUsersComponent", "<property name='LocationID' value='LOC-1'/>", "U-1|U-3|!U-2")]
    [InlineData("GetDepartmentforUserComponent", "<property name='UserID' value='U-2'/>", "<Name>Finance</Name>")]
    [InlineData("GetLocationForUser", "<property name='UserEmail' value='bob@example.com'/>", "Berlin Office")]
    [InlineData("GetUserDetailsComponent", "<property name='EmailAddress' value='ann@example.com'/>", "<OrganizationDepartment>IT<|<isVIP>true<")]
    [InlineData("SearchForUserComponent", "<property name='SearchText' value='jones'/>", "U-2|!U-1")]
    [InlineData("SearchIncidentsComponent", "<property name='SearchFor' value='vpn'/>", "IM-2|!IM-1")]
    [InlineData("SearchForProblemsComponent", "<property name='SearchText' value='vpn'/>", "PM-2|!PM-1")]
    [InlineData("SearchProblemsComponent", "<property name='SearchText' value='printer'/>", "PM-1|!PM-2")]
    [InlineData("GetEmailHeaderAndFooter", "", "<EmailFooter>Reply to this mail")]
    [InlineData("GetCurrencyTypesComponent", "", "<CurrencyName>Euro<|<CurrencySymbol>$<")]
    [InlineData("DetermineAssignmentComponent", "<property name='Incident' variable='Incident'/>", "Network Team|!Service Desk", "Routing")]
    [InlineData("DetermineEscalationComponent", "<property name='Incident' variable='Incident'/>", "Carla Stone", "Routing")]
    [InlineData("ExecuteComponent", "<property name='MigratedTicket' variable='OldTicket'/><property name='NSAddress' value='ns'/><property name='NSUseHTTPS' value='false'/><property name='NSUserName' value='u'/><property name='NSPassword' value='p'/><property name='NSDomain' value='d'/><property name='CloseCodes' value='Resolved,Closed'/>", "Closed", "MonitorMigratedIncidents")]
    [InlineData("GetAllBlogCategoriesComponent", "<property name='sessionID' value='s'/>", "How-to|Known issues", "Articles")]
    public void LookupStoresWhatTheServerFinds(string component, string properties, string expected, string service = "ServiceDeskDataServices")
    {
      // Every row writes its answer to the variable Found through the Result property; the type is
      // always under SD.Components.ServiceCalls.
      string text = Text(Run("SD.Components.ServiceCalls." + component, service, properties + "<property name='Result' value='Found'/>")["Found"]);
      foreach (string part in expected.Split('|'))
      {
        // Strips the '!' before the absence check.
        if (part.StartsWith("!")) Assert.DoesNotContain(part.Substring(1), text);
        else Assert.Contains(part, text);
      }
    }

    [Fact]
    public void SearchChangesFiltersByText()
    {
      // This component is in the DB namespace, so the theory with its fixed ServiceCalls prefix
      // cannot run it.
      string text = Text(Run("SD.Components.DB.SearchChangesComponent", "ServiceDeskDataServices", "<property name='SearchFor' value='printer'/><property name='Result' value='Found'/>")["Found"]);
      Assert.Contains("CM-2", text);
      Assert.DoesNotContain("CM-1", text);
    }

    [Fact]
    public void GetPolicyChangesAnswersOneObjectAMatch()
    {
      IData data = Run("SD.Components.ServiceCalls.GetPolicyChangesComponent", "ServiceDeskDataServices", "<property name='Criteria' value='password'/><property name='Result' value='Found'/>");
      // The cast requires the result to be an array; "password" must yield exactly two elements.
      Assert.Equal(2, ((Array)data["Found"]).Length);
    }

    /// <summary>Each submission stores a row into the data file and answers its new id.</summary>
    [Theory]
    [InlineData("SubmitIncidentComponent", "IncidentManagement", "<property name='Incident' variable='Incident'/><property name='SubmittingContact' variable='Contact'/><property name='AffectedUser' variable='Contact'/>", "IM")]
    [InlineData("SubmitIncidentAdvancedComponent", "IncidentManagement", "<property name='Incident' variable='Incident'/><property name='PrimaryContact' variable='Contact'/>", "IM")]
    [InlineData("CreateIncidentSimpleComponent", "IncidentManagement", "<property name='IncidentName' value='Mouse broken'/><property name='IncidentDescription' value='left button'/><property name='ContactEmail' value='ann@example.com'/><property name='AffectedUserEmail' value='ann@example.com'/>", "IM")]
    [InlineData("CreateIncidentFromIDComponent", "IncidentManagement", "<property name='ProcessID' value='7d1c8f0e-0000-4000-8000-000000000001'/><property name='SubmittingContact' variable='Contact'/><property name='AffectedUser' variable='Contact'/>", "IM")]
    [InlineData("SubmitChangeTicket", "ChangeManagement", "<property name='NewChangeRequest' variable='Change'/>", "CM")]
    [InlineData("CloneChangeComponent", "ChangeManagement", "<property name='NewChangeRequest' variable='Change'/><property name='SkipStepScheduling' value='true'/><property name='SkipStepPlanning' value='false'/><property name='SkipStepRiskAssessment' value='false'/><property name='SkipStepCMApproval' value='false'/><property name='SkipStepCABApproval' value='false'/><property name='AttachedFiles' variable='Plan'/><property name='CopyAssetsFromOldRFC' value='true'/><property name='AssetsToAddToThisRFC' variable='Asset'/>", "CM")]
    [InlineData("SubmitProblemManagementRequest", "ProblemManagement", "<property name='Problem' variable='Problem'/><property name='ProcessContacts' variable='Contact'/>", "PM")]
    [InlineData("ProcessInboundEmailComponent", "InboundMailManagement", "<property name='EmailMessage' variable='Mail'/>", "IM")]
    [InlineData("SubmitNewKnowledgeBaseRequest", "KnowledgeBase", "<property name='Title' value='Reset a switch'/><property name='Source' value='s'/><property name='ReferenceType' value='Incident'/><property name='Submitter' value='bob'/><property name='BodyText' value='b'/><property name='ReferenceID' value='IM-2'/><property name='FromTaskID' value='T-1'/>", "KB")]
    [InlineData("CreateChatTaskComponent", "ChatTask", "<property name='ChatRoom' value='Berlin'/><property name='ChatURL' value='u'/><property name='InvitedParticipant' value='carla'/><property name='Requester' value='bob'/>", "CHAT")]
    public void SubmitStoresAndAnswersTheNewId(string component, string service, string properties, string prefix)
    {
      // The cast requires the answer to be a string; the pattern accepts, for example, "IM-12" but
      // not "IM-" or "IM-12a".
      string id = (string)Run("SD.Components.ServiceCalls." + component, service, properties + "<property name='Result' value='NewId'/>")["NewId"];
      Assert.Matches("^" + prefix + "-[0-9]+$", id);
      // The new id must also appear as an id attribute in the server's stored file.
      Assert.Contains("id=\"" + id + "\"", Stored());
    }

    private static string Stored()
    {
      // Read fresh on each call, so it reflects the latest write. If WORKFLOW_DATA is unset,
      // Path.Combine throws.
      return File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("WORKFLOW_DATA"), "ServiceDesk.xml"));
    }

    [Fact]
    public void SubmitWithReturnProcessIdStoresBoth()
    {
      IData data = Run("SD.Components.ServiceCalls.SubmitChangeTicket", "ChangeManagement", "<property name='NewChangeRequest' variable='Change'/><property name='ReturnProcessID' value='true'/><property name='ProcessIDResult' value='Pid'/><property name='Result' value='NewId'/>");
      // Requires the two attributes to be adjacent and in this order on the same stored element.
      Assert.Contains("id=\"" + data["NewId"] + "\" processId=\"" + data["Pid"] + "\"", Stored());
    }

    [Fact]
    public void TriggerInventoryIsRecorded()
    {
      // No Result property is given; only the stored side effect is checked.
      Run("SD.Components.ServiceCalls.TriggerInventoryForMyProcessReferences", "ServiceDeskDataServices", "<property name='MyProcessTrackingID' value='IM-TRIGGER'/>");
      Assert.Contains("trackingId=\"IM-TRIGGER\"", Stored());
    }

    /// <summary>The SLA components take the SLA set for the incident's priority (1: Gold).</summary>
    [Theory]
    [InlineData("GetSLARequirementsComponent")]
    [InlineData("SetupSLARequirementsComponent")]
    [InlineData("CheckAndChangeSLARequirementsComponent")]
    public void SlaComponentsTakeTheSlaOfThePriority(string component)
    {
      // All three components read the Inputs incident, whose Priority is 1.
      string text = Text(Run("SD.Components.DB." + component, "ServiceDeskDataServices", "<property name='Incident' variable='Incident'/><property name='Result' value='Sla'/>")["Sla"]);
      Assert.Contains("Gold", text);
    }

    [Theory]
    [InlineData("SetupSLARequirementsComponent")]
    [InlineData("CheckAndChangeSLARequirementsComponent")]
    public void AnIncidentWithNoSlaYetIsGivenOne(string component)
    {
      IData data = new OrchestrationData();
      // Only Priority is set and SLA is null; RunOne runs without Inputs, so the incident is
      // supplied directly.
      data["Incident"] = new ServiceDeskIncident { Priority = "1", SLA = null };
      Host.RunOne(data, "<component type='SD.Components.DB." + component + ", SD.Components'><property name='Url' value='" + Server
        + "ServiceDeskDataServices.asmx'/><property name='Incident' variable='Incident'/><property name='Result' value='Sla'/></component>");
      // The result variable holds the incident itself with its SLA filled in.
      Assert.Equal("Gold", ((ServiceDeskIncident)data["Sla"]).SLA.SlaName);
    }

    [Fact]
    public void AnUnchangedSlaIsStillTheResult()
    {
      // The {0} placeholder is replaced by the name of the result variable for each run.
      string check = "<property name='Incident' variable='Incident'/><property name='Result' value='{0}'/>";
      IData data = Run("SD.Components.DB.CheckAndChangeSLARequirementsComponent", "ServiceDeskDataServices", string.Format(check, "First"));
      // The second run reuses the same data, so it sees the incident as the first run left it.
      Host.RunOne(data, "<component type='SD.Components.DB.CheckAndChangeSLARequirementsComponent, SD.Components'><property name='Url' value='"
        + Server + "ServiceDeskDataServices.asmx'/>" + string.Format(check, "Second") + "</component>");
      // Checks reference identity: the second result must be the very object from the first.
      Assert.Same(data["First"], data["Second"]);
      // SLAWasChanged is written by the component without being named in the properties; it is
      // compared as a boxed bool.
      Assert.Equal(false, data["SLAWasChanged"]);
    }

    [Fact]
    public void CallbackTakesSuccessAndIsRecorded()
    {
      IData data = new OrchestrationData();
      // RunOne answers the name of the path taken.
      string path = Host.RunOne(data, Callback("IM-1", "REF-CB"));
      Assert.Equal("Success", path);
      Assert.Contains("reference=\"REF-CB\"", Stored());
    }

    [Fact]
    public void CallbackTheServerRefusesTakesError()
    {
      IData data = new OrchestrationData();
      // The server refuses IM-404, and the component stores the reason in CallbackErrorMessage.
      Assert.Equal("Error", Host.RunOne(data, Callback("IM-404", "REF-X")));
      Assert.Contains("Unknown incident IM-404", (string)data["CallbackErrorMessage"]);
    }

    private static string Callback(string incident, string reference)
    {
      // Builds only the callback's three parameter properties; it has no Result, and its outcome
      // shows in the path and the stored file.
      return "<component type='SD.Components.ServiceCalls.API.IncidentClosedCallbackComponent, SD.Components'><property name='UrlOfCallbackService' value='" + Server + "IncidentCallback.asmx'/>"
        + "<property name='IncidentIDParameterValue' value='" + incident + "'/><property name='CloseCodeParameterValue' value='Resolved'/><property name='ExternalRefIdParameterValue' value='" + reference + "'/></component>";
    }

    /// <summary>A lookup that finds nothing answers null; with CanReturnNull off the component fails.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NullAnswerFailsUnlessCanReturnNull(bool canReturnNull)
    {
      IData data = new OrchestrationData();
      // Runs the lookup alone without Inputs, so runs[0] is its run. ToString gives "True" or
      // "False", and ToLower turns this into the XML form.
      var runs = Host.Run(data, "<component type='SD.Components.ServiceCalls.GetAssetDetailsFromCMDB, SD.Components'><property name='Url' value='" + Server + "ServiceDeskDataServices.asmx'/>"
        + "<property name='AssetID' value='A-404'/><property name='CanReturnNull' value='" + canReturnNull.ToString().ToLower() + "'/><property name='Result' value='Found'/></component>");
      if (canReturnNull) Assert.Null(runs[0].Error);
      else Assert.Equal("Null return is not allowed", runs[0].Error.Message);
      // A-404 finds nothing, so Found stays null whether the run failed or not.
      Assert.Null(data["Found"]);
    }
  }
}
