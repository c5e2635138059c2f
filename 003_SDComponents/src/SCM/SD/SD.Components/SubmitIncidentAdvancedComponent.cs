/*
 * Reads an incident, a primary contact and a set of optional lists from the running workflow's
 * data, sends them in one call to an incident management web service proxy, and writes the
 * returned tracking ID, and optionally the process ID, back into that data. Each input is held as
 * a variable-or-value or array-builder binding that Run resolves against the IData at run time.
 * Most setters re-run validation, and RunValidation enforces the two required inputs.
 * WriteToStream and ReadFromStream persist every binding under string keys that must stay in step.
 * GetAddedData declares the output variables that Run later fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using System.ComponentModel;
using System.Threading;
using LogicBase.Core;
using LogicBase.Core.Utilities;
using LogicBase.Core.Exceptions;
using LogicBase.Core.Logging;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Security;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Licensing.New;
using SD.Components.ServiceDeskIncidentManagement;
using LogicBase.Core.Networking;
using SD.DataTypesCore.Data.Common;
using Brareza.ServiceDesk.Data;
using LogicBase.Components.Default.Security;

namespace SD.Components.ServiceCalls
{
    [Serializable]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.ProcessConnectors")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageJoin("Directory Service", "Session")]
    public class SubmitIncidentAdvancedComponent : AbstractSinglePathProcessComponent, ISinglePathComponent, ISinglePathDataAdded
    {
        /// <summary>
        /// Optional location for the new incident; its setter does not call IsValid, and Run
        /// resolves it with GetValue directly instead of first checking IsFilledIn as it does for
        /// the other optional inputs.
        /// </summary>
        private VariableOrValueDataType _locationReference = new VariableOrValueDataType(typeof(ReportProcessReference));
        [Category("inputs")]
        [VariableType(typeof(ReportProcessReference))]
        public VariableOrValueDataType LocationReference
        {
            get { return _locationReference; }
            set { _locationReference = value; }
        }

        /// <summary>
        /// Run casts whatever this resolves to into int and assigns it straight to the proxy's
        /// Timeout, so a variable bound here must hold an int at run time or the cast throws inside
        /// Run.
        /// </summary>
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        //Proxy Timeout can be changed by setting this Property. Please provide the value in milliseconds.
        //The default Proxy timeout is 10 seconds.

        [VariableOrValueNotEmptyRule]
        [Category("Others")]
        [VariableType(typeof(int), false, false)]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set 
            { 
                _Timeout = value;
                // Calling IsValid(true) after storing the new binding makes the component recheck
                // its validity whenever the binding changes, as the other input setters do.
                IsValid(true);
            }
        }
        
        
        /// <summary>
        /// Required input: RunValidation adds an invalid reason when this binding is not filled in,
        /// and Run passes the resolved incident as the first argument of the service call.
        /// </summary>
        private VariableOrValueDataType _incident = new VariableOrValueDataType(typeof(ServiceDeskIncident));

        [VariableType(typeof(ServiceDeskIncident), false, false)]
        [Category("inputs")]
        
        public VariableOrValueDataType Incident
        {
            get { return _incident; }
            set { _incident = value; 
            IsValid(true);
            }
        }
        
        
        /// <summary>
        /// When this binding is not filled in, Run sends 0 as the minutes worked instead of
        /// resolving it.
        /// </summary>
        private VariableOrValueDataType _minutesWorked = new VariableOrValueDataType(typeof(int));
        [Category("inputs")]
        [VariableType(typeof(int), false, false)]
        public VariableOrValueDataType MinutesWorked
        {
            get { return _minutesWorked; }
            set 
            { 
                _minutesWorked = value;
                IsValid(true);
            }
            
        }
        /// <summary>
        /// Persisted under the key "_businessServices", which differs from the field name, so
        /// renaming either the field or the key in only one of WriteToStream and ReadFromStream
        /// breaks reading saved components.
        /// </summary>
        private ArrayBuilderDataType _businessService = new ArrayBuilderDataType(typeof(BusinessServiceSearchResult));
        [VariableType(typeof(BusinessServiceSearchResult), true, false)]
        [Category("inputs")]
        public ArrayBuilderDataType BusinessService
        {
            get { return _businessService; }
            set
            {
                _businessService = value;
                IsValid(true);
            }
        }
        
        /// <summary>
        /// Run resolves this list without an IsFilledIn check and casts the result to
        /// FileDataType[], unlike the other array inputs, which fall back to null when empty.
        /// </summary>
        private ArrayBuilderDataType _Attachments = new ArrayBuilderDataType(typeof(FileDataType));
        [Category("inputs")]
        [VariableType(typeof(LogicBase.Core.Data.DataTypes.FileDataType), true, false)]
        public ArrayBuilderDataType Attachments
        {
            get { return _Attachments; }
            set 
            { 
                _Attachments = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Free-text comments sent as a string array; Run passes null when the list is not filled
        /// in.
        /// </summary>
        private ArrayBuilderDataType _comments = new ArrayBuilderDataType(typeof(string));
        [VariableType(typeof(string), true, false)]
        [Category("inputs")]
        public ArrayBuilderDataType Comments
        {
            get { return _comments; }
            set
            {
                _comments = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Process references resolved to ReportProcessReference[] and passed as the process array
        /// argument; null when not filled in.
        /// </summary>
        private ArrayBuilderDataType _procReferences = new ArrayBuilderDataType(typeof(ReportProcessReference));
        [Category("inputs")]
        [VariableType(typeof(ReportProcessReference), true, false)]
        public ArrayBuilderDataType ProcessReferences
        {
            get { return _procReferences; }
            set
            {
                _procReferences = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Article IDs passed as strings; Run sends null when nothing is filled in.
        /// </summary>
        private ArrayBuilderDataType _relevantArticleIDs = new ArrayBuilderDataType(typeof(string));
        [VariableType(typeof(string), true, false)]
        [Category("inputs")]
        public ArrayBuilderDataType RelevantArticleIDs
        {
            get { return _relevantArticleIDs; }
            set
            {
                _relevantArticleIDs = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Classification categories passed as a string array; null when not filled in.
        /// </summary>
        private ArrayBuilderDataType _classicClassificationCategory = new ArrayBuilderDataType(typeof(string));
        [VariableType(typeof(string), true, false)]
        [Category("inputs")]
        public ArrayBuilderDataType ClassicClassificationCategory
        {
            get { return _classicClassificationCategory; }
            set
            {
                _classicClassificationCategory = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Resolved to AssignmentTarget[] and sent as the second argument of the service call; null
        /// when not filled in.
        /// </summary>
        private ArrayBuilderDataType _specificAssignments = new ArrayBuilderDataType(typeof(AssignmentTarget));
        [Category("inputs")]
        [VariableType(typeof(AssignmentTarget), true, false)]
        public ArrayBuilderDataType SpecificAssignments
        {
            get { return _specificAssignments; }
            set
            {
                _specificAssignments = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// This flag controls three things together: whether ProcessIDResult is shown in the
        /// editor, whether GetAddedData declares that variable, and whether Run writes the returned
        /// process ID. Its setter does not call IsValid.
        /// </summary>
        private bool _returnPID = false;
        [Category("outputs")]
        public bool ReturnProcessID
        {
            get
            {
                return _returnPID;
            }

            set
            {
                _returnPID = value;
            }
        }

        /// <summary>
        /// Name of the workflow variable that receives the process ID; it is written only when
        /// ReturnProcessID is true.
        /// </summary>
        private string _ProcessIDResult = "NewIncidentProcessID";
        [Category("outputs")]
        [BoolConditionalHide("ReturnProcessID", BoolConditionalHideType.HideByFalse)]
        [VariableType(typeof(string), false, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string ProcessIDResult
        {
            get { return _ProcessIDResult; }
            set
            {
                // Changing the output variable name re-runs validation, since GetAddedData
                // declares outputs from this name.
                _ProcessIDResult = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Required input: RunValidation reports it when not filled in, and Run sends it as the
        /// submitting contact argument.
        /// </summary>
        private VariableOrValueDataType _primaryContact = new VariableOrValueDataType(typeof(ReportProcessContact));
        [VariableType(typeof(ReportProcessContact), false, false)]
        [Category("inputs")]
        
        public VariableOrValueDataType PrimaryContact
        {
            get { return _primaryContact; }
            set
            {
                _primaryContact = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Extra contacts resolved to ReportProcessContact[]; null when the list is not filled in.
        /// </summary>
        private ArrayBuilderDataType _additionalContacts = new ArrayBuilderDataType(typeof(ReportProcessContact));
        [VariableType(typeof(ReportProcessContact), true, false)]
        [Category("inputs")]

        public ArrayBuilderDataType AdditionalContacts
        {
            get { return _additionalContacts; }
            set
            {
                _additionalContacts = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// The resolved string is assigned to the proxy's Url before the call, so it must resolve
        /// to a usable endpoint address.
        /// </summary>
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        [Category("relative url")]
        [VariableType(typeof(string), false, false)]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set { _Url = value; 
            IsValid(true);
            }
        }
        /// <summary>
        /// Optional token: when not filled in, Run passes null to ProxyFactory.GetProxy instead of
        /// resolving it.
        /// </summary>
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        [VariableType(typeof(ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; 
            IsValid(true);
            }
        }

        /// <summary>
        /// Name of the workflow variable that receives the workflow tracking ID returned by the
        /// service.
        /// </summary>
        private string _Result = "SubmitIncidentComponentResult";

        [StringNotEmptyRule]
        [VariableType(typeof(string), false, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [Category("outputs")]
        public string Result
        {
            get { return _Result; }
            set {_Result = value; 
            IsValid(true);
            }
        }
        #region Validation

        /// <summary>
        /// Covers only the two inputs that must be bound, the incident and the primary contact.
        /// Each failing check adds one reason that carries a message and a property label. When
        /// both are filled in, an empty set is returned.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();
            bool isInvalid = false;

            // The isInvalid variable is reused for each check; each check overwrites the previous
            // result, so it holds no combined state.
            isInvalid = !_incident.IsFilledIn();
            if (isInvalid)
            {
                reasons.Add(new InvalidReason(this, "'Incident' must be filled in", "Incident"));
            }

            isInvalid = !_primaryContact.IsFilledIn();
            if (isInvalid)
            {
                reasons.Add(new InvalidReason(this, "'PrimaryContact' must be filled in", "Primary Contact"));
            }

            return reasons.GetInvalidReasons();
        }

        #endregion
        /// <summary>
        /// Base state is written first, then each binding under a fixed key. These keys must match
        /// those read in ReadFromStream exactly, including "_Incident", "_businessServices" and
        /// "_locationRef", which differ from their field names.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            //Advanced Input Parameters
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_returnPID", _returnPID);
            stream.AddValue("_ProcessIDResult", _ProcessIDResult);
            //outputs
            stream.AddValue("_Result", _Result);
           
            //Input parameters for the proxy function
            stream.AddValue("_Incident", _incident);
            stream.AddValue("_Attachments", _Attachments);
            stream.AddValue("_securityToken", _securityToken);
            stream.AddValue("_primaryContact", _primaryContact);
            stream.AddValue("_minutesWorked", _minutesWorked);
            stream.AddValue("_businessServices", _businessService);
            stream.AddValue("_comments", _comments);
            stream.AddValue("_additionalContacts", _additionalContacts);
            stream.AddValue("_procReferences", _procReferences);
            stream.AddValue("_relevantArticleIDs", _relevantArticleIDs);
            stream.AddValue("_classicClassificationCategory", _classicClassificationCategory);
            stream.AddValue("_specificAssignments", _specificAssignments);
            stream.AddValue("_locationRef", _locationReference);
        }

        /// <summary>
        /// Base state is read first. Keys guarded by ContainsValue leave the field at its
        /// initializer when absent, so a stream without "_returnPID" or "_ProcessIDResult" yields
        /// false and "NewIncidentProcessID". The other keys are read without a check.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            //Advanced Input Parameters
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            _Result = (string)stream.GetValue("_Result", typeof(string));
          
            // Guarded read: if the key is missing, the flag keeps its default of false, so no
            // process ID output is declared or written.
            if (stream.ContainsValue("_returnPID"))
            {
                _returnPID = stream.GetBoolean("_returnPID"); 
            }

            if (stream.ContainsValue("_ProcessIDResult"))
            {
                _ProcessIDResult = (string)stream.GetValue("_ProcessIDResult", typeof(string));
            }
 
            
            // If the stream has no "_Incident" entry, the field keeps its empty initializer, and
            // RunValidation will then report the incident as not filled in.
            if (stream.ContainsValue("_Incident"))
            {
                _incident = (VariableOrValueDataType)stream.GetValue("_Incident", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_Attachments"))
            {
                 _Attachments = (ArrayBuilderDataType)stream.GetValue("_Attachments", typeof(ArrayBuilderDataType));
            }


            // Without a saved token the field stays an empty binding, so Run passes a null token
            // to the proxy factory.
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
            // These reads have no ContainsValue check, so they depend on the key being present in
            // every stream this method reads.
            _primaryContact = (VariableOrValueDataType)stream.GetValue("_primaryContact", typeof(VariableOrValueDataType));
            _minutesWorked = (VariableOrValueDataType)stream.GetValue("_minutesWorked", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_businessServices"))
            {
                _businessService = (ArrayBuilderDataType)stream.GetValue("_businessServices", typeof(ArrayBuilderDataType));
            }
            _comments = (ArrayBuilderDataType)stream.GetValue("_comments", typeof(ArrayBuilderDataType));
            _additionalContacts = (ArrayBuilderDataType)stream.GetValue("_additionalContacts", typeof(ArrayBuilderDataType));
            _procReferences = (ArrayBuilderDataType)stream.GetValue("_procReferences", typeof(ArrayBuilderDataType));
            _relevantArticleIDs = (ArrayBuilderDataType)stream.GetValue("_relevantArticleIDs", typeof(ArrayBuilderDataType));
            _classicClassificationCategory = (ArrayBuilderDataType)stream.GetValue("_classicClassificationCategory", typeof(ArrayBuilderDataType));
            _specificAssignments = (ArrayBuilderDataType)stream.GetValue("_specificAssignments", typeof(ArrayBuilderDataType));
            
            // Guarded like the other optional keys; when the key is absent, the location binding
            // stays empty.
            if (stream.ContainsValue("_locationRef"))
            {
                // Uses the generic GetValue overload, which needs no explicit cast, unlike the
                // other reads here.
                _locationReference = stream.GetValue<VariableOrValueDataType>("_locationRef");
            }
        }
        #region ISinglePathDataAdded Members

        /// <summary>
        /// Declares the string variables Run writes so they are known to the workflow. With
        /// ReturnProcessID true and the default names, this returns two definitions,
        /// "SubmitIncidentComponentResult" and "NewIncidentProcessID". With it false, only the
        /// first is returned.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> defs = new List<DataDefinition>();

            // An empty or null Result name adds no definition, although Run still writes to
            // data[Result].
            if ((Result != null) && (Result != ""))
            {
                defs.Add(new DataDefinition(Result, typeof(string), false));
            }

            // Process ID output is declared only when the flag is set and a variable name is
            // given, matching the condition Run uses before writing it.
            if (_returnPID && !String.IsNullOrEmpty(_ProcessIDResult))
            {
                defs.Add(new DataDefinition(_ProcessIDResult, typeof(string), false));
            }

            return defs.ToArray();
        }
        #endregion

        /// <summary>
        /// Resolves each input against the data, builds the proxy, makes one service call and
        /// stores the outputs. Any exception along the way is logged and rethrown.
        /// </summary>
        public override void Run(IData data)
        {
            //Input Parameters for proxy calls
            ServiceDeskIncident newIncident;
            //Attachments
            FileDataType[] attachments;

            ReportProcessContact additionalSubmittingContact;

            int minutesWorked;
            string[] comments;
            ReportProcessContact[] additionalContacts;
            ReportProcessReference[] procReferences;
            string[] relevantArticleIDs;
            string[] classicClassificationCategory;
            BusinessServiceSearchResult[] businessService;
            AssignmentTarget[] assignmentTargets;
            //holds the URL
            string Url;
            int Timeout;
            ProxySecurityToken securityToken;
            IncidentManagement client;
            ReportProcessReference locationRef;
            TrackingIDAndProcessID pid;

            try
            {
                // The incident is resolved without a null check. A null result is only logged here
                // and still passed to the service.
                newIncident = (ServiceDeskIncident)_incident.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    if (newIncident != null)
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value = {2}", "Incident",
                                          typeof(ServiceDeskIncident), newIncident));
                    }
                    else
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value is NULL", "Incident",
                                          typeof(ServiceDeskIncident)));
                    }
                }
               
                attachments = (FileDataType[])_Attachments.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    // string.Format uses ToString, so an array logs as its type name rather than
                    // its contents.
                    if (attachments != null)
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value = {2}", "Attachments",
                                          typeof(FileDataType[]), attachments));
                    }
                    else
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value is NULL", "Attachments",
                                          typeof(FileDataType[])));
                    }
                }
                // The primary contact is passed to the service as the submitting contact, so the
                // debug message labels it "SubmittingContact".
                additionalSubmittingContact = (ReportProcessContact)_primaryContact.GetValue(data);

                if (base.IsDebugEnabled)
                {
                    if (additionalSubmittingContact != null)
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value = {2}", "SubmittingContact",
                                          typeof(ReportProcessContact), additionalSubmittingContact));
                    }
                    else
                    {
                        LogDebug(data,
                            string.Format("Param {0} of type = {1} and value is NULL", "SubmittingContact",
                                          typeof(ReportProcessContact)));
                    }
                }

                // Each optional input is resolved only when its binding exists and is filled in.
                // Otherwise minutes default to 0 and arrays to null, so the service receives null
                // rather than an empty array.
                minutesWorked = (_minutesWorked != null && _minutesWorked.IsFilledIn()) ? ((int)_minutesWorked.GetValue(data)) : 0;
                comments = (_comments != null && _comments.IsFilledIn()) ? ((string[])_comments.GetValue(data)) : null;
                additionalContacts = (_additionalContacts != null && _additionalContacts.IsFilledIn()) ? ((ReportProcessContact[])_additionalContacts.GetValue(data)) : null;
                procReferences = (_procReferences != null && _procReferences.IsFilledIn()) ? ((ReportProcessReference[])_procReferences.GetValue(data)) : null;
                relevantArticleIDs = (_relevantArticleIDs != null && _relevantArticleIDs.IsFilledIn()) ? ((string[])_relevantArticleIDs.GetValue(data)) : null;
                classicClassificationCategory = (_classicClassificationCategory != null && _classicClassificationCategory.IsFilledIn()) ? ((string[])_classicClassificationCategory.GetValue(data)) : null;
                businessService = (_businessService != null && _businessService.IsFilledIn()) ? ((BusinessServiceSearchResult[]) _businessService.GetValue(data)) : null;
                assignmentTargets = (_specificAssignments != null && _specificAssignments.IsFilledIn()) ? ((AssignmentTarget[]) _specificAssignments.GetValue(data)) : null;


                // The URL is resolved and logged before the proxy is built.
                Url = (string)_Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data,
                        "Url = " + Url);
                }
                // Timeout is unboxed to int, so a non-int value throws here and is handled by the
                // catch below.
                Timeout = (int)_Timeout.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data,
                        "Timeout = " + Timeout);
                }


                // The token starts as null so that an unbound token still gives a defined argument
                // to GetProxy.
                securityToken = null;
                if (_securityToken.IsFilledIn())
                {
                    securityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                //Call Proxy Factory to get Proxy
                client = (IncidentManagement)ProxyFactory.GetProxy(typeof(IncidentManagement), securityToken);

                // URL and timeout are set on the proxy instance before the call. Without them the
                // call would use the proxy's own defaults.
                client.Url = Url;
                client.Timeout = Timeout;

                // No IsFilledIn check guards this value; whatever the binding resolves to is sent
                // as the location.
                locationRef = (ReportProcessReference)_locationReference.GetValue(data);

                // Arguments are positional, so their order must match the service method exactly.
                // The returned object carries both the workflow tracking ID and the process ID.
                pid = client.CreateIncidentAdvancedAndReturnPID(newIncident, //Incident (Required)
                    assignmentTargets, //AssignmentTargetArray            	
                    additionalSubmittingContact,//PrimaryContact (Required)
                    additionalContacts, //OtherContacts
                    minutesWorked, //MinutesWorked
                    comments, //CommentsArray
                    procReferences, //ProcessArray
                    relevantArticleIDs,//RelevantArticleIDArray
                    attachments, //AttachmentArray
                    classicClassificationCategory, //ClassicClassificationCategoryArray
                    businessService, //ServiceArray
                    locationRef//Location
                    );

                // If the service returns null, neither output variable is written, even though
                // GetAddedData has declared them.
                if (pid != null)
                {
                    data[Result] = pid.WorkflowTrackingID;
                }
                // The process ID is stored only when requested and a result came back, mirroring
                // the declaration condition in GetAddedData.
                if (_returnPID && pid != null)
                {
                    data[ProcessIDResult] = pid.ProcessID;
                }


                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The bare throw then rethrows the same
                // exception with its stack trace, so the caller sees the original failure.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
    }
}
