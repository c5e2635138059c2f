/*
 * Runs a workflow step that reads six text inputs and a task ID from the running process data,
 * calls the Execute method of a KnowledgeBase web service proxy with them, and stores the returned
 * string in a process variable whose name is configured. It can also ask the same service for a
 * process ID tied to that result and store it in a second named variable. Each input has a usage
 * mode that drives both design-time validation in RunValidation and, in Run, whether the input's
 * value is used or replaced by null. WriteToStream and ReadFromStream persist the configuration
 * under matching string keys. GetAddedData declares to later steps the same variable names that
 * Run writes.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using System.Web.Services;
using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.Utilities;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Security;
using LogicBase.Components.LogicalCharts.Unidirectional;
using LogicBase.Core.Licensing;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Core.Links;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;

using SD.Components.ServiceDeskKBServices;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Licensing.New;
using LogicBase.Components.Default.Security;



namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Submits a new Knowledge Base KA
    /// </summary>
    [LogicBase.Core.Licensing.New.Attributes.ServiceContextAttribute("ServiceDesk")]
    [LogicBase.Core.ComponentCategory("ServiceDesk.ProcessConnectors")]
    [LogicBase.Core.PropertySheets.PropertyPageJoin("Params Usage", new string[] { "input params", "output params"})]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageOrder(new string[] {"Configuration", "Advanced", "Settings"})]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [Serializable]
    public class SubmitNewKnowledgeBaseRequest : AbstractSinglePathProcessComponent, IStorable, ISinglePathDataAdded
    {
        // Starts as the int 10000. Run casts its value to int and assigns it to the proxy's
        // Timeout before calling the service.
        VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), (int)10000);
        // Each of the six inputs below pairs a usage-mode field with a value field. Every usage
        // mode starts as EnterManually.
        WebParamUsageType _usage_Input_Title=WebParamUsageType.EnterManually;
        VariableOrValueDataType _Title = new VariableOrValueDataType(typeof(string)) ;
        // Unlike the six inputs around it, this one has no usage mode. It is never checked in
        // RunValidation and is always passed as the last argument of Execute. It is serialized
        // under the key "_fromTaskID", so that key has to stay the same in both stream methods.
        VariableOrValueDataType fromTaskID = new VariableOrValueDataType(typeof(string));
        WebParamUsageType _usage_Input_Source=WebParamUsageType.EnterManually;
        VariableOrValueDataType _Source = new VariableOrValueDataType(typeof(string)) ;
        WebParamUsageType _usage_Input_ReferenceType=WebParamUsageType.EnterManually;
        VariableOrValueDataType _ReferenceType = new VariableOrValueDataType(typeof(string)) ;
        WebParamUsageType _usage_Input_Submitter=WebParamUsageType.EnterManually;
        VariableOrValueDataType _Submitter = new VariableOrValueDataType(typeof(string)) ;
        WebParamUsageType _usage_Input_BodyText=WebParamUsageType.EnterManually;
        VariableOrValueDataType _BodyText = new VariableOrValueDataType(typeof(string)) ;
        WebParamUsageType _usage_Input_ReferenceID=WebParamUsageType.EnterManually;
        VariableOrValueDataType _ReferenceID = new VariableOrValueDataType(typeof(string)) ;
        // The service endpoint address, which Run assigns to the proxy's Url. The Url property
        // carries a not-empty rule.
        VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string)) ;
        // Optional. Run reads it only when it is filled in; otherwise a null token is handed to
        // ProxyFactory.
        VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // Holds the name of a process variable, not a value. Run writes the service's return value
        // into data under this name.
        string _Result = "SubmittDocumentIncidentsandResolutionsResult";
        // Off by default. When true, Run looks up a process ID after Execute, and GetAddedData
        // also declares ProcessIDResult.
        bool _returnPID = false;
        // Name of the process variable that receives the looked-up process ID when _returnPID is
        // true.
        string _ProcessIDResult = "NewIncidentProcessID";
        
        public SubmitNewKnowledgeBaseRequest() { }

        #region properties


        
        // The third VariableType argument is false here, as it is for the input properties. The
        // outputs Result and ProcessIDResult pass true instead.
        [LogicBase.Core.VariableType(typeof(int), false, false)]
        [Category("Others")]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout;}
            set { _Timeout = value; IsValid(true); }
        }
        
       // Radio-button choice of how Title is treated. Choosing Ignore hides the Title value
       // property (see its HideIfValueIs attribute), and Run then passes null for it.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("Title")]
       public WebParamUsageType Usage_Input_Title
        {
            get { return _usage_Input_Title;}
            set { _usage_Input_Title = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_Title", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType Title
        {
            get { return _Title;}
            set { _Title = value; IsValid(true); }
        }
       // No HideIfValueIs attribute and no usage property, so this input is always shown and
       // always evaluated in Run.
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [Category("inputs")]
        public VariableOrValueDataType FromTaskID
        {
            get { return fromTaskID; }
            set { fromTaskID = value; IsValid(true); }
        }       
       
        
       // Same usage pattern as Title. Ignore hides Source and makes Run send null in its place.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("Source")]
       public WebParamUsageType Usage_Input_Source
        {
            get { return _usage_Input_Source;}
            set { _usage_Input_Source = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_Source", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType Source
        {
            get { return _Source;}
            set { _Source = value; IsValid(true); }
        }
       
        
       // Usage mode for ReferenceType. It is checked in RunValidation, and Ignore makes Run send
       // null.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("ReferenceType")]
       public WebParamUsageType Usage_Input_ReferenceType
        {
            get { return _usage_Input_ReferenceType;}
            set { _usage_Input_ReferenceType = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_ReferenceType", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType ReferenceType
        {
            get { return _ReferenceType;}
            set { _ReferenceType = value; IsValid(true); }
        }
       
        
       // Usage mode for Submitter, following the same rules as the other inputs.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("Submitter")]
       public WebParamUsageType Usage_Input_Submitter
        {
            get { return _usage_Input_Submitter;}
            set { _usage_Input_Submitter = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_Submitter", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType Submitter
        {
            get { return _Submitter;}
            set { _Submitter = value; IsValid(true); }
        }
       
        
       // Usage mode for BodyText, following the same rules as the other inputs.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("BodyText")]
       public WebParamUsageType Usage_Input_BodyText
        {
            get { return _usage_Input_BodyText;}
            set { _usage_Input_BodyText = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_BodyText", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType BodyText
        {
            get { return _BodyText;}
            set { _BodyText = value; IsValid(true); }
        }
       
        
       // Usage mode for ReferenceID, the last of the six inputs that have a usage mode.
       [PropertyEditor(typeof(RadioButtonGroup))]
       [Category("input params")]
       [DisplayName("ReferenceID")]
       public WebParamUsageType Usage_Input_ReferenceID
        {
            get { return _usage_Input_ReferenceID;}
            set { _usage_Input_ReferenceID = value; IsValid(true); }
        }
       [LogicBase.Core.VariableType(typeof(string), false, false)]
       [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_ReferenceID", WebParamUsageType.Ignore)]
       [Category("inputs")]
        public VariableOrValueDataType ReferenceID
        {
            get { return _ReferenceID;}
            set { _ReferenceID = value; IsValid(true); }
        }
        

        // A value or variable evaluated in Run at execution time, so the address can come from
        // process data.
        [LogicBase.Core.VariableType(typeof(string), false, false)]
        [Category("relative url")]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Url
        { 
            get { return _Url; }
            set { _Url = value; IsValid(true); }
        }

        // Typed as ProxySecurityToken. There is no not-empty rule, because Run treats an empty
        // token as "no security".
        [LogicBase.Core.VariableType(typeof(ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }
        
       // Uses the variable-type editor and must not be an empty string. Run uses it as the key
       // into data.
       [LogicBase.Core.VariableType(typeof(string), false, true)]
       [Category("outputs")]
       [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
       [LogicBase.Framework.StringNotEmptyRule]
       public string Result
        {
            get { return _Result;}
            set { _Result = value; IsValid(true); }
        }
       
       // This setter does not call IsValid, unlike the other property setters. Its value also
       // controls the visibility of ProcessIDResult below.
       [Category("outputs")]
        public bool ReturnProcessID
        {
            get { return _returnPID; }
            set { _returnPID = value; }
        }
       
       // Hidden in the property sheet while ReturnProcessID is false. GetAddedData and Run ignore
       // it in that case too.
       [LogicBase.Core.VariableType(typeof(string), false, true)]
       [Category("outputs")]
       [BoolConditionalHide("ReturnProcessID", BoolConditionalHideType.HideIfPropertyIsFalse)]
       [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
        public string ProcessIDResult
        {
            get { return _ProcessIDResult;}
            set { _ProcessIDResult = value; IsValid(true); }
        }
        
        #endregion
        
        #region validation

        // Checks only the six inputs that have a usage mode. Each gets the same three-way check: a
        // filled-in value passes; an empty value with Required adds a reason at the default break
        // level; an empty value with EnterManually adds a reason at BreakLevel.NoCalculations. Any
        // other mode, such as Ignore, adds nothing. Example: Title empty and its usage set to
        // Required gives "'Title' must be filled in". Url, Timeout, FromTaskID, SecurityToken and
        // the outputs are not checked here.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();
            {
                // Each input's check sits in its own block so that the local variable name can be
                // reused. The variable holds the result of each successive test.
                bool localeVar = _Title.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_Title == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'Title' must be filled in", "Title"));
                    }
                    else
                    {
                        // Reached only when the value is empty and the mode is not Required.
                        // EnterManually is reported with the NoCalculations break level rather
                        // than the default.
                        localeVar = _usage_Input_Title == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'Title' is empty", BreakLevel.NoCalculations, "Title"));
                    }
                }
            }
            {
                // Same check for Source, with messages keyed to the "Source" property name.
                bool localeVar = _Source.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_Source == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'Source' must be filled in", "Source"));
                    }
                    else
                    {
                        localeVar = _usage_Input_Source == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'Source' is empty", BreakLevel.NoCalculations, "Source"));
                    }
                }
            }
            {
                // Same check for ReferenceType.
                bool localeVar = _ReferenceType.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_ReferenceType == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'ReferenceType' must be filled in", "ReferenceType"));
                    }
                    else
                    {
                        localeVar = _usage_Input_ReferenceType == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'ReferenceType' is empty", BreakLevel.NoCalculations, "ReferenceType"));
                    }
                }
            }
            {
                // Same check for Submitter.
                bool localeVar = _Submitter.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_Submitter == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'Submitter' must be filled in", "Submitter"));
                    }
                    else
                    {
                        localeVar = _usage_Input_Submitter == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'Submitter' is empty", BreakLevel.NoCalculations, "Submitter"));
                    }
                }
            }
            {
                // Same check for BodyText.
                bool localeVar = _BodyText.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_BodyText == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'BodyText' must be filled in", "BodyText"));
                    }
                    else
                    {
                        localeVar = _usage_Input_BodyText == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'BodyText' is empty", BreakLevel.NoCalculations, "BodyText"));
                    }
                }
            }
            {
                // Same check for ReferenceID.
                bool localeVar = _ReferenceID.IsFilledIn();
                if (!localeVar)
                {
                    localeVar = _usage_Input_ReferenceID == WebParamUsageType.Required;
                    if (localeVar)
                    {
                        reasons.Add(new InvalidReason(this, "'ReferenceID' must be filled in", "ReferenceID"));
                    }
                    else
                    {
                        localeVar = _usage_Input_ReferenceID == WebParamUsageType.EnterManually;
                        if (localeVar)
                            reasons.Add(new InvalidReason(this, "'ReferenceID' is empty", BreakLevel.NoCalculations, "ReferenceID"));
                    }
                }
            }
            // Returns every collected reason. When all six inputs are filled in, or empty only
            // under other modes, no reason is added.
            return reasons.GetInvalidReasons();
        }
        #endregion

        #region serialization
        
        // Writes the base state first, then every field under a string key. ReadFromStream looks
        // values up by these same keys, so renaming a key here without changing it there would
        // lose that setting on load.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            // Url, Timeout and Result are the keys that ReadFromStream reads without checking
            // ContainsValue first, so they must always be written.
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            
            // The remaining keys are read back only if present, so a stream that lacks them loads
            // the field defaults.
            stream.AddValue("_returnPID", _returnPID);
            stream.AddValue("_ProcessIDResult", _ProcessIDResult);
            stream.AddValue("_Result", _Result);
            
            stream.AddValue("_usage_Input_Title", _usage_Input_Title);
            stream.AddValue("_Title", _Title);
            
            stream.AddValue("_usage_Input_Source", _usage_Input_Source);
            stream.AddValue("_Source", _Source);
            
            stream.AddValue("_usage_Input_ReferenceType", _usage_Input_ReferenceType);
            stream.AddValue("_ReferenceType", _ReferenceType);
            
            stream.AddValue("_usage_Input_Submitter", _usage_Input_Submitter);
            stream.AddValue("_Submitter", _Submitter);
            
            stream.AddValue("_usage_Input_BodyText", _usage_Input_BodyText);
            stream.AddValue("_BodyText", _BodyText);
            
            stream.AddValue("_usage_Input_ReferenceID", _usage_Input_ReferenceID);
            stream.AddValue("_ReferenceID", _ReferenceID);
            
            // The key carries a leading underscore that the field name does not have.
            // ReadFromStream uses the same "_fromTaskID" key.
            stream.AddValue("_fromTaskID", fromTaskID);
            
            stream.AddValue("_securityToken", _securityToken);
        }
        // Restores the fields written by WriteToStream, after the base state. _Url, _Timeout and
        // _Result are read unconditionally. Every other key is guarded by ContainsValue, so when
        // it is missing the field keeps its initializer value (for example _returnPID false, usage
        // modes EnterManually, ProcessIDResult "NewIncidentProcessID").
        public override void ReadFromStream (ObjectReadStream  stream)
        {
            base .ReadFromStream (stream);          
            _Url = (VariableOrValueDataType)stream.GetValue("_Url",typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout",typeof(VariableOrValueDataType));
            _Result = (string)stream.GetValue("_Result",typeof(string));
            
            // Read with GetBoolean rather than the typed GetValue used for the other fields.
            if (stream.ContainsValue("_returnPID")) _returnPID = stream.GetBoolean("_returnPID" );
            if (stream.ContainsValue("_ProcessIDResult")) _ProcessIDResult = (string)stream.GetValue("_ProcessIDResult",typeof(string));
            
            // Usage modes are cast back to WebParamUsageType from the stored value.
            if (stream.ContainsValue("_usage_Input_Title")) _usage_Input_Title = (WebParamUsageType )stream.GetValue("_usage_Input_Title",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_Title")) _Title = (VariableOrValueDataType)stream.GetValue("_Title",typeof(VariableOrValueDataType));
            
            if (stream.ContainsValue("_usage_Input_Source")) _usage_Input_Source = (WebParamUsageType )stream.GetValue("_usage_Input_Source",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_Source")) _Source = (VariableOrValueDataType)stream.GetValue("_Source",typeof(VariableOrValueDataType));
            
            if (stream.ContainsValue("_usage_Input_ReferenceType")) _usage_Input_ReferenceType = (WebParamUsageType )stream.GetValue("_usage_Input_ReferenceType",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_ReferenceType")) _ReferenceType = (VariableOrValueDataType)stream.GetValue("_ReferenceType",typeof(VariableOrValueDataType));
            
            if (stream.ContainsValue("_usage_Input_Submitter")) _usage_Input_Submitter = (WebParamUsageType )stream.GetValue("_usage_Input_Submitter",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_Submitter")) _Submitter = (VariableOrValueDataType)stream.GetValue("_Submitter",typeof(VariableOrValueDataType));
            
            if (stream.ContainsValue("_usage_Input_BodyText")) _usage_Input_BodyText = (WebParamUsageType )stream.GetValue("_usage_Input_BodyText",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_BodyText")) _BodyText = (VariableOrValueDataType)stream.GetValue("_BodyText",typeof(VariableOrValueDataType));
            
            if (stream.ContainsValue("_usage_Input_ReferenceID")) _usage_Input_ReferenceID = (WebParamUsageType )stream.GetValue("_usage_Input_ReferenceID",typeof(WebParamUsageType ));
            if (stream.ContainsValue("_ReferenceID")) _ReferenceID = (VariableOrValueDataType)stream.GetValue("_ReferenceID",typeof(VariableOrValueDataType));
            
            
            // Uses the generic GetValue overload, which needs no cast.
            if (stream.ContainsValue("_fromTaskID")) fromTaskID = stream.GetValue<VariableOrValueDataType>("_fromTaskID");
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }
        #endregion
        
        #region ISinglePathDataAdded Members   
        
        // Declares the variables that Run writes, so that later steps can see them. Example: with
        // the default names and ReturnProcessID true, it returns two string definitions,
        // "SubmittDocumentIncidentsandResolutionsResult" and "NewIncidentProcessID". With
        // ReturnProcessID false, it returns only the first.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> vars = new List<DataDefinition>();
            // A null or empty Result name declares nothing. Run would still try to use that name
            // as a key.
            if ((Result != null) && (Result.ToString() != ""))
            {
                vars.Add(new DataDefinition(Result, typeof(string), false));
            }
            // The process-ID variable is declared only when the flag is set and a name is given,
            // the same condition under which Run writes it.
            if (_returnPID && !String.IsNullOrEmpty(_ProcessIDResult))
            {
                vars.Add(new DataDefinition(_ProcessIDResult, typeof(string), false)); 
            }
            // An empty array when neither output name applies.
            return vars.ToArray();
        }

        #endregion
        
        #region RunR
        
        
        // Evaluates every input against the process data, substitutes null for inputs whose usage
        // is Ignore, and logs each value when debug logging is on. It then builds the proxy, calls
        // Execute, and writes the result, plus the process ID if requested, back into data. Any
        // exception is logged and rethrown, so the step still fails.
        public override void Run(IData data)
        {                   
            try {
                // Stays null. It is the value given to any input whose usage mode is Ignore.
                object webparam = null;   

                // Each input's value is read before its usage mode is checked, so GetValue runs
                // even for an ignored input, whose value is then replaced.
                string title = (string)Title.GetValue(data);
                // Read without any usage check or debug log, and passed to Execute as the task ID.
                string taskID = (string)fromTaskID.GetValue(data);            

                // For non-ignored inputs the value is kept as evaluated, and it may be null. Debug
                // logging prints the value or the word NULL.
                if ( _usage_Input_Title != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (title != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Title", typeof(string), title)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Title", typeof(string))); 
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    // Ignored string inputs become null. That null is what Execute receives in
                    // this position.
                    title = (string)webparam; 
                }

                // Source follows the same evaluate-then-check pattern as Title.
                string source = (string)Source.GetValue(data);            

                if ( _usage_Input_Source != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (source != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Source", typeof(string), source)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Source", typeof(string))); 
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    source = (string)webparam; 
                }

                // ReferenceType follows the same pattern.
                string referenceType = (string)ReferenceType.GetValue(data);            

                if ( _usage_Input_ReferenceType != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (referenceType != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ReferenceType", typeof(string), referenceType)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ReferenceType", typeof(string))); 
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    referenceType = (string)webparam; 
                }

                // Submitter follows the same pattern.
                string submitter = (string)Submitter.GetValue(data);            

                if ( _usage_Input_Submitter != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (submitter != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Submitter", typeof(string), submitter)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Submitter", typeof(string))); 
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    submitter = (string)webparam; 
                }

                // BodyText follows the same pattern.
                string bodyText = (string)BodyText.GetValue(data);            

                if ( _usage_Input_BodyText != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (bodyText != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "BodyText", typeof(string), bodyText)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "BodyText", typeof(string))); 
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    bodyText = (string)webparam; 
                }

                // ReferenceID follows the same pattern.
                string referenceID = (string)ReferenceID.GetValue(data);            

                if ( _usage_Input_ReferenceID != WebParamUsageType.Ignore)
                {
                    if (base.IsDebugEnabled) { 
                        if (referenceID != null)
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ReferenceID", typeof(string), referenceID)); 
                        else
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ReferenceID", typeof(string)));  
                    }
                }
                else
                {
                    if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    referenceID = (string)webparam; 
                }
                // ************** CONFIG VARIABLES ****************
                string url = (string)Url.GetValue(data);
                // The address and timeout are logged only at debug level.
                if (base.IsDebugEnabled) { base.LogDebug(data, "Url = " + url); }
                // A direct cast. A value that is not an int throws here, and the catch block below
                // logs and rethrows it.
                int timeout = (int)Timeout.GetValue(data);
                if (base.IsDebugEnabled) { base.LogDebug(data, "Timeout = " + timeout); }
                
            
                
                // ************** PROXY WS_SECURITY CONSTRUCT ****************        
                ProxySecurityToken ProxyToken = null;
                // An empty token property leaves ProxyToken null, which is then passed to
                // ProxyFactory as the security provider.
                if (_securityToken.IsFilledIn())
                {
                    ProxyToken = (ProxySecurityToken)_securityToken.GetValue(data);                
                }
                // The proxy comes from ProxyFactory. Url and Timeout must be set on it before
                // Execute is called, which is why the next two lines come first.
                KnowledgeBase webService = (KnowledgeBase)ProxyFactory.GetProxy(typeof(KnowledgeBase), (IProxySecurityProvider)ProxyToken);
                webService.Url = url;
                webService.Timeout = timeout;
                
                // The argument order must match the service method: title, source, referenceType,
                // submitter, bodyText, referenceID, then taskID.
                string val = webService.Execute(title, source, referenceType, submitter, bodyText, referenceID,taskID);

                // A null return leaves the Result variable untouched in data rather than setting
                // it to null.
                if (val != null)
                {
                    data[Result] = val;
                }
                // The process-ID lookup uses the value Execute returned, even when that value is
                // null.
                if (_returnPID)
                {
                    string pid = webService.get_Global_ReportProcessID(val);
                    // Up to two retries, each after a 300 ms sleep, so at most three lookups and
                    // about 600 ms of waiting. Example: empty, empty, then "42" calls the service
                    // three times and keeps "42". If all three come back empty, the empty or null
                    // value is stored anyway.
                    for (int i = 0; i < 2; i++)
                    {
                        if (String.IsNullOrEmpty(pid))
                        {
                            System.Threading.Thread.Sleep(300);
                            pid = webService.get_Global_ReportProcessID(val);                            
                        }
                        else break;
                    }
                    // Written whenever _returnPID is true, even when no process ID was found.
                    data[ProcessIDResult] = pid;
                }
                if (base.IsDebugEnabled) { base.LogDebug(data, "done!"); }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The bare throw rethrows the same exception
                // so that the caller sees the failure.
                if (base.IsErrorEnabled) { base.LogError(data, "Exception at Run method with message :" + ex.Message); }
                throw;
            }
        }        
        #endregion
    }
}
