/*
 * Submits a ProblemTicket together with an optional array of ReportProcessContact entries through
 * the ProblemManagement proxy's SubmitNewProblemAndReturnPID call. It then stores the returned
 * workflow tracking ID and, if asked, the process ID in process variables. Configuration lives in
 * private fields exposed as property-sheet properties; RunValidation checks the Problem input,
 * WriteToStream and ReadFromStream persist the fields by key, and GetAddedData declares the output
 * variables. Run resolves each input against the process data, passes null for any input whose
 * usage is Ignored, builds the proxy with an optional security token, makes the call and writes
 * the outputs. The names held in Result and ProcessIDResult link what GetAddedData declares to
 * what Run writes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using Core = LogicBase.Core;
using Framework = LogicBase.Framework;

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Component that does a proxy call to the SubmitNewProblemAndReturnPID web service call
    /// </summary>
    [Serializable]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Directory Service", "Session")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [ComponentCategory("ServiceDesk.ProcessConnectors")]
    public class SubmitProblemManagementRequest : LogicBase.Core.AbstractSinglePathProcessComponent, LogicBase.Core.ISinglePathDataAdded
    {
        #region privates
        
        /// <summary>
        /// Timeout handed to proxy.Timeout in Run; defaults to 10000 and may come from an Int32
        /// variable instead of a fixed value.
        /// </summary>
        private Core.Data.DataTypes.VariableOrValueDataType _Timeout = new Core.Data.DataTypes.VariableOrValueDataType(typeof(int), 10000);

        /// <summary>
        /// How Problem is supplied, Variable by default; with Ignored, Run sends null and
        /// RunValidation skips the empty check.
        /// </summary>
        private Framework.WebParamUsageType _usage_Input_Problem = Framework.WebParamUsageType.Variable;
        private Core.Data.DataTypes.VariableOrValueDataType _Problem = new Core.Data.DataTypes.VariableOrValueDataType(typeof(Brareza.ServiceDesk.Data.ProblemTicket));

        /// <summary>
        /// Usage setting for the ProcessContacts input, shown under the display name
        /// ProcessContacts; with Ignored, Run sends a null array.
        /// </summary>
        private Framework.WebParamUsageType _usage_Input_SubmittingContact = Framework.WebParamUsageType.Variable;
        /// <summary>
        /// Builds the ReportProcessContact list; Run casts its resolved value to
        /// ReportProcessContact[] before passing it to the service.
        /// </summary>
        private Core.Data.DataTypes.ArrayBuilderDataType _processContacts = new Core.Data.DataTypes.ArrayBuilderDataType(typeof(Core.Ensemble.ReportingStorageGateway.ReportProcessContact));
        
        private Core.Data.DataTypes.VariableOrValueDataType _Url = new Core.Data.DataTypes.VariableOrValueDataType(typeof(string));

        /// <summary>
        /// Optional token; resolved only when filled in, otherwise null is passed to GetProxy.
        /// </summary>
        private Core.Data.DataTypes.VariableOrValueDataType _securityToken = new Core.Data.DataTypes.VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));

        /// <summary>
        /// Variable name that receives result.WorkflowTrackingID as a string.
        /// </summary>
        private string _Result = @"SubmitNewProblemComponentResult";

        /// <summary>
        /// When true, Run also writes result.ProcessID and GetAddedData declares the
        /// ProcessIDResult variable; false by default and when the key is missing from a saved
        /// stream.
        /// </summary>
        private bool _returnPID = false;
        /// <summary>
        /// Getter/setter to control whether we will return process ID to our datacontainer
        /// </summary>
        [Category("outputs")]
        public bool ReturnProcessID
        {
            get
            {
                return this._returnPID;
            }
            set
            {
                this._returnPID = value;
            }
        }

        /// <summary>
        /// Name of the variable for the process ID; Run and GetAddedData use it only while
        /// _returnPID is true.
        /// </summary>
        private string _ProcessIDResult = @"NewProblemProcessID";
        
        /// <summary>
        /// Saves process ID of the submitted problem.
        /// </summary>
        [Category("outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
        [LogicBase.Core.VariableType(typeof(string),false,true)]
        [LogicBase.Core.Utilities.PropertySheets.BoolConditionalHide("ReturnProcessID", LogicBase.Core.Utilities.PropertySheets.BoolConditionalHideType.NotTrueAny)]
        public string ProcessIDResult
        {
            get
            {
                return _ProcessIDResult;
            }
            set
            {
                _ProcessIDResult = value;
                IsValid(true);
            }
        }
        #endregion privates

        #region properties
        
        [Category("Others")]
        [LogicBase.Core.VariableType(typeof(Int32), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public Core.Data.DataTypes.VariableOrValueDataType Timeout
        {
            get
            {
                return _Timeout;
            }
            set
            {
                _Timeout = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Tells where the WebParam Problem comes from. Hide if ignored.
        /// </summary>
        [Category("input params")]
        [PropertyEditor(typeof(Core.Utilities.PropertySheets.RadioButtonGroup))]
        [DisplayName("Problem")]
        public Framework.WebParamUsageType Usage_Input_Problem
        {
            get
            {
                return _usage_Input_Problem;
            }
            set
            {
                _usage_Input_Problem = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// WebParam Problem.
        /// </summary>
        [Category("inputs")]
        [LogicBase.Core.VariableType(typeof(Brareza.ServiceDesk.Data.ProblemTicket),false,false)]
        [HideIfValueIs("Usage_Input_Problem", Framework.WebParamUsageType.Ignored)]
        public Core.Data.DataTypes.VariableOrValueDataType Problem
        {
            get
            {
                return _Problem;
            }
            set
            {
                _Problem = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Tells where the Array of ReportProcessContact comes from. Hide if ignored.
        /// </summary>
        [PropertyEditor(typeof(Core.Utilities.PropertySheets.RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("ProcessContacts")]
        public Framework.WebParamUsageType Usage_Input_SubmittingContact
        {
            get
            {
                return _usage_Input_SubmittingContact;
            }
            set
            {
                _usage_Input_SubmittingContact = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// List of ReportProcessContact 
        /// </summary>
        [Category("inputs")]
        [LogicBase.Core.VariableType(typeof(Core.Ensemble.ReportingStorageGateway.ReportProcessContact), true, false)]
        [HideIfValueIs("Usage_Input_SubmittingContact", Framework.WebParamUsageType.Ignored)]
        public Core.Data.DataTypes.ArrayBuilderDataType ProcessContacts
        {
            get
            {
                
                return _processContacts;
            }
            set
            {
                _processContacts = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// url to call
        /// </summary>
        [Category("relative url")]
        [LogicBase.Core.VariableType(typeof(string), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public Core.Data.DataTypes.VariableOrValueDataType Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }

        [Category("Security")]
        [LogicBase.Core.VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken))]
        public Core.Data.DataTypes.VariableOrValueDataType SecurityToken
        {
            get
            {
                return _securityToken;
            }
            set
            {
                _securityToken = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Typed as a string variable because Run stores the tracking ID as a string;
        /// StringNotEmptyRule keeps a name present.
        /// </summary>
        [Category("outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [LogicBase.Core.VariableType(typeof(string), false, true)]
        [Framework.StringNotEmptyRule]
        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Checks only Problem; ProcessContacts, Url and Timeout get no checks in this method. An
        /// empty Problem yields a plain reason for NotVariable usage, a Break-level reason for
        /// Variable usage, and nothing for Ignored usage.
        /// </summary>
        protected override Framework.InvalidReason[] RunValidation()
        {
            Framework.InvalidReasonsList invalidReasons = new Framework.InvalidReasonsList();

            if (!_Problem.IsFilledIn())
            {
                if (_usage_Input_Problem == Framework.WebParamUsageType.NotVariable)
                {
                    invalidReasons.Add(new Framework.InvalidReason(this, "'Problem' must be filled in", "Problem"));
                }
                else if (_usage_Input_Problem == Framework.WebParamUsageType.Variable)
                {
                    invalidReasons.Add(new Framework.InvalidReason(this, "'Problem' is empty", Framework.BreakLevel.Break, "Problem"));
                }
            }

            return invalidReasons.GetInvalidReasons();
        }

        /// <summary>
        /// Writes every configurable field under a string key, including _returnPID and
        /// _ProcessIDResult; the keys must match the ones ReadFromStream asks for.
        /// </summary>
        public override void WriteToStream(Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_Problem", _usage_Input_Problem);
            stream.AddValue("_Problem", _Problem);
            stream.AddValue("_usage_Input_SubmittingContact", _usage_Input_SubmittingContact);
            stream.AddValue("_processContacts", _processContacts);
            stream.AddValue("_returnPID", _returnPID);
            stream.AddValue("_ProcessIDResult", _ProcessIDResult);
            
            stream.AddValue("_securityToken", _securityToken);
        }
		
        public override void ReadFromStream(Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // _Url, _Timeout and _Result are read without checking ContainsValue, so the stream is
            // expected to carry them.
            _Url = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_Url", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            _Timeout = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_Timeout", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            _Result = (string)stream.GetValue("_Result", typeof(string));
            
            // The remaining keys are optional: when one is missing the field keeps its
            // initializer, e.g. _returnPID stays false and _ProcessIDResult stays
            // "NewProblemProcessID".
            if (stream.ContainsValue("_returnPID"))
            {
                _returnPID = stream.GetBoolean("_returnPID");
            }
            if (stream.ContainsValue("_ProcessIDResult"))
            {
                _ProcessIDResult = (string)stream.GetValue("_ProcessIDResult", typeof(string));
            }
            
            // Usage fields likewise fall back to Variable when their key is absent, and the inputs
            // keep their empty initial values.
            if (stream.ContainsValue("_usage_Input_Problem"))
            {
                _usage_Input_Problem = (Framework.WebParamUsageType)stream.GetValue("_usage_Input_Problem", typeof(Framework.WebParamUsageType));
            }
            if (stream.ContainsValue("_Problem"))
            {
                _Problem = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_Problem", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_SubmittingContact"))
            {
                _usage_Input_SubmittingContact = (Framework.WebParamUsageType)stream.GetValue("_usage_Input_SubmittingContact", typeof(Framework.WebParamUsageType));
            }
            if (stream.ContainsValue("_processContacts"))
            {
                _processContacts = (Core.Data.DataTypes.ArrayBuilderDataType)stream.GetValue("_processContacts", typeof(Core.Data.DataTypes.ArrayBuilderDataType));
            }
            if (stream.ContainsValue("_securityToken")) _securityToken = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_securityToken", typeof(Core.Data.DataTypes.VariableOrValueDataType));
        }
		
		#region ISinglePathDataAdded Members

        /// <summary>
        /// Declares up to two string outputs: Result when its name is non-empty, and
        /// ProcessIDResult only when _returnPID is set and that name is non-empty. Example:
        /// _returnPID true with the default names declares SubmitNewProblemComponentResult and
        /// NewProblemProcessID; _returnPID false declares only the first.
        /// </summary>
        public Core.Data.DataDefinition[] GetAddedData()
        {
            System.Collections.Generic.List<Core.Data.DataDefinition> result = new System.Collections.Generic.List<LogicBase.Core.Data.DataDefinition>();
            if (Result != null && Result != "")
            {
                // The tracking ID is declared as a single string, not an array.
                result.Add(new Core.Data.DataDefinition(Result, typeof(System.String), false));
            }
            if (this._returnPID && !string.IsNullOrEmpty(this._ProcessIDResult))
            {
                result.Add(new Core.Data.DataDefinition(this._ProcessIDResult, typeof(System.String), false));

            }
            return result.ToArray();
        }
		#endregion ISinglePathDataAdded Members
        #endregion methods

        /// <summary>
        /// Inputs are resolved in the order Problem, ProcessContacts, Url, Timeout and security
        /// token before the proxy is built; any exception is logged in the catch block and
        /// rethrown.
        /// </summary>
        public override void Run(Core.Data.IData data)
        {
            try
            {
                //** Input ** 
                object Problem = (Brareza.ServiceDesk.Data.ProblemTicket)this.Problem.GetValue(data);
                // Problem has already been resolved from data; for Ignored usage that value is
                // discarded in favour of null, otherwise it is only logged when debug is enabled.
                if (_usage_Input_Problem != Framework.WebParamUsageType.Ignored)
                {
                    if (IsDebugEnabled)
                    {
                        if (Problem != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Problem", typeof(Brareza.ServiceDesk.Data.ProblemTicket), Problem));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Problem", typeof(Brareza.ServiceDesk.Data.ProblemTicket)));
                        }
                    }
                }
                else
                {
                    // This throws only when the parameter type is a value type, since null cannot
                    // stand for one; otherwise null is sent in place of the Problem.
                    if (typeof(Brareza.ServiceDesk.Data.ProblemTicket).IsValueType) throw new System.Exception("ValueType webparam cannot be ignored");
                    Problem = (Brareza.ServiceDesk.Data.ProblemTicket)null;
                }
                
                //** Input ** 
                object ProcessContacts = (Core.Ensemble.ReportingStorageGateway.ReportProcessContact[])this.ProcessContacts.GetValue(data);

                // Same pattern for the contacts array: it is logged when debug is enabled, or
                // replaced with null for Ignored usage.
                if (_usage_Input_SubmittingContact != Framework.WebParamUsageType.Ignored)
                {
                    if (IsDebugEnabled)
                    {
                        if (ProcessContacts != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ProcessContacts", typeof(Core.Ensemble.ReportingStorageGateway.ReportProcessContact), ProcessContacts));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ProcessContacts", typeof(Core.Ensemble.ReportingStorageGateway.ReportProcessContact)));
                        }
                    }
                }
                else
                {
                    if (typeof(Core.Ensemble.ReportingStorageGateway.ReportProcessContact).IsValueType) throw new System.Exception("ValueType webparam cannot be ignored");
                    ProcessContacts = (Core.Ensemble.ReportingStorageGateway.ReportProcessContact[])null;
                }
                
                //** Input ** 
                string Url = (string)this.Url.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Url = " + Url);
				
                //** Input
                int Timeout  = (int)this.Timeout.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Timeout = " + Timeout);
                
                LogicBase.Components.Default.Security.ProxySecurityToken securityToken = null;
                // An unset token is not resolved and stays null for GetProxy.
                if (_securityToken.IsFilledIn())
                {
                    securityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);
                }

                //** Body	
                SD.Components.ServiceDeskProblemManagement.ProblemManagement proxy = (SD.Components.ServiceDeskProblemManagement.ProblemManagement)
                    LogicBase.Core.Utilities.ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskProblemManagement.ProblemManagement), securityToken);
                
                // Url and Timeout go on the proxy before the submit call so they apply to this
                // request.
                proxy.Url = Url;
                
                proxy.Timeout = Timeout;
                
                //** Result (handling)
                SD.Components.ServiceDeskProblemManagement.TrackingIDAndProcessID result = proxy.SubmitNewProblemAndReturnPID(
                    (Brareza.ServiceDesk.Data.ProblemTicket)Problem,
                    (LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[])ProcessContacts
                    );
                
                // A non-null result has its WorkflowTrackingID stored under the Result name; a
                // null result leaves that variable unwritten.
                if (result != null) {
                    data[Result] = (string)result.WorkflowTrackingID;
                }
                // The process ID is written under ProcessIDResult only when ReturnProcessID is on,
                // matching what GetAddedData declares.
                if (this._returnPID)
                {
                    data[ProcessIDResult] = result.ProcessID;
                }
                
                if (IsDebugEnabled) LogDebug(data, "done!");
                
            }
            catch (Exception ex)
            {
                // Logs the message and rethrows with throw;, which keeps the original stack trace
                // for the caller.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
    }
}
