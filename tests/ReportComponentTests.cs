/*
 * Drives report components through the host from XML component descriptions built as strings, and
 * checks the typed result arrays they leave in the orchestration data. Component wraps a type name
 * in the server name and report web-service URL properties, and adds the caller's input properties
 * made by Input. Jobs supplies one row per report. Values flattens one property of each result
 * element into a comma-joined string, so a whole array compares as one string. The expected names,
 * ids and dates are the ones the report service answers with, so they change when its data does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LogicBase.Core.Data;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>The report components run against the ReportManagementService stand-in (its reports are in App_Data/ServiceDesk.xml).</summary>
  public class ReportComponentTests
  {
    /// <summary>
    /// The port falls back to 8089 when SERVICEDESK_PORT is unset, and every address in this class
    /// is built from it.
    /// </summary>
    private static readonly string Port = Environment.GetEnvironmentVariable("SERVICEDESK_PORT") ?? "8089";

    /// <summary>
    /// The type is appended to the SD.Components prefix, so callers pass names such as
    /// "NotificationServerReports.AllLocations". The inputs text is inserted verbatim, unescaped,
    /// after the fixed URL properties.
    /// </summary>
    private static string Component(string type, string inputs)
    {
      return "<component type=\"SD.Components." + type + ", SD.Components\">"
        + "<property name=\"NotificationServerName\" value=\"127.0.0.1:" + Port + "\"/>"
        + "<property name=\"OverrideDefaultUrl\" value=\"true\"/>"
        + "<property name=\"ReportWebserviceUrl\" value=\"http://127.0.0.1:" + Port + "/ServiceDesk/ReportManagementService.asmx\"/>"
        + inputs + "</component>";
    }

    /// <summary>
    /// Name and value are concatenated without XML escaping, so a value holding a double quote or
    /// angle bracket would break the component text.
    /// </summary>
    private static string Input(string name, string value)
    {
      return "<property name=\"" + name + "\" value=\"" + value + "\"/>";
    }

    /// <summary>
    /// Reads the named public property of each element by reflection, and renders it with the
    /// invariant culture so dates and numbers do not depend on the machine culture. Example: two
    /// results named LAB-PC-01 and LAB-PRN-01 give "LAB-PC-01,LAB-PRN-01", and an empty array gives
    /// an empty string. A property name the element lacks makes GetProperty return null, and the
    /// call then throws NullReferenceException.
    /// </summary>
    private static string Values(Array results, string property)
    {
      return string.Join(",", results.Cast<object>().Select(r => Convert.ToString(r.GetType().GetProperty(property).GetValue(r, null), CultureInfo.InvariantCulture)));
    }

    public static IEnumerable<object[]> Jobs()
    {
      // The two prefixes name sibling namespaces. Several reports appear under both, but with
      // different result property names, for example Field_ResourceGuid against Location.
      const string ns6 = "NotificationServerReports.", ns7 = "NotificationServer7Reports.";
      // component, inputs, result variable, a property of every result, their values, a property of the first result, its value
      yield return new object[] { ns6 + "AssetsByLocation", "", "AssetsByLocationResult", "AssetName", "LAB-PC-01,LAB-PRN-01", "Field_ResourceGuid", "0b1f4f0e-2a51-4a8e-9c0e-5d1b3a7c1001" };
      // Only this row passes LocationId, and it gets back a single asset where the unfiltered row
      // above gets two.
      yield return new object[] { ns7 + "AssetsByLocation", Input("LocationId", "1D2C3B4A-0000-4000-8000-00000000A001"), "AssetsByLocationResult", "AssetName", "HQ-SRV-01", "Location", "Head Office" };
      yield return new object[] { ns6 + "FindResourceByName", Input("AssetName", "lab"), "FindResourceByNameResult", "Name", "LAB-PC-01,LAB-PRN-01", "Field_ResourceTypeGuid", "493435f7-3b17-4c4c-b07f-c23e7ab7781f" };
      yield return new object[] { ns7 + "FindResourceByName", Input("AssetName", "HQ-SRV-01"), "FindResourceByNameResult", "Name", "HQ-SRV-01", "Status", "Retired" };
      yield return new object[] { ns7 + "FindUserByNameOrEmail", Input("LoginNameOrEmail", "bob.smith@corp.example"), "FindUserByNameOrEmailResult", "Name", "bsmith", "Department", "IT" };
      yield return new object[] { ns6 + "AllLocations", "", "AllLocationsResult", "Name", "Lab 1,Head Office", "Field_id", "1" };
      yield return new object[] { ns7 + "GetAllLocationsComponent", "", "GetAllLocationsResult", "Name", "Lab 1,Head Office", "Id", "fc3e4f52-58ed-40cc-b43a-0b8f84677aee" };
      yield return new object[] { ns6 + "AssetsbyOwner", Input("ownerId", "6f1e2d3c-0000-4000-8000-0000000000b2"), "AssetsbyOwnerResult", "Name", "HQ-SRV-01", "ResourceGuid", "0b1f4f0e-2a51-4a8e-9c0e-5d1b3a7c1003" };
      // No ownerId is given here, yet two assets come back, unlike the row above that names one
      // owner and gets one.
      yield return new object[] { ns7 + "AssetsbyOwner", "", "AssetsbyOwnerResult", "Name", "LAB-PC-01,LAB-MON-01", "Guid", "0b1f4f0e-2a51-4a8e-9c0e-5d1b3a7c1001" };
      yield return new object[] { ns6 + "GetAllSoftwareTypes", Input("SearchString", "pack"), "GetAllSoftwareTypesResult", "Name", "Service Pack", "Field_guid", "9a8b7c6d-0000-4000-8000-000000000103" };
      // MaxResults 2 caps the list, so only the first two type names appear.
      yield return new object[] { ns7 + "GetAllSoftwareTypes", Input("MaxResults", "2"), "GetAllSoftwareTypesResult", "Name", "Application,Operating System", "Field_guid", "9a8b7c6d-0000-4000-8000-000000000101" };
      yield return new object[] { ns6 + "GetAllCurrency", "", "GetAllCurrencyResult", "Name", "Euro,Pound Sterling,US Dollar", "Field_guid", "9a8b7c6d-0000-4000-8000-000000000201" };
      yield return new object[] { ns7 + "GetAllCurrency", Input("SearchString", "dollar"), "GetAllCurrencyResult", "Name", "US Dollar", "Field_guid", "9a8b7c6d-0000-4000-8000-000000000203" };
      yield return new object[] { ns6 + "GetOperatingSystemsList", "", "GetOperatingSystemsListResult", "OSName", "Windows 10 Enterprise,Windows Server 2019,Ubuntu", "OSVersion", "10.0.19045" };
      yield return new object[] { ns7 + "GetOperatingSystemsList", "", "GetOperatingSystemsListResult", "OSVersion", "10.0.19045,10.0.17763,22.04", "OSName", "Windows 10 Enterprise" };
      yield return new object[] { ns7 + "GetAllHardwareTypes", "", "GetAllHardwareTypesResult", "Name", "Computer,Printer", "ResourceTypeId", "101" };
      yield return new object[] { ns7 + "GetAllBusinessServices", "", "GetAllBusinessServicesResult", "Name", "Email,Payroll", "ServiceGuid", "c0ffee00-0000-4000-8000-000000000401" };
      // Both property columns name CompanyName here, so the first-result check simply repeats the
      // first name of the list.
      yield return new object[] { ns7 + "GetAllSoftwareManufacturers", "", "GetAllSoftwareManufacturersResult", "CompanyName", "Adobe,Microsoft,Mozilla", "CompanyName", "Adobe" };
    }

    /// <summary>
    /// Runs one component into fresh data, casts the named result variable to Array, and compares
    /// the joined values and the first element's value. Wrapping element 0 in a one-element array
    /// lets Values serve both checks. An empty result array would make GetValue(0) throw
    /// IndexOutOfRangeException.
    /// </summary>
    [Theory]
    [MemberData(nameof(Jobs))]
    public void ReportRowsFillTheResults(string component, string inputs, string variable, string property, string values, string firstProperty, string firstValue)
    {
      OrchestrationData data = new OrchestrationData();
      Host.RunOne(data, Component(component, inputs));

      Array results = (Array)data[variable];
      Assert.Equal(values, Values(results, property));
      Assert.Equal(firstValue, Values(new[] { results.GetValue(0) }, firstProperty));
    }

    /// <summary>
    /// Only NotificationServerName is given, with neither OverrideDefaultUrl nor
    /// ReportWebserviceUrl, and the hardware types still come back.
    /// </summary>
    [Fact]
    public void TheServerNameAloneReachesTheReportService()
    {
      OrchestrationData data = new OrchestrationData();
      Host.RunOne(data, "<component type=\"SD.Components.NotificationServer7Reports.GetAllHardwareTypes, SD.Components\">"
        + "<property name=\"NotificationServerName\" value=\"127.0.0.1:" + Port + "\"/></component>");
      Assert.Equal("Computer,Printer", Values((Array)data["GetAllHardwareTypesResult"], "Name"));
    }

    [Fact]
    public void AnEmptyCellThatItsResultTypeCannotTakeIsLoggedOrThrown()
    {
      // The owner's monitor was never scanned: its LastBarcodeScan (a date) comes back empty.
      OrchestrationData data = new OrchestrationData();
      // Without ThrowExceptionOnBadValues, the empty date cell leaves LastBarcodeScan at
      // default(DateTime). The other cells of that row still fill, as the serial number check
      // shows.
      Host.RunOne(data, Component("NotificationServerReports.AssetsbyOwner", ""));

      Array results = (Array)data["AssetsbyOwnerResult"];
      Assert.Equal("LAB-PC-01,LAB-MON-01", Values(results, "Name"));
      Assert.Equal("SN-7784", Values(new[] { results.GetValue(1) }, "SerialNumber"));
      Assert.Equal(default(DateTime), results.GetValue(1).GetType().GetProperty("LastBarcodeScan").GetValue(results.GetValue(1), null));

      // With ThrowExceptionOnBadValues set to true, the same row makes the first run record an
      // ArgumentException as its Error instead of a default value.
      var runs = Host.Run(new OrchestrationData(), Component("NotificationServerReports.AssetsbyOwner", Input("ThrowExceptionOnBadValues", "true")));
      Assert.IsType<ArgumentException>(runs[0].Error);
    }
  }
}
