/*
 * Client proxy for a SOAP service that lists departments, locations, business services, hardware
 * and software types, currencies and email template parts. It also searches users, assets,
 * incidents, problems and changes. Every method places its arguments in an object array in
 * signature order, and the inherited Invoke call sends them as a document/literal wrapped request
 * named after the method, posts it to Url and deserializes the reply. The method then casts the
 * first reply value to its declared return type. The only state is the endpoint address set in the
 * constructor, so the calls have no required order.
 */
namespace SD.Components.ServiceDeskDataServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceDeskDataServicesSoap", Namespace="www.transparentlogic.com")]
    public class ServiceDeskDataServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ServiceDeskDataServices() {
            // The address comes from the project settings; reassigning Url on an instance
            // redirects every later call made through it.
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskDataServices_ServiceDeskDataServices;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllDepartments", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.DepartmentSearchResult[] GetAllDepartments() {
            // Parameterless operations pass an empty array to match their empty parameter list.
            object[] results = this.Invoke("GetAllDepartments", new object[0]);
            // Index 0 holds the return value, already deserialized into the declared array type,
            // so the cast only restates it.
            return ((SD.DataTypesCore.Data.Common.DepartmentSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllLocations", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.BusinessLocationSearchResult[] GetAllLocations() {
            // Fetches the whole location list in one round trip; SearchLocations below sends a
            // search string instead.
            object[] results = this.Invoke("GetAllLocations", new object[0]);
            // Each element is a BusinessLocationSearchResult, the same type GetLocationforUser
            // returns singly.
            return ((SD.DataTypesCore.Data.Common.BusinessLocationSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchLocations", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.BusinessLocationSearchResult[] SearchLocations(string searchText) {
            // searchText is passed through unchanged; what an empty or null string matches is
            // decided by the service, not here.
            object[] results = this.Invoke("SearchLocations", new object[] {
                        searchText});
            // Uses the same element type as GetAllLocations, so both results can feed the same
            // consumer.
            return ((SD.DataTypesCore.Data.Common.BusinessLocationSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllBusinessServices", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] GetAllBusinessServices() {
            // No filter is sent, so the service alone decides which business services are
            // included.
            object[] results = this.Invoke("GetAllBusinessServices", new object[0]);
            // The result is returned as deserialized; the client does no sorting or filtering.
            return ((SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllHardwareTypes", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.AllHardwareSearchResult[] GetAllHardwareTypes(string AssetType, string Catalog, string ItemName, string Manufacturer, string Model, string PartNumber, string Status) {
            // The seven filters go in signature order, AssetType first and Status last; swapping
            // two entries here would send each value under the other parameter's name, because
            // Invoke pairs values and parameters by position.
            object[] results = this.Invoke("GetAllHardwareTypes", new object[] {
                        AssetType,
                        Catalog,
                        ItemName,
                        Manufacturer,
                        Model,
                        PartNumber,
                        Status});
            // How the filters combine, and how a null filter is treated, is left to the service.
            return ((SD.DataTypesCore.Data.Common.AllHardwareSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllSoftwareTypes", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAllSoftwareTypes() {
            // Unlike the hardware call, the software, manufacturer, system-type, categorization
            // and collection lists come back as plain string arrays rather than result objects.
            object[] results = this.Invoke("GetAllSoftwareTypes", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllSoftwareManufacturers", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAllSoftwareManufacturers() {
            // Parameterless like GetAllSoftwareTypes; the reply is a flat list of names.
            object[] results = this.Invoke("GetAllSoftwareManufacturers", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllSystemTypes", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAllSystemTypes() {
            // Same shape as the other string-list lookups: no input, and a string array out.
            object[] results = this.Invoke("GetAllSystemTypes", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllOSTypes", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.Components.NotificationServer7Reports.GetOperatingSystemsListResult[] GetAllOSTypes() {
            // The element type, GetOperatingSystemsListResult, belongs to the
            // NotificationServer7Reports namespace, so this proxy depends on that namespace's
            // types to deserialize the reply.
            object[] results = this.Invoke("GetAllOSTypes", new object[0]);
            return ((SD.Components.NotificationServer7Reports.GetOperatingSystemsListResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllCategorizationInfo", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAllCategorizationInfo() {
            // Returns categorization entries as bare strings; any structure within them is not
            // parsed here.
            object[] results = this.Invoke("GetAllCategorizationInfo", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllCollections", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAllCollections() {
            // Collection names arrive as strings, and GetAssetsinCollection takes its
            // collectionName as a string.
            object[] results = this.Invoke("GetAllCollections", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAllAssetsforLocation", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] GetAllAssetsforLocation(string locationId) {
            // The location, collection, name and owner lookups all return ReportProcessReference
            // arrays, the element type that CloneChangeAndReturnPID in the change-management proxy
            // accepts as AssetsToAddToThisRFC.
            object[] results = this.Invoke("GetAllAssetsforLocation", new object[] {
                        locationId});
            return ((LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAssetsinCollection", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] GetAssetsinCollection(string collectionName) {
            // collectionName is sent as given; matching, including case, is up to the service.
            object[] results = this.Invoke("GetAssetsinCollection", new object[] {
                        collectionName});
            return ((LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAssetDetailsfromCMDB", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.GetAssetDetailsfromCMDBResult GetAssetDetailsfromCMDB(string assetID) {
            // Unlike the list lookups, this returns a single GetAssetDetailsfromCMDBResult for one
            // assetID.
            object[] results = this.Invoke("GetAssetDetailsfromCMDB", new object[] {
                        assetID});
            return ((SD.DataTypesCore.Data.Common.GetAssetDetailsfromCMDBResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchAssetsByName", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] SearchAssetsByName(string assetName) {
            // Finds assets by name through the same single-string request pattern as the other
            // searches.
            object[] results = this.Invoke("SearchAssetsByName", new object[] {
                        assetName});
            return ((LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetAssetsForOwner", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] GetAssetsForOwner(string UserName) {
            // UserName is the only filter; the reply lists asset references rather than full asset
            // details.
            object[] results = this.Invoke("GetAssetsForOwner", new object[] {
                        UserName});
            return ((LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetLocationForUsers", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] GetLocationForUsers(string LocationID) {
            // GetLocationForUsers takes a LocationID and returns references, while
            // GetLocationforUser below takes a user and returns one location; the two names differ
            // only in case and plural.
            object[] results = this.Invoke("GetLocationForUsers", new object[] {
                        LocationID});
            return ((LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetPolicyChanges", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.Components.DB.IpdbObject[] GetPolicyChanges(string Criteria) {
            // Criteria travels as one string, and the reply elements are IpdbObject from the
            // SD.Components.DB namespace.
            object[] results = this.Invoke("GetPolicyChanges", new object[] {
                        Criteria});
            return ((SD.Components.DB.IpdbObject[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetDepartmentforUser", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.DepartmentSearchResult GetDepartmentforUser(string userID) {
            // Returns one DepartmentSearchResult, the element type GetAllDepartments uses.
            object[] results = this.Invoke("GetDepartmentforUser", new object[] {
                        userID});
            return ((SD.DataTypesCore.Data.Common.DepartmentSearchResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetLocationforUser", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.BusinessLocationSearchResult GetLocationforUser(string userID, string userEmail) {
            // Both userID and userEmail are sent on every call, in that order; this code does not
            // decide which one the service uses when both are given.
            object[] results = this.Invoke("GetLocationforUser", new object[] {
                        userID,
                        userEmail});
            return ((SD.DataTypesCore.Data.Common.BusinessLocationSearchResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetUsersDetails", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.UserDetailsResult GetUsersDetails(string emailAddress) {
            // Looks up by email address only and returns a single UserDetailsResult.
            object[] results = this.Invoke("GetUsersDetails", new object[] {
                        emailAddress});
            return ((SD.DataTypesCore.Data.Common.UserDetailsResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchForUser", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.UserSearchResult[] SearchForUser(string searchText) {
            // Returns an array of UserSearchResult matches for free text.
            object[] results = this.Invoke("SearchForUser", new object[] {
                        searchText});
            return ((SD.DataTypesCore.Data.Common.UserSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchIncidents", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.Components.DB.IncidentSearchResult[] SearchIncidents(string searchFor) {
            // In wrapped literal style the parameter names become XML element names, so renaming
            // searchFor here, or searchText in the sibling searches, changes what the service
            // receives.
            object[] results = this.Invoke("SearchIncidents", new object[] {
                        searchFor});
            // The incident, problem and change searches each send one string and cast the reply to
            // their own result type from SD.Components.DB.
            return ((SD.Components.DB.IncidentSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchProblems", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.Components.DB.ProblemSearchResult[] SearchProblems(string searchText) {
            // Problems are searched by searchText, with the same request shape as SearchIncidents.
            object[] results = this.Invoke("SearchProblems", new object[] {
                        searchText});
            return ((SD.Components.DB.ProblemSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SearchChanges", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.Components.DB.ChangeRequestSearchResult[] SearchChanges(string searchFor) {
            // Change requests are searched by searchFor and returned as ChangeRequestSearchResult
            // elements.
            object[] results = this.Invoke("SearchChanges", new object[] {
                        searchFor});
            return ((SD.Components.DB.ChangeRequestSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetEmailTemplateParts", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.GetEmailTemplatePartsResult GetEmailTemplateParts() {
            // Takes no input and returns one GetEmailTemplatePartsResult object rather than an
            // array.
            object[] results = this.Invoke("GetEmailTemplateParts", new object[0]);
            return ((SD.DataTypesCore.Data.Common.GetEmailTemplatePartsResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetCurrencyTypes", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Change.Currency[] GetCurrencyTypes() {
            // Returns Currency objects from the Change data namespace.
            object[] results = this.Invoke("GetCurrencyTypes", new object[0]);
            return ((SD.DataTypesCore.Data.Change.Currency[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SetupSLARequirements", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Incident.SLARequirements SetupSLARequirements(Brareza.ServiceDesk.Data.ServiceDeskIncident incident) {
            // The incident argument is only serialized into the request; nothing is written back
            // to it, and the computed requirements come back as a new SLARequirements object.
            object[] results = this.Invoke("SetupSLARequirements", new object[] {
                        incident});
            return ((SD.DataTypesCore.Data.Incident.SLARequirements)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/TriggerInventoryForReferences", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void TriggerInventoryForReferences(string workflowTrackingId) {
            // The operation declares no result, so Invoke's return value is discarded; the call
            // still blocks until the reply arrives and throws if the service returns a fault.
            this.Invoke("TriggerInventoryForReferences", new object[] {
                        workflowTrackingId});
        }
    }
}
