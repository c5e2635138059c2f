/*
 * Clones a change request by calling the change management web service from a workflow step, then
 * stores the returned tracking ID, and optionally the process ID, in workflow data. The designer
 * sets the inputs as literal values or variable references, and each setter revalidates the
 * component. RunValidation reports inputs that are still unset, and GetAddedData declares the
 * output variable names the step will produce. WriteToStream and ReadFromStream save and restore
 * every field under fixed string keys. At execution, Run resolves each input against the current
 * data, builds a proxy with an optional security token, calls CloneChangeAndReturnPID and writes
 * the results back into the same data object.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using SD.Components.ServiceDeskChangeManagement;
using LogicBase.Core.Data.DataTypes.CompositeValueTypes;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Framework;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Security;



// Brareza Orchestration Component

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Component that clones a change request through the change management web service.
    /// </summary>
    [Serializable]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [ComponentCategory("ServiceDesk.Processconnectors")]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [BrarezaPublisher]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    public class CloneChangeComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {

        #region Input properties

        // Holds either a literal int or a variable reference, defaulting to the literal 10000. Run
        // resolves it and assigns the result to the proxy's Timeout before the call. The not-empty
        // rule attribute makes the designer flag the component while this is blank.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        /// <summary>
        /// Property grid item for Timeout
        /// </summary>
        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(int))]
        [Category("Others")]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            // Every setter in this region follows the same pattern: it replaces the field, then
            // calls IsValid(true) so the designer re-evaluates the component with the new value.
            set { _Timeout = value; IsValid(true); }
        }

        // All five skip-step flags are bool inputs that Run unboxes with a direct (bool) cast.
        // Each is then passed positionally to CloneChangeAndReturnPID, so the argument order in
        // Run must match the service signature.
        private VariableOrValueDataType _SkipStepScheduling = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for SkipStepScheduling
        /// </summary>
        [VariableType(typeof(bool))]
        [Category("inputs")]
        public VariableOrValueDataType SkipStepScheduling
        {
            get { return _SkipStepScheduling; }
            set { _SkipStepScheduling = value; IsValid(true); }
        }

        // The field name has a double underscore, but WriteToStream and ReadFromStream use the key
        // "_SkipStepCMApproval". The key string, not the field name, must stay stable for saved
        // components to reload.
        private VariableOrValueDataType __SkipStepCMApproval = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for SkipStepCMApproval
        /// </summary>
        [Category("inputs")]
        [VariableType(typeof(bool))]
        public VariableOrValueDataType SkipStepCMApproval
        {
            get { return __SkipStepCMApproval; }
            set { __SkipStepCMApproval = value; IsValid(true); }
        }

        // Same naming split as the CM approval flag: the field is __SkipStepCABApproval, while the
        // persisted key is "_SkipStepCABApproval".
        private VariableOrValueDataType __SkipStepCABApproval = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for SkipStepCABApproval
        /// </summary>
        [VariableType(typeof(bool))]
        [Category("inputs")]
        public VariableOrValueDataType SkipStepCABApproval
        {
            get { return __SkipStepCABApproval; }
            set { __SkipStepCABApproval = value; IsValid(true); }
        }

        private VariableOrValueDataType _SkipStepPlanning = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for SkipStepPlanning
        /// </summary>
        [VariableType(typeof(bool))]
        [Category("inputs")]
        public VariableOrValueDataType SkipStepPlanning
        {
            get { return _SkipStepPlanning; }
            set { _SkipStepPlanning = value; IsValid(true); }
        }

        private VariableOrValueDataType _SkipStepRiskAssessment = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for SkipStepRiskAssessment
        /// </summary>
        [Category("inputs")]
        [VariableType(typeof(bool))]
        public VariableOrValueDataType SkipStepRiskAssessment
        {
            get { return _SkipStepRiskAssessment; }
            set { _SkipStepRiskAssessment = value; IsValid(true); }
        }

        // Resolves at run time to a ChangeRequest, which is passed to the service as the new
        // request's data. Run logs whether it came back null but does not reject a null value.
        private VariableOrValueDataType _NewChangeRequest = new VariableOrValueDataType(typeof(ChangeRequest));
        /// <summary>
        /// Property grid item for NewChangeRequest
        /// </summary>
        [VariableType(typeof(ChangeRequest))]
        [Category("inputs")]
        public VariableOrValueDataType NewChangeRequest
        {
            get { return _NewChangeRequest; }
            set { _NewChangeRequest = value; IsValid(true); }
        }

        // Array builder whose items resolve to FileDataType. Run casts the resolved value to
        // FileDataType[] and forwards it unchanged as the attached files.
        private ArrayBuilderDataType _AttachedFiles = new ArrayBuilderDataType(typeof(FileDataType));
        /// <summary>
        /// Property grid item for AttachedFiles
        /// </summary>
        [Category("inputs")]
        [VariableType(typeof(FileDataType), true)]
        public ArrayBuilderDataType AttachedFiles
        {
            get { return _AttachedFiles; }
            set { _AttachedFiles = value; IsValid(true); }
        }

        // When this resolves to true, the service is asked to carry assets over from the change
        // being cloned. Run only forwards the flag.
        private VariableOrValueDataType _CopyAssetsFromOldRFC = new VariableOrValueDataType(typeof(bool));
        /// <summary>
        /// Property grid item for CopyAssetsFromOldRFC
        /// </summary>
        [VariableType(typeof(bool))]
        [Category("inputs")]
        public VariableOrValueDataType CopyAssetsFromOldRFC
        {
            get { return _CopyAssetsFromOldRFC; }
            set { _CopyAssetsFromOldRFC = value; IsValid(true); }
        }

        // Array builder of ReportProcessReference items. Run casts the result to
        // ReportProcessReference[] and sends it as the assets to attach to the new change.
        private ArrayBuilderDataType _AssetsToAddToThisRFC = new ArrayBuilderDataType(typeof(ReportProcessReference));
        /// <summary>
        /// Property grid item for AssetsToAddToThisRFC
        /// </summary>
        [VariableType(typeof(ReportProcessReference), true)]
        [Category("inputs")]
        public ArrayBuilderDataType AssetsToAddToThisRFC
        {
            get { return _AssetsToAddToThisRFC; }
            set { _AssetsToAddToThisRFC = value; IsValid(true); }
        }

        // Despite its category name, Run assigns the resolved string directly to the proxy's Url,
        // so it must be the full service address. The not-empty rule flags a blank value in the
        // designer.
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule]
        [Category("relative url")]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set { _Url = value; IsValid(true); }
        }

        // Optional. When it is not filled in, Run passes a null token to ProxyFactory.GetProxy;
        // otherwise it passes the resolved ProxySecurityToken.
        VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        [Category("Security")]
        [VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }


        #endregion

        #region Output properties

        // This holds the name of the output variable, not a value. Run stores the returned
        // WorkflowTrackingID under this name, and GetAddedData declares it as a string so later
        // steps can bind to it.
        private string _Result = "CloneChangeComponentResult";
        /// <summary>
        /// Property grid item for Result
        /// </summary>
      
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [Category("outputs")]
        [VariableType(typeof(string), false, true)]
        [StringNotEmptyRule()]
        public string Result
        {
            get { return _Result; }
            set { _Result = value; IsValid(true); }
        }

        // This switch controls three things. It decides whether GetAddedData declares
        // ProcessIDResult and whether Run writes the process ID. The BoolConditionalHide attribute
        // on ProcessIDResult also hides that property in the grid while this is false.
        bool _returnPID = false;
        /// <summary>
        /// Property grid item for returnPID
        /// </summary>
        [Category("outputs")]
        public bool ReturnProcessID
        {
            get { return _returnPID; }
            set { _returnPID = value; }
        }

        // The variable name that receives result.ProcessID. It is used only when ReturnProcessID
        // is true, and it defaults to "NewChangeProcessID".
        private string _ProcessIDResult = "NewChangeProcessID";
        /// <summary>
        /// Property grid item for ProcessIDResult
        /// </summary>
        [BoolConditionalHide("ReturnProcessID",BoolConditionalHideType.HIDE_IS_FALSE)]
        [Category("outputs")]
        [VariableType(typeof(string), false, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string ProcessIDResult
        {
            get { return _ProcessIDResult; }
            set { _ProcessIDResult = value; IsValid(true); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CloneChangeComponent()
        {
            // The default address is set only in design mode, so a component created at run time
            // keeps whatever Url is deserialized or assigned.
            if (DesignMode.IsInDesignMode)
            {
                Url.DefaultValue = "http://servicedesk.example/SD.ChangeManagement/ChangeManagement.asmx";
            }
        }

        #endregion

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>Reasons for component invalidity</returns>
        protected override InvalidReason[] RunValidation()
        {
            // Checks the skip flags for scheduling, planning and risk assessment, the change
            // request, the attached files, the copy-assets flag and the asset list, adding one
            // reason per input that is not filled in. The inputs not named here are not examined.
            InvalidReasonsList reasons = new InvalidReasonsList();

            if (!_SkipStepScheduling.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'SkipStepScheduling' must be filled in", "SkipStepScheduling"));

            if (!_SkipStepPlanning.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'SkipStepPlanning' must be filled in", "SkipStepPlanning"));

            if (!_SkipStepRiskAssessment.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'SkipStepRiskAssessment' must be filled in", "SkipStepRiskAssessment"));

            if (!_NewChangeRequest.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'NewChangeRequest' must be filled in", "NewChangeRequest"));

            if (!_AttachedFiles.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'AttachedFiles' must be filled in", "AttachedFiles"));

            if (!_CopyAssetsFromOldRFC.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'CopyAssetsFromOldRFC' must be filled in", "CopyAssetsFromOldRFC"));

            if (!_AssetsToAddToThisRFC.IsFilledIn())
                reasons.Add(new InvalidReason(this, "'AssetsToAddToThisRFC' must be filled in", "AssetsToAddToThisRFC"));

           

            // An empty array means none of the checked inputs failed.
            return reasons.GetInvalidReasons();
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            // The base class writes its own state first, and this method then adds the component's
            // fields to the same stream.
            base.WriteToStream(stream);

            // Each key string here must match the key read back in ReadFromStream exactly. A
            // renamed key silently leaves that field at its default on load.
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_SkipStepScheduling", _SkipStepScheduling);
            stream.AddValue("_SkipStepPlanning", _SkipStepPlanning);
            stream.AddValue("_SkipStepRiskAssessment", _SkipStepRiskAssessment);
            stream.AddValue("_SkipStepCABApproval", __SkipStepCABApproval);
            stream.AddValue("_SkipStepCMApproval", __SkipStepCMApproval);
            stream.AddValue("_NewChangeRequest", _NewChangeRequest);
            stream.AddValue("_AttachedFiles", _AttachedFiles);
            stream.AddValue("_CopyAssetsFromOldRFC", _CopyAssetsFromOldRFC);
            stream.AddValue("_AssetsToAddToThisRFC", _AssetsToAddToThisRFC);
            stream.AddValue("_returnPID", _returnPID);
            stream.AddValue("_ProcessIDResult", _ProcessIDResult);
            stream.AddValue("_securityToken", _securityToken);

        }


        public override void ReadFromStream(ObjectReadStream stream)
        {
            // The base class restores its own state before the component's fields are read.
            base.ReadFromStream(stream);

            // Url, Timeout and Result are read without a ContainsValue check, so every stream is
            // expected to hold them. Each remaining key is guarded. When a key is absent, the
            // field keeps its initializer value; for example, a missing "_returnPID" leaves
            // ReturnProcessID false, and a missing "_ProcessIDResult" leaves "NewChangeProcessID".
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            _Result = (string)stream.GetValue("_Result", typeof(string));
            if (stream.ContainsValue("_SkipStepScheduling")) _SkipStepScheduling = (VariableOrValueDataType)stream.GetValue("_SkipStepScheduling", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_returnPID")) _returnPID = stream.GetBoolean("_returnPID");
            if (stream.ContainsValue("_ProcessIDResult")) _ProcessIDResult = (string)stream.GetValue("_ProcessIDResult", typeof(string));
            if (stream.ContainsValue("_SkipStepPlanning")) _SkipStepPlanning = (VariableOrValueDataType)stream.GetValue("_SkipStepPlanning", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_SkipStepRiskAssessment")) _SkipStepRiskAssessment = (VariableOrValueDataType)stream.GetValue("_SkipStepRiskAssessment", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_SkipStepCABApproval")) __SkipStepCABApproval = (VariableOrValueDataType)stream.GetValue("_SkipStepCABApproval", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_SkipStepCMApproval")) __SkipStepCMApproval = (VariableOrValueDataType)stream.GetValue("_SkipStepCMApproval", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_NewChangeRequest")) _NewChangeRequest = (VariableOrValueDataType)stream.GetValue("_NewChangeRequest", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_AttachedFiles")) _AttachedFiles = (ArrayBuilderDataType)stream.GetValue("_AttachedFiles", typeof(ArrayBuilderDataType));
            if (stream.ContainsValue("_CopyAssetsFromOldRFC")) _CopyAssetsFromOldRFC = (VariableOrValueDataType)stream.GetValue("_CopyAssetsFromOldRFC", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_AssetsToAddToThisRFC")) _AssetsToAddToThisRFC = (ArrayBuilderDataType)stream.GetValue("_AssetsToAddToThisRFC", typeof(ArrayBuilderDataType));
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        // Declares the variables Run will add to the data so that later steps can reference them.
        // For example, with Result "CloneChangeComponentResult" and ReturnProcessID false it
        // returns one string definition. With ReturnProcessID true and ProcessIDResult
        // "NewChangeProcessID" it returns two.
        public DataDefinition[] GetAddedData()
        {
            System.Collections.Generic.List<DataDefinition> list = new System.Collections.Generic.List<DataDefinition>();

            // Add Result if set
            if ((Result != null) && (Result != ""))
            {
                list.Add(new DataDefinition(Result, typeof(string)));
            }

            // A process ID variable is declared only when the switch is on and a name is set,
            // which matches the condition under which Run writes it.
            if ((_returnPID)&&(!string.IsNullOrEmpty(_ProcessIDResult))) {
                list.Add(new DataDefinition(_ProcessIDResult, typeof(string)));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Runs the specified data.
        /// </summary>
        /// <param name="data">Data to run the component with.</param>
        public override void Run(IData data)
        {
            // The whole run sits inside one try block, so any failure is logged once by the catch
            // below and then propagated to the caller.
            try
            {
                // GetValue returns an object that is unboxed with (bool). A value that resolves to
                // null or to another type throws here, and the catch block below logs and rethrows
                // it.
                bool skipStepScheduling = (bool) SkipStepScheduling.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SkipStepScheduling", typeof(bool), skipStepScheduling));
                bool skipStepPlanning = (bool) SkipStepPlanning.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SkipStepPlanning", typeof(bool), skipStepPlanning));
                bool skipStepRiskAssessment = (bool) SkipStepRiskAssessment.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SkipStepRiskAssessment", typeof(bool), skipStepRiskAssessment));
                // Reference-typed inputs are cast rather than unboxed, so a null value passes
                // through. The debug branch logs the two cases with different messages.
                ChangeRequest newChangeRequest = (ChangeRequest)NewChangeRequest.GetValue(data);
                if (IsDebugEnabled)
                    if (newChangeRequest != null)
                        LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "NewChangeRequest", typeof(ChangeRequest), newChangeRequest));
                    else
                        LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "NewChangeRequest", typeof(ChangeRequest)));
                FileDataType[] attachedFiles = (FileDataType[]) AttachedFiles.GetValue(data);
                if (IsDebugEnabled)
                    if (attachedFiles != null)
                        LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AttachedFiles", typeof(FileDataType[]), attachedFiles));
                    else
                        LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AttachedFiles", typeof(FileDataType[])));
                bool copyAssetsFromOldRFC = (bool) CopyAssetsFromOldRFC.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "CopyAssetsFromOldRFC", typeof(bool), copyAssetsFromOldRFC));
                ReportProcessReference[] assetsToAddToThisRFC = (ReportProcessReference[]) AssetsToAddToThisRFC.GetValue(data);
                if (IsDebugEnabled)
                    if (assetsToAddToThisRFC != null)
                        LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AssetsToAddToThisRFC", typeof(ReportProcessReference[]), assetsToAddToThisRFC));
                    else
                        LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AssetsToAddToThisRFC", typeof(ReportProcessReference[])));


                // Retrieve the url
                string _url = (string)Url.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, "Url = " + _url);

                // Retrieve the timeout
                int _timeout = (int)Timeout.GetValue(data);
                if (IsDebugEnabled)
                    LogDebug(data, "Timeout = " + _timeout);

                // The token stays null unless the SecurityToken property has been filled in.
                // Resolving it only in that case avoids evaluating an empty input.
                ProxySecurityToken _currentToken = null;
                if (_securityToken.IsFilledIn()){
                    _currentToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }
                
                // The proxy comes from ProxyFactory with the optional token. Url and Timeout are
                // set on it afterwards, so they come from this component's inputs rather than from
                // any proxy default.
                ChangeManagement _changeProxy = (ChangeManagement)ProxyFactory.GetProxy(typeof(ChangeManagement), _currentToken);
                _changeProxy.Url = _url;
                _changeProxy.Timeout = _timeout;
                // The arguments are positional: the three skip flags, the change request, the
                // files, the copy flag and the assets come first. The CM and CAB approval flags
                // come last and are resolved inline, so their casts can throw at this point.
                TrackingIDAndProcessID result = _changeProxy.CloneChangeAndReturnPID(skipStepScheduling, skipStepPlanning, skipStepRiskAssessment, newChangeRequest, attachedFiles, copyAssetsFromOldRFC, assetsToAddToThisRFC, (bool)SkipStepCMApproval.GetValue(data), (bool)SkipStepCABApproval.GetValue(data));
                // A non-null result writes the tracking ID under the Result name and, if enabled,
                // the process ID under ProcessIDResult. Both names match what GetAddedData
                // declared.
                if (result != null)
                {
                    data[this.Result] = result.WorkflowTrackingID;
                    if (_returnPID) {
                        data[this._ProcessIDResult] = result.ProcessID;
                    }
                }
                else
                {
                    // A null reply is treated as a failure. The exception is logged here and then
                    // again by the catch block, which logs its message before rethrowing.
                    Exception _ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled)
                        LogError(data, _ex);
                    
                    throw _ex;
                }

                if (IsDebugEnabled)
                    LogDebug(data, "done!");
            }
            catch (Exception _ex)
            {
                
                
                // The catch logs only the exception message, not the full exception, and only when
                // error logging is enabled.
                if (IsErrorEnabled)
                    LogError(data, "Exception at Run method with message :"+ _ex.Message);
                // A bare throw rethrows the same exception with its original stack trace, so the
                // workflow engine sees the failure from the proxy call or a cast unchanged.
                throw;
            }



        }
    }
}
