/*
 * Creates a new process reporting record for the running workflow and saves it through the
 * reporting save gateway. Run first gathers permissions, either from an array variable (Scripted)
 * or from the list set in the designer, and appends them when there are any. If asked, it sets the
 * viewer page on the process report already held for the current run and saves that report with
 * details of the current web request. It then builds a fresh LogProcessReport in DoIt and saves it
 * with the configured initial status. DoIt reuses a report process id kept in a global variable,
 * or generates one and writes it there, so later reports in the same data share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Web;
using LogicBase.Components.Ensemble;
using LogicBase.Components.Ensemble.Reporting;
using LogicBase.Components.Ensemble.Reporting.Editors;
using LogicBase.Components.Reporting.Common;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Ensemble.Core;
using LogicBase.Framework;
using LogicBase.Framework.Utilities;
using BRINENOR.WorkflowExtensions.ProcessManager;

namespace SD.WorkflowExtensions.ProcessManager
{
    /// <summary>
    /// Used to force the creation of a process reporting record.
    /// </summary>
    [ServiceContextAttribute("ServiceDesk")]
    [ComponentNameAttribute("Create Process Report")]
    [ComponentCategoryAttribute("ServiceDesk.Process Reporting")]
    public class ForceProcessReportRecord :
        AbstractSinglePathUsermanComponent,
        IProcessDataSavingModeProvider
    {
        #region Privates

        /// <summary>
        /// Name of the global variable that DoIt reads and writes to hold the report process id.
        /// </summary>
        public const string _ReportProcessID = "ReportProcessID";
        public const string _ProcessName = "ProcessName";
        public const string _ProcessDescription = "ProcessDescription";
        /// <summary>
        /// This and the next two constants are names of project designer properties that DoIt looks
        /// up to build a new report process id: prefix, pad character and padded length.
        /// </summary>
        public const string _ProcessPrefix = "_ReportingProcessPrefix";
        public const string _PadChar = "_ReportingPadChar";
        public const string _PadLength = "_ReportingPadLength";

        /// <summary>
        /// Defaults to Interactive, so Run uses the Permissions array set in the designer unless
        /// the entry method is switched to Scripted.
        /// </summary>
        private PermissionEntryMethod entryMethod = PermissionEntryMethod.Interactive;
        private string permissionsArrayVariableName;
        /// <summary>
        /// Starts as an empty array so a new component adds nothing in Run's AddRange and skips the
        /// permission save.
        /// </summary>
        private ReportLogProcessPermission[] permissions = new ReportLogProcessPermission[0];
        private string _overrideRefType;
        private string _overrideRefID;
        private bool overrideRefTypeAndIDWithVars = false;
        private bool selectProcessViewPage = false;
        /// <summary>
        /// Defaults to Static, so Run takes the page from processViewerPageID unless this is set to
        /// Variable.
        /// </summary>
        private VariableSource variableSource = VariableSource.Static;
        /// <summary>
        /// Page chosen in the designer; Run uses only its Value, and only when VariableSource is
        /// Static.
        /// </summary>
        private StringKVP<string> processViewerPageID;
        private VariableOrValueDataType processViewerPage = new VariableOrValueDataType(typeof(string));

        #endregion Privates

        #region Configuration

        /// <summary>
        /// Each setter that changes what the component needs stores the value first and then calls
        /// base.IsValid(true).
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(RadioButtonGroup))]
        [System.ComponentModel.Category("Permissions")]
        [LogicBase.Core.PropertySheets.PropertyIndex(0)]
        public PermissionEntryMethod EntryMethod
        {
            get { return entryMethod; }
            set
            {
                entryMethod = value;
                base.IsValid(true);
            }
        }

        /// <summary>
        /// Shown only in Scripted mode; names a variable whose value Run casts to a
        /// ProcessPermissionHolder array.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(1)]
        [System.ComponentModel.Category("Permissions")]
        [VariableType(typeof(ProcessPermissionHolder), true, false)]
        [HideIfValueIs("EntryMethod", PermissionEntryMethod.Interactive)]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor),
            typeof(UITypeEditor))]
        public string PermissionsArrayVariableName
        {
            get { return permissionsArrayVariableName; }
            set
            {
                permissionsArrayVariableName = value;
                base.IsValid(true);
            }
        }

        /// <summary>
        /// Shares property index 1 with PermissionsArrayVariableName; the opposite HideIfValueIs
        /// conditions mean only one of the two is visible for a given EntryMethod.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(1)]
        [System.ComponentModel.Category("Permissions")]
        [LogicBase.Core.PropertySheets.PropertyEditor("LogicBase.Design.Ensemble.PermissionCollectionEditor, LogicBase.Design")]
        [HideIfValueIs("EntryMethod", PermissionEntryMethod.Scripted)]
        public ReportLogProcessPermission[] Permissions
        {
            get { return permissions; }
            set
            {
                permissions = value;
                base.IsValid(true);
            }
        }

        /// <summary>
        /// Controls, through BoolConditionalHide, whether the override reference type and ID
        /// properties below are shown.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(2)]
        [System.ComponentModel.Category("Permissions")]
        [HideIfValueIs("EntryMethod", PermissionEntryMethod.Scripted)]
        public bool OverrideReferenceTypeAndIDWithVariables
        {
            get { return overrideRefTypeAndIDWithVars; }
            set { overrideRefTypeAndIDWithVars = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(3)]
        [System.ComponentModel.Category("Permissions")]
        [HideIfValueIs("EntryMethod", PermissionEntryMethod.Scripted)]
        [VariableType(typeof(PermissionType))]
        [BoolConditionalHide("OverrideReferenceTypeAndIDWithVariables", BoolConditionalHideType.BecomesHidden)]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor),
            typeof(UITypeEditor))]
        public string OverrideReferenceType
        {
            get { return _overrideRefType; }
            set
            {
                _overrideRefType = value;
                base.IsValid(true);
            }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(4)]
        [System.ComponentModel.Category("Permissions")]
        [HideIfValueIs("EntryMethod", PermissionEntryMethod.Scripted)]
        [VariableType(typeof(string))]
        [BoolConditionalHide("OverrideReferenceTypeAndIDWithVariables", BoolConditionalHideType.BecomesHidden)]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor),
            typeof(UITypeEditor))]
        public string OverrideReferenceID
        {
            get { return _overrideRefID; }
            set
            {
                _overrideRefID = value;
                base.IsValid(true);
            }
        }

        /// <summary>
        /// Gates the process-viewer branch of Run; when false the viewer page properties are hidden
        /// and ignored.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(0)]
        [System.ComponentModel.Category("Process View")]
        public bool SelectProcessViewPage
        {
            get { return selectProcessViewPage; }
            set
            {
                selectProcessViewPage = value;
                base.IsValid(true);
            }
        }

        /// <summary>
        /// Chooses which of the two viewer page properties below Run reads: ProcessViewerPageID for
        /// Static, ProcessViewerPage for Variable.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(1)]
        [System.ComponentModel.Category("Process View")]
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(RadioButtonGroup))]
        [BoolConditionalHide("SelectProcessViewPage", BoolConditionalHideType.BecomesHidden)]
        public VariableSource VariableSource
        {
            get { return variableSource; }
            set { variableSource = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(2)]
        [System.ComponentModel.Category("Process View")]
        [VariableType(typeof(string))]
        [HideIfValueIs("VariableSource", VariableSource.Static)]
        [BoolConditionalHide("SelectProcessViewPage", BoolConditionalHideType.BecomesHidden)]
        public VariableOrValueDataType ProcessViewerPage
        {
            get { return processViewerPage; }
            set
            {
                processViewerPage = value;
                base.IsValid(true);
            }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(3)]
        [System.ComponentModel.Category("Process View")]
        [HideIfValueIs("VariableSource", VariableSource.Variable)]
        [Editor("LogicBase.Design.Ensemble.ProcessViewerEditor, LogicBase.Design", typeof(UITypeEditor))]
        [BoolConditionalHide("SelectProcessViewPage", BoolConditionalHideType.BecomesHidden)]
        public StringKVP<string> ProcessViewerPageID
        {
            get { return processViewerPageID; }
            set
            {
                processViewerPageID = value;
                base.IsValid(true);
            }
        }

        #region Status and Priority fields

        /// <summary>
        /// Values resolved against the run's IData: DoIt copies most of them onto the new report,
        /// Run sets Result, and UsersSessionId is used only when a new report id must be generated.
        /// </summary>
        private VariableOrValueDataType _Result;
        private VariableOrValueDataType _ModelUsed;
        private VariableOrValueDataType _Priority;
        private VariableOrValueDataType _PriorityColor;
        private VariableOrValueDataType _DescriptionText;
        private VariableOrValueDataType _ActionName;
        private VariableOrValueDataType _UsersSessionId;

        /// <summary>
        /// Run copies this onto the report DoIt builds, just before saving.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(6)]
        [DisplayName("Initial Status")]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(5)]
        [DisplayName("This Model Name")]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ModelUsed
        {
            get { return _ModelUsed; }
            set { _ModelUsed = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(3)]
        [DisplayName("Initial Priority")]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(4)]
        [DisplayName("Initial Display Color")]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType PriorityColor
        {
            get { return _PriorityColor; }
            set { _PriorityColor = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(1)]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType DescriptionText
        {
            get { return _DescriptionText; }
            set { _DescriptionText = value; }
        }

        [LogicBase.Core.PropertySheets.PropertyIndex(2)]
        [DisplayName("Response Action Text")]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ActionName
        {
            get { return _ActionName; }
            set { _ActionName = value; }
        }

        /// <summary>
        /// Passed to GetNextReportIdentity; read only when no report process id exists in the
        /// global variable yet.
        /// </summary>
        [LogicBase.Core.PropertySheets.PropertyIndex(0)]
        [Category("General")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType UsersSessionId
        {
            get { return _UsersSessionId; }
            set { _UsersSessionId = value; }
        }

        #endregion Status and Priority fields

        [Browsable(false)]
        public ProcessDataSavingMode DataSavingMode
        {
            // Fixed mode, not configurable; the component passes itself as the saving mode
            // provider to every save it makes.
            get { return (ProcessDataSavingMode)3; }
        }

        #endregion Configuration

        #region Behavior

        /// <summary>
        /// Order matters: permissions are saved first, then the existing process report may be
        /// updated, and the new report is built and saved last.
        /// </summary>
        public override void Run(
            IData data)
        {
            List<ReportLogProcessPermission> _permissions = new List<ReportLogProcessPermission>();

            if (EntryMethod == PermissionEntryMethod.Scripted)
            {
                // The cast throws if the named variable holds something other than a
                // ProcessPermissionHolder array.
                ProcessPermissionHolder[] holders = (ProcessPermissionHolder[])data[PermissionsArrayVariableName];
                foreach (ProcessPermissionHolder holder in holders)
                {
                    ReportLogProcessPermission permission = holder.Permission;
                    // Each scripted permission gets a new sequential GUID as its ID before it is
                    // added.
                    permission.ReportLogProcessPermissionID = GuidUtil.SequentialGuid().ToString();
                    _permissions.Add(permission);
                }
            }
            else
                _permissions.AddRange(Permissions);

            // Skips the gateway call entirely when neither entry method produced any permissions.
            if (!ArrayUtilities.IsEmpty(_permissions.ToArray()))
                SaveProcessPermissions(data, _permissions.ToArray(), this);

            if (SelectProcessViewPage)
            {
                //get process report
                LogProcessReport logProcess = ReportingServiceHelper.GetLogProcessFromIData();
                // Without a process report in the current data, the error is logged and Run
                // returns, so no new report is created either.
                if (logProcess == null)
                {
                    log.LogError(this, "Failed to initialize process report. logProcess is null.");
                    return;
                }

                switch (variableSource)
                {
                    case VariableSource.Static:
                        logProcess.ProcessViewerPageID = processViewerPageID.Value;
                        break;

                    case VariableSource.Variable:
                        logProcess.ProcessViewerPageID = ProcessViewerPage.GetString(data);
                        break;
                }

                // Passing false makes SaveProcessReport leave the report's permissions out of this
                // save; they were already appended above.
                SaveProcessReport(logProcess, data,
                    false,
                    this);
            }

            //this updated data
            LogProcessReport report = DoIt(data);
            // Result is set after DoIt because DoIt fills every other field of the new report.
            report.Result = (string)Result.GetValue(data);
            ReportDataSaveGateway.GetInstance().SaveData(report, data, this);
        }

        /// <summary>
        /// Builds a new LogProcessReport from project settings and the component's resolved values,
        /// and picks its report process id: the value already in the global variable, or a newly
        /// generated one that is also stored there.
        /// </summary>
        private LogProcessReport DoIt(IData data)
        {
            DataDefinitionCollection GlobalVariables =
                CurrentProjectHolder.GetInstance().Project.GlobalData.Data;

            LogProcessReport newReport = new LogProcessReport();
            // Every call creates a new report with its own sequential GUID, even when the report
            // process id is reused.
            newReport.ReportLogProcessID = GuidUtil.SequentialGuid().ToString();
            newReport.ProjectName = CurrentProjectHolder.GetInstance().Project.ProjectSetupData.Name;
            newReport.ProcessStarted = DateTime.Now;

            newReport.SessionID = SessionHelper.GetExecutionContextID();
            newReport.UrlOfProcess = (string)data["[ProjectProperties].BaseURLToProject"];
            newReport.ServiceID = CurrentProjectHolder.GetInstance().Project.ProjectSetupData.ServiceId;
            newReport.ModelInWhichComponentWasRun = (string)ModelUsed.GetValue(data);

            newReport.InputData = string.Empty;
            newReport.PriorityName = (string)Priority.GetValue(data);
            newReport.PriorityColor = (string)PriorityColor.GetValue(data);
            newReport.ScheduleCompleteDate = System.DateTime.Now;
            newReport.Description = (string)DescriptionText.GetValue(data);
            newReport.ProcessName = (string)ActionName.GetValue(data);

            // A new id is generated when the global variable is not defined in the project or when
            // its current value is null or empty.
            if (GlobalVariables[ForceProcessReportRecord._ReportProcessID] == null ||
                string.IsNullOrEmpty((string)data["[Global]." + ForceProcessReportRecord._ReportProcessID]))
            {
                ProjectData project = CurrentProjectHolder.GetInstance().Project.ProjectSetupData;

                Property padCharProp = project.FindDesignerProperty(ForceProcessReportRecord._PadChar);
                Property prefixProp = project.FindDesignerProperty(ForceProcessReportRecord._ProcessPrefix);
                Property padLengthProp = project.FindDesignerProperty(ForceProcessReportRecord._PadLength);

                // Without the pad length property no padding is done; int.Parse throws if the
                // property's value is not a whole number.
                int padLengthLimit = padLengthProp != null ? int.Parse(padLengthProp.PropertyValue) : 0;
                char padChar = '0';
                if (padCharProp != null)
                {
                    // An empty pad character value falls back to '0'; only the first character of
                    // a longer value is used.
                    var tempPadCharString = padCharProp.PropertyValue.Length > 0 ? padCharProp.PropertyValue : "0";
                    padChar = tempPadCharString[0];
                }
                else
                {
                    // if no pad char is specified, do not try to pad to the required length
                    padLengthLimit = 0;
                }
                string prefix = prefixProp != null ? prefixProp.PropertyValue : string.Empty;
                // The reporting storage gateway supplies the next numeric identity for this
                // prefix, using the user's session id.
                int reportId = ReportingServiceHelper.GetReportingStorageGatewayService(data).GetNextReportIdentity(UsersSessionId.GetValue<string>(data),
                    prefix);
                // The limit counts digits after the prefix, so the number's own length is
                // subtracted; with prefix "PR-", pad '0', limit 6 and id 42: 6 - 2 = 4, giving
                // "PR-000042".
                if (padLengthLimit > 0)
                    padLengthLimit -= reportId.ToString().Length;
                // A negative remainder is clamped to 0: limit 6 with id 1234567 gives -1, so no
                // padding is added and the result is "PR-1234567".
                string reportProcessIdString = string.Format("{0}{1}{2}", prefix,
                    string.Empty.PadLeft(padLengthLimit > 0 ? padLengthLimit : 0, padChar),
                    reportId);

                // Writing the id back to the global variable makes later reports in the same data
                // take the reuse branch below.
                data[String.Format("[{0}].{1}", "Global", ForceProcessReportRecord._ReportProcessID)] = reportProcessIdString;
                newReport.ReportProcessID = reportProcessIdString;
            }
            else
            {
                // Reuses the existing id so all reports in this data share one report process id.
                newReport.ReportProcessID = (string)data["[Global]." + ForceProcessReportRecord._ReportProcessID];
            }

            return newReport;
        }

        #endregion Behavior

        #region Persistence

        /// <summary>
        /// The keys written here are the names ReadFromStream looks up; renaming one on either side
        /// stops saved components from loading that value.
        /// </summary>
        public override void WriteToStream(
            ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("Result", Result);
            info.AddValue("ModelUsed", ModelUsed);
            info.AddValue("Priority", Priority);
            info.AddValue("PriorityColor", PriorityColor);
            info.AddValue("DescriptionText", DescriptionText);
            info.AddValue("ActionName", ActionName);
            info.AddValue("UsersSessionId", UsersSessionId);
            info.AddValue("EntryMethod", EntryMethod);
            info.AddValue("PermissionsArrayVariableName", PermissionsArrayVariableName);
            info.AddValue("Permissions", Permissions);
            info.AddValue("OverrideReferenceTypeAndIDWithVariables", OverrideReferenceTypeAndIDWithVariables);
            info.AddValue("OverrideReferenceType", OverrideReferenceType);
            info.AddValue("OverrideReferenceID", OverrideReferenceID);
            info.AddValue("SelectProcessViewPage", SelectProcessViewPage);
            info.AddValue("VariableSource", VariableSource);
            info.AddValue("ProcessViewerPage", ProcessViewerPage);
            info.AddValue("ProcessViewerPageID", ProcessViewerPageID);
        }

        /// <summary>
        /// Values are restored through the property setters, so the setters' IsValid calls also run
        /// while loading.
        /// </summary>
        public override void ReadFromStream(
            ObjectReadStream info)
        {
            base.ReadFromStream(info);
            Result = info.GetValue<VariableOrValueDataType>("Result");
            ModelUsed = info.GetValue<VariableOrValueDataType>("ModelUsed");
            Priority = info.GetValue<VariableOrValueDataType>("Priority");
            PriorityColor = info.GetValue<VariableOrValueDataType>("PriorityColor");
            DescriptionText = info.GetValue<VariableOrValueDataType>("DescriptionText");
            ActionName = info.GetValue<VariableOrValueDataType>("ActionName");
            UsersSessionId = info.GetValue<VariableOrValueDataType>("UsersSessionId");
            EntryMethod = info.GetValue<PermissionEntryMethod>("EntryMethod");
            PermissionsArrayVariableName = info.GetString("PermissionsArrayVariableName");
            Permissions = info.GetValue<ReportLogProcessPermission[]>("Permissions");
            OverrideReferenceTypeAndIDWithVariables = info.GetBoolean("OverrideReferenceTypeAndIDWithVariables");
            OverrideReferenceID = info.GetString("OverrideReferenceID");
            OverrideReferenceType = info.GetString("OverrideReferenceType");
            SelectProcessViewPage = info.GetBoolean("SelectProcessViewPage");
            VariableSource = info.GetValue<VariableSource>("VariableSource");
            ProcessViewerPage = info.GetValue<VariableOrValueDataType>("ProcessViewerPage");
            ProcessViewerPageID = info.GetValue<StringKVP<string>>("ProcessViewerPageID");
        }

        /// <summary>
        /// Gives every permission a new ID and the current session ID, then appends them to the
        /// stored set instead of replacing it.
        /// </summary>
        private static void SaveProcessPermissions(IData data,
           ReportLogProcessPermission[] _permissions, IProcessDataSavingModeProvider dataSavingModeProvider)
        {
            InitPermissions(_permissions);
            ReportDataSaveGateway.GetInstance().SaveEnsembleObject(data, _permissions, ContainerAction.Append, dataSavingModeProvider);
        }

        private static void InitPermissions(ReportLogProcessPermission[] _permissions)
        {
            // Read once so every permission in the batch gets the same session ID.
            string sessionId = ReportingServiceHelper.GetExecutionContextID();
            foreach (ReportLogProcessPermission permission in _permissions)
            {
                permission.ReportLogProcessPermissionID = GuidUtil.SequentialGuid().ToString();
                permission.SessionID = sessionId;
            }
        }

        /// <summary>
        /// Refreshes request details and execution order on the given report, saves it, and stores
        /// it back as the current process report in IData.
        /// </summary>
        private static void SaveProcessReport(LogProcessReport logProcess, IData data, bool savePermissions, IProcessDataSavingModeProvider dataSavingModeProvider)
        {
            logProcess = UpdateRequestData(logProcess);

            // Each save takes the next sequence number, recording the order in which report saves
            // happened.
            logProcess.ExecutionOrder = ReportingServiceHelper.GetNextSequence();

            if (savePermissions)
            {
                ReportDataSaveGateway.GetInstance().SaveData(logProcess, data, dataSavingModeProvider);
            }
            else
            {
                // Permissions are detached only for the save and then restored, so the stored
                // record leaves them out while the in-memory report keeps them.
                ReportLogProcessPermission[] savedPermissions = logProcess.Permissions;
                logProcess.Permissions = null;
                ReportDataSaveGateway.GetInstance().SaveData(logProcess, data, dataSavingModeProvider);
                logProcess.Permissions = savedPermissions;
            }

            // Storing the updated report keeps later lookups of the current process report in step
            // with what was saved.
            ReportingServiceHelper.SaveProcessReportInIData(logProcess);
        }

        /// <summary>
        /// Copies details of the current web request onto the report and returns the same object;
        /// any detail that cannot be read stays "Unknown".
        /// </summary>
        private static LogProcessReport UpdateRequestData(LogProcessReport data)
        {
            string languages = "Unknown";
            string userAgent = "Unknown";
            string platform = "Unknown";
            string referrer = "Unknown";
            string hostAddress = "Unknown";
            string hostName = "Unknown";
            string anonymousId = "Unknown";
            string logonUser = "Unknown";
            string isAuthenticated = "Unknown";
            string isSecure = "Unknown";
            string isLocal = "Unknown";
            // With no current HTTP context or request, for example outside a web request, every
            // field keeps the "Unknown" default.
            HttpContext current = HttpContext.Current;
            if (current != null && current.Request != null)
            {
                HttpRequest request = current.Request;
                if (request.UserLanguages != null)
                    languages = string.Join(",", request.UserLanguages);
                if (request.UserAgent != null)
                    userAgent = request.UserAgent;
                if (request.Browser != null)
                    platform = request.Browser.Platform;
                if (request.UrlReferrer != null)
                    referrer = request.UrlReferrer.AbsoluteUri;
                if (request.UserHostAddress != null)
                    hostAddress = request.UserHostAddress;
                if (request.UserHostName != null)
                    hostName = request.UserHostName;
                if (request.AnonymousID != null)
                    anonymousId = request.AnonymousID;
                if (request.LogonUserIdentity != null)
                    logonUser = request.LogonUserIdentity.Name;
                // These flags are stored as the strings "True" or "False".
                isAuthenticated = request.IsAuthenticated.ToString();
                isSecure = request.IsSecureConnection.ToString();
                isLocal = request.IsLocal.ToString();
            }
            data.LanguagePreference = languages;
            data.Browser = userAgent;
            data.Platform = platform;
            data.ReferralURL = referrer;
            data.UserHostAddress = hostAddress;
            data.UserHostName = hostName;
            data.AnonymousID = anonymousId;
            data.LogonUserIdentity = logonUser;
            data.IsAuthenticated = isAuthenticated;
            data.IsSecure = isSecure;
            data.IsLocal = isLocal;

            return data;
        }

        #endregion Persistence
    }
}
