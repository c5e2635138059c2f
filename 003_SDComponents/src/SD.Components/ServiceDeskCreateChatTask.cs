/*
 * Client proxy for one SOAP operation that creates a chat task from a room, its URL, an invited
 * participant and a requester, and returns the service's string answer.
 */
namespace SD.Components.ServiceDeskCreateChatTask {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ChatTaskSoap", Namespace="www.transparentlogic.com")]
    public class ChatTask : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ChatTask() {
            // The endpoint is read from the project settings when the proxy is built.
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskCreateChatTask_ChatTask;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateChatTask", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateChatTask(string ChatRoom, string ChatURL, string InvitedParticipant, string Requester) {
            // The four strings must stay in signature order, since Invoke matches values to
            // parameters by position.
            object[] results = this.Invoke("CreateChatTask", new object[] {
                        ChatRoom,
                        ChatURL,
                        InvitedParticipant,
                        Requester});
            // The first reply value is the returned string, passed back without interpretation.
            return ((string)(results[0]));
        }
    }
}
