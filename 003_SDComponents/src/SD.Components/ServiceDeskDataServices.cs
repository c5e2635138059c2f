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
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskDataServices_ServiceDeskDataServices;
        }
    }
}
