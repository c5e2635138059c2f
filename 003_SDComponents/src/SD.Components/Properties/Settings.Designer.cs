namespace SD.Components.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://10.113.0.120/SD.DataServices/ServiceDeskDataServices.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskDataServices_ServiceDeskDataServices {
            get {
                return ((string)(this["SD_Components_ServiceDeskDataServices_ServiceDeskDataServices"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://10.113.0.120/SD.ChangeManagement/ChangeManagement.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskChangeManagement_ChangeManagementSubmission {
            get {
                return ((string)(this["SD_Components_ServiceDeskChangeManagement_ChangeManagementSubmission"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://servicedesk.host.example/SD.KnowledgeBaseSubmission/KnowledgeBase.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskKBServices_KnowledgeBase {
            get {
                return ((string)(this["SD_Components_ServiceDeskKBServices_KnowledgeBase"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://10.113.0.191/SD.RoutingRules/Routing.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskRoutingRules_Routing {
            get {
                return ((string)(this["SD_Components_ServiceDeskRoutingRules_Routing"]));
            }
        }
        
        /// <summary>
        /// This setting is the reference to an existing Web Service. Please do not alter this,
        /// as it may cause errors in your processes. To restore the reference, right-click on the
        /// setting value, and select Restore.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8689/Debug__1908/InboundMailManagement.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskEmailProcessing_InboundMailManagement {
            get {
                return ((string)(this["SD_Components_ServiceDeskEmailProcessing_InboundMailManagement"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://10.113.0.111/SD.ProblemManagement/ProblemManagement.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskProblemManagement_ProblemManagement {
            get {
                return ((string)(this["SD_Components_ServiceDeskProblemManagement_ProblemManagement"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/SD.IncidentManagement/IncidentManagement.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskIncidentManagement_SDIncidentSubmission {
            get {
                return ((string)(this["SD_Components_ServiceDeskIncidentManagement_SDIncidentSubmission"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/SD.MonitorMigratedIncidents/MyService.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskMonitorMigratedIncidents_MyService {
            get {
                return ((string)(this["SD_Components_ServiceDeskMonitorMigratedIncidents_MyService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://10.113.0.120/SD.CreateChatTask/ChatTask.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string SD_Components_ServiceDeskCreateChatTask_ChatTask {
            get {
                return ((string)(this["SD_Components_ServiceDeskCreateChatTask_ChatTask"]));
            }
        }
    }
}
