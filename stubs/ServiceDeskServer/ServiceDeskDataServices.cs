// The ServiceDesk data services: lookups and searches over the data file.
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Xml;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using SD.Components.DB;
using SD.Components.NotificationServer7Reports;
using SD.DataTypesCore.Data.Change;
using SD.DataTypesCore.Data.Common;
using SD.DataTypesCore.Data.Incident;

namespace ServiceDeskServer
{
  [WebService(Namespace = "www.transparentlogic.com")]
  public class ServiceDeskDataServices : WebService
  {
    private static T[] Select<T>(string section, Func<XmlElement, bool> where, Func<XmlElement, T> map)
    {
      List<T> found = new List<T>();
      foreach (XmlElement row in DataFile.Rows(section))
        if (where(row)) found.Add(map(row));
      return found.ToArray();
    }

    private static bool All(XmlElement row) { return true; }

    private static DepartmentSearchResult Department(XmlElement r)
    {
      return new DepartmentSearchResult { Name = r.GetAttribute("name"), Description = r.GetAttribute("description"), Email = r.GetAttribute("email"), Telephone = r.GetAttribute("telephone") };
    }

    private static BusinessLocationSearchResult Location(XmlElement r)
    {
      return new BusinessLocationSearchResult { Name = r.GetAttribute("name"), LocationUniqueId = r.GetAttribute("id") };
    }

    private static ReportProcessReference Reference(XmlElement r, string type)
    {
      return new ReportProcessReference { ReferenceId = r.GetAttribute("id"), ReferenceName = r.GetAttribute("name"), ReferenceType = type };
    }

    private static string[] Types(string kind)
    {
      return Select("types", r => r.GetAttribute("kind") == kind, r => r.GetAttribute("name"));
    }

    private static XmlElement User(string id, string email)
    {
      return DataFile.Find("users", "id", id) ?? DataFile.Find("users", "email", email);
    }

    [WebMethod]
    public DepartmentSearchResult[] GetAllDepartments() { return Select("departments", All, Department); }

    [WebMethod]
    public BusinessLocationSearchResult[] GetAllLocations() { return Select("locations", All, Location); }

    [WebMethod]
    public BusinessLocationSearchResult[] SearchLocations(string searchText)
    {
      return Select("locations", r => DataFile.Has(r.GetAttribute("name"), searchText), Location);
    }

    [WebMethod]
    public BusinessServiceSearchResult[] GetAllBusinessServices()
    {
      return Select("services", All, r => new BusinessServiceSearchResult { ServiceUniqueId = r.GetAttribute("id"), Name = r.GetAttribute("name"), Description = r.GetAttribute("description"), OwnerName = r.GetAttribute("owner"), OwnerEmail = r.GetAttribute("ownerEmail") });
    }

    [WebMethod]
    public AllHardwareSearchResult[] GetAllHardwareTypes(string AssetType, string Catalog, string ItemName, string Manufacturer, string Model, string PartNumber, string Status)
    {
      return Select("assets", r => r.GetAttribute("kind") == "hardware" && DataFile.Has(r.GetAttribute("type"), AssetType) && DataFile.Has(r.GetAttribute("catalog"), Catalog)
          && DataFile.Has(r.GetAttribute("name"), ItemName) && DataFile.Has(r.GetAttribute("manufacturer"), Manufacturer) && DataFile.Has(r.GetAttribute("model"), Model)
          && DataFile.Has(r.GetAttribute("partNumber"), PartNumber) && DataFile.Has(r.GetAttribute("status"), Status),
        r => new AllHardwareSearchResult { AssetType = r.GetAttribute("type"), ItemName = r.GetAttribute("name"), Manufacturer = r.GetAttribute("manufacturer"), Model = r.GetAttribute("model"), PartNumber = r.GetAttribute("partNumber"), Status = r.GetAttribute("status") });
    }

    [WebMethod]
    public string[] GetAllSoftwareTypes() { return Types("software"); }

    [WebMethod]
    public string[] GetAllSoftwareManufacturers() { return Types("softwareManufacturer"); }

    [WebMethod]
    public string[] GetAllSystemTypes() { return Types("system"); }

    [WebMethod]
    public GetOperatingSystemsListResult[] GetAllOSTypes()
    {
      return Select("types", r => r.GetAttribute("kind") == "os", r => new GetOperatingSystemsListResult { OSName = r.GetAttribute("name"), OSVersion = r.GetAttribute("version") });
    }

    [WebMethod]
    public string[] GetAllCategorizationInfo() { return Types("category"); }

    [WebMethod]
    public string[] GetAllCollections() { return Select("collections", All, r => r.GetAttribute("name")); }

    [WebMethod]
    public ReportProcessReference[] GetAllAssetsforLocation(string locationId)
    {
      return Select("assets", r => r.GetAttribute("location") == locationId, r => Reference(r, "Asset"));
    }

    [WebMethod]
    public ReportProcessReference[] GetAssetsinCollection(string collectionName)
    {
      XmlElement collection = DataFile.Find("collections", "name", collectionName);
      if (collection == null) return null;
      List<ReportProcessReference> assets = new List<ReportProcessReference>();
      foreach (XmlElement member in collection.SelectNodes("member"))
      {
        XmlElement asset = DataFile.Find("assets", "id", member.GetAttribute("asset"));
        if (asset != null) assets.Add(Reference(asset, "Asset"));
      }
      return assets.ToArray();
    }

    [WebMethod]
    public GetAssetDetailsfromCMDBResult GetAssetDetailsfromCMDB(string assetID)
    {
      XmlElement r = DataFile.Find("assets", "id", assetID);
      if (r == null) return null;
      return new GetAssetDetailsfromCMDBResult { AssetReference = Reference(r, "Asset"), ManufacturerName = r.GetAttribute("manufacturer"), HardwareType = r.GetAttribute("type"),
        SoftwareType = r.GetAttribute("softwareType"), SoftwareManufacturer = r.GetAttribute("softwareManufacturer"), OperatingSystem = r.GetAttribute("os"),
        OperatingSystemVersion = r.GetAttribute("osVersion"), AssociatedBusinessService = r.GetAttribute("service") };
    }

    [WebMethod]
    public ReportProcessReference[] SearchAssetsByName(string assetName)
    {
      return Select("assets", r => DataFile.Has(r.GetAttribute("name"), assetName), r => Reference(r, "Asset"));
    }

    [WebMethod]
    public ReportProcessReference[] GetAssetsForOwner(string UserName)
    {
      return Select("assets", r => string.Equals(r.GetAttribute("owner"), UserName, StringComparison.OrdinalIgnoreCase), r => Reference(r, "Asset"));
    }

    [WebMethod]
    public ReportProcessReference[] GetLocationForUsers(string LocationID)
    {
      return Select("users", r => r.GetAttribute("location") == LocationID, r => Reference(r, "User"));
    }

    [WebMethod]
    public IpdbObject[] GetPolicyChanges(string Criteria)
    {
      return Select("policyChanges", r => DataFile.Has(r.GetAttribute("name"), Criteria), r => new IpdbObject());
    }

    [WebMethod]
    public DepartmentSearchResult GetDepartmentforUser(string userID)
    {
      XmlElement user = DataFile.Find("users", "id", userID);
      XmlElement department = user == null ? null : DataFile.Find("departments", "name", user.GetAttribute("department"));
      return department == null ? null : Department(department);
    }

    [WebMethod]
    public BusinessLocationSearchResult GetLocationforUser(string userID, string userEmail)
    {
      XmlElement user = User(userID, userEmail);
      XmlElement location = user == null ? null : DataFile.Find("locations", "id", user.GetAttribute("location"));
      return location == null ? null : Location(location);
    }

    [WebMethod]
    public UserDetailsResult GetUsersDetails(string emailAddress)
    {
      XmlElement r = DataFile.Find("users", "email", emailAddress);
      if (r == null) return null;
      XmlElement location = DataFile.Find("locations", "id", r.GetAttribute("location"));
      return new UserDetailsResult { UserUniqueId = r.GetAttribute("id"), DisplayName = r.GetAttribute("name"), email = r.GetAttribute("email"),
        FirstName = r.GetAttribute("firstName"), LastName = r.GetAttribute("lastName"), OrganizationDepartment = r.GetAttribute("department"),
        OrganizationTitle = r.GetAttribute("title"), OfficeLocation = location == null ? null : location.GetAttribute("name"), isVIP = r.GetAttribute("vip") == "true" };
    }

    [WebMethod]
    public UserSearchResult[] SearchForUser(string searchText)
    {
      return Select("users", r => DataFile.Has(r.GetAttribute("name") + " " + r.GetAttribute("email"), searchText),
        r => new UserSearchResult { UserUniqueId = r.GetAttribute("id"), DisplayName = r.GetAttribute("name"), Email = r.GetAttribute("email") });
    }

    [WebMethod]
    public IncidentSearchResult[] SearchIncidents(string searchFor)
    {
      return Select("incidents", r => DataFile.Has(r.GetAttribute("name") + " " + r.GetAttribute("description"), searchFor),
        r => new IncidentSearchResult { Tracking_id = r.GetAttribute("id"), Process_id = r.GetAttribute("processId"), Incident_name = r.GetAttribute("name"),
          Incident_description = r.GetAttribute("description"), Priority = r.GetAttribute("priority"), Source = r.GetAttribute("source") });
    }

    [WebMethod]
    public ProblemSearchResult[] SearchProblems(string searchText)
    {
      return Select("problems", r => DataFile.Has(r.GetAttribute("title") + " " + r.GetAttribute("description"), searchText),
        r => new ProblemSearchResult { TrackingId = r.GetAttribute("id"), ProcessId = r.GetAttribute("processId"), Title = r.GetAttribute("title"), Description = r.GetAttribute("description") });
    }

    [WebMethod]
    public ChangeRequestSearchResult[] SearchChanges(string searchFor)
    {
      return Select("changes", r => DataFile.Has(r.GetAttribute("title") + " " + r.GetAttribute("description"), searchFor),
        r => new ChangeRequestSearchResult { ChangeTrackingId = r.GetAttribute("id"), ProcessId = r.GetAttribute("processId"), Title = r.GetAttribute("title"), Description = r.GetAttribute("description"), Urgency = r.GetAttribute("urgency") });
    }

    [WebMethod]
    public GetEmailTemplatePartsResult GetEmailTemplateParts()
    {
      XmlElement header = DataFile.Find("templates", "part", "header");
      XmlElement footer = DataFile.Find("templates", "part", "footer");
      if (header == null && footer == null) return null;
      return new GetEmailTemplatePartsResult { EmailHeader = header == null ? null : header.InnerText, EmailFooter = footer == null ? null : footer.InnerText };
    }

    [WebMethod]
    public Currency[] GetCurrencyTypes()
    {
      return Select("currencies", All, r => new Currency { CurrencyName = r.GetAttribute("name"), CurrencySymbol = r.GetAttribute("symbol"), IsSymbolDisplayedAfterAmount = r.GetAttribute("after") == "true" });
    }

    /// <summary>The SLA set for the incident's priority, or null where none is.</summary>
    [WebMethod]
    public SLARequirements SetupSLARequirements(Brareza.ServiceDesk.Data.ServiceDeskIncident incident)
    {
      XmlElement sla = incident == null ? null : DataFile.Find("slas", "priority", incident.Priority);
      if (sla == null) return null;
      List<SLALevelRequirement> levels = new List<SLALevelRequirement>();
      foreach (XmlElement level in sla.SelectNodes("level"))
        levels.Add(new SLALevelRequirement { LevelName = level.GetAttribute("name"), ExernalID = level.GetAttribute("externalId"), WarnTimeSpan = Span(level, "warn"), LateTimeSpan = Span(level, "late") });
      return new SLARequirements { Name = sla.GetAttribute("name"), SlaExternalId = sla.GetAttribute("externalId"), StartingLevel = sla.GetAttribute("start"),
        WarnTimeSpan = Span(sla, "warn"), LateTimeSpan = Span(sla, "late"), Levels = levels.ToArray() };
    }

    private static BusinessTimeSpan Span(XmlElement r, string attribute)
    {
      return new BusinessTimeSpan(TimeSpan.Parse(r.GetAttribute(attribute)));
    }

    /// <summary>Records a request to take inventory of the process's references.</summary>
    [WebMethod]
    public void TriggerInventoryForReferences(string workflowTrackingId)
    {
      DataFile.Store("inventoryRequests", "request", "INV", "trackingId", workflowTrackingId, "date", DateTime.Now.ToString("s"));
    }
  }
}
