/*
 * Calls the GetAllHardwareTypes operation of the ServiceDeskDataServices web service proxy as a
 * workflow step, passing seven string search filters, and stores the returned
 * AllHardwareSearchResult array in a workflow variable whose name the designer chooses. Each
 * filter pairs a usage setting (Literal, Variable or Ignored) with a value that is either a
 * literal or a variable reference. The designer's settings sit in private fields that
 * RunValidation checks, WriteToStream and ReadFromStream persist under matching keys, and
 * GetAddedData uses to declare the output variable. At run time, Run resolves every setting
 * against the current IData, configures a proxy and writes the reply back into the same IData.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Components.Default.Security;
using SD.Components.ServiceDeskDataServices;

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// The PropertyPageJoin attributes merge the property Category names used below into tabbed
    /// pages. For example, "inputs", "outputs", "relative url" and "headers" all appear on the
    /// Configuration page, and the per-input usage radio buttons ("input params") appear on Params
    /// Usage. The base class supplies the Run entry point, and ISinglePathDataAdded lets the
    /// designer see the variable that Run creates.
    /// </summary>
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.DataServices")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Directory Service", "Session")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    public class GetAllHardwareTypesComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
         
        /// <summary>
        /// Holds an int typed value that starts at 10000. Run unboxes it and assigns it unchanged
        /// to the proxy's Timeout.
        /// </summary>
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        /// <summary>
        /// Each search filter is stored as a usage field plus a value field. Every usage field
        /// starts at Variable, so on a fresh component RunValidation reports each empty filter at
        /// the Connectivity level until the filter is bound or its usage is changed.
        /// </summary>
        private WebParamUsageType _usage_Input_AssetType = WebParamUsageType.Variable;
        private VariableOrValueDataType _AssetType = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_Catalog = WebParamUsageType.Variable;
        private VariableOrValueDataType _Catalog = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_ItemName = WebParamUsageType.Variable;
        private VariableOrValueDataType _ItemName = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_Manufacturer = WebParamUsageType.Variable;
        private VariableOrValueDataType _Manufacturer = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_Model = WebParamUsageType.Variable;
        private VariableOrValueDataType _Model = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_PartNumber = WebParamUsageType.Variable;
        private VariableOrValueDataType _PartNumber = new VariableOrValueDataType(typeof(string));
        private WebParamUsageType _usage_Input_Status = WebParamUsageType.Variable;
        private VariableOrValueDataType _Status = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// Has no default value outside design mode. The constructor fills in a default only while
        /// the designer is running, so at run time the URL comes from the persisted settings or
        /// from a variable.
        /// </summary>
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// Optional. Run resolves this value only when it is filled in; otherwise a null token goes
        /// to ProxyFactory.
        /// </summary>
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        /// <summary>
        /// When false, a null reply from the service makes Run throw instead of leaving the output
        /// variable unset.
        /// </summary>
        private bool _canReturnNull = false;
        /// <summary>
        /// Holds the name of the output variable, not the data itself. GetAddedData declares a
        /// variable under this name, and Run writes the service reply to data under it.
        /// </summary>
        private string _Result = "GetAllHardwareTypesComponentResult";
        public GetAllHardwareTypesComponent()
        	: base()
        {
            // The default URL is applied only to components created in the designer. Components
            // loaded at run time rely on ReadFromStream to set Url.
            if (DesignMode.IsInDesignMode)
            {
    Url.DefaultValue = "http://localhost/SD.DataServices/ServiceDeskDataServices.asmx";

            }

        }
         /// <summary>
         /// Resolved against IData in Run and cast to int there, which is why the VariableType
         /// attribute restricts the value to int.
         /// </summary>
         [Category("Others")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(int), false, false)]
        public VariableOrValueDataType Timeout
        {
            
            get { return _Timeout; }
            set {_Timeout = value;IsValid(true); }
        }
        /// <summary>
        /// Selects how the AssetType filter is supplied. Changing it affects three places: whether
        /// the AssetType editor is shown, which message RunValidation adds for an empty value, and
        /// whether Run sends the value or null.
        /// </summary>
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("AssetType")]
        public WebParamUsageType Usage_Input_AssetType
        {
            get { return _usage_Input_AssetType; }
            set { _usage_Input_AssetType = value; IsValid(true); }
        }
        
        /// <summary>
        /// Hides the value editor when the matching usage is Ignored. In that case Run discards
        /// whatever value was entered, so an editor would serve no purpose.
        /// </summary>
        [HideIfValueIs("Usage_Input_AssetType", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType AssetType
        {
            get { return _AssetType; }
            set { _AssetType = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("Catalog")]
        public WebParamUsageType Usage_Input_Catalog
        {
            get { return _usage_Input_Catalog; }
            set { _usage_Input_Catalog = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_Catalog", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType Catalog
        {
            get { return _Catalog; }
            set { _Catalog = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("ItemName")]
        public WebParamUsageType Usage_Input_ItemName
        {
            get { return _usage_Input_ItemName; }
            set { _usage_Input_ItemName = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_ItemName", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("Manufacturer")]
        public WebParamUsageType Usage_Input_Manufacturer
        {
            get { return _usage_Input_Manufacturer; }
            set { _usage_Input_Manufacturer = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_Manufacturer", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("Model")]
        public WebParamUsageType Usage_Input_Model
        {
            get { return _usage_Input_Model; }
            set { _usage_Input_Model = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_Model", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType Model
        {
            get { return _Model; }
            set { _Model = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("PartNumber")]
        public WebParamUsageType Usage_Input_PartNumber
        {
            get { return _usage_Input_PartNumber; }
            set { _usage_Input_PartNumber = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_PartNumber", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType PartNumber
        {
            get { return _PartNumber; }
            set { _PartNumber = value; IsValid(true); }
        }
        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("Status")]
        public WebParamUsageType Usage_Input_Status
        {
            get { return _usage_Input_Status; }
            set { _usage_Input_Status = value; IsValid(true); }
        }
        
        [HideIfValueIs("Usage_Input_Status", WebParamUsageType.Ignored)]
          [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType Status
        {
            get { return _Status; }
            set { _Status = value; IsValid(true); }
        }
         /// <summary>
         /// The endpoint address of the web service. It is resolved from IData on every run, so
         /// when it is bound to a variable, different runs of the same component can reach
         /// different servers.
         /// </summary>
         [Category("relative url")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string), false, false)]
        public VariableOrValueDataType Url
        {
            
            get { return _Url; }
            set {_Url = value;IsValid(true); }
        }
        /// <summary>
        /// Carries no not-empty rule because the token is optional. Run checks IsFilledIn before
        /// resolving it.
        /// </summary>
        [VariableType(typeof(ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }
        /// <summary>
        /// PropertyIndex(0) puts this flag first under outputs. GetAddedData passes it into the
        /// declared variable's definition, and Run reads it when the service returns null.
        /// </summary>
        [Category("outputs")]
        [PropertyIndex(0)]
        public bool CanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; IsValid(true); }
        }
        /// <summary>
        /// The string entered here becomes both the declared variable name in GetAddedData and the
        /// key that Run writes the AllHardwareSearchResult array under.
        /// </summary>
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("outputs")]
        [VariableType(typeof(SD.DataTypesCore.Data.Common.AllHardwareSearchResult), true, true)][StringNotEmptyRule]
        public string Result
        {
            get { return _Result; }
            set { _Result = value; IsValid(true); }
        }
        /// <summary>
        /// Checks only the seven search filters. For each filter that is not filled in, Literal
        /// usage adds a plain reason, Variable usage adds a reason at BreakLevel.Connectivity, and
        /// Ignored adds nothing.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList result = new InvalidReasonsList() ;
            // For example, with AssetType empty and usage Literal, the reason "'AssetType' must be
            // filled in" is added for the AssetType property. With usage Variable, the text
            // becomes "'AssetType' is empty" at the Connectivity level. With usage Ignored, no
            // reason is added.
            if (!_AssetType.IsFilledIn() ) {
            	if (_usage_Input_AssetType == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'AssetType' must be filled in", new string[] { "AssetType" }));
                
            	else if (_usage_Input_AssetType == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'AssetType' is empty", BreakLevel.Connectivity, new string[] { "AssetType" }));
            }
              
            
            // Catalog follows the same three-way rule as AssetType, and so do each of the
            // remaining filters below.
            if (!_Catalog.IsFilledIn() ) {
            	if (_usage_Input_Catalog == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'Catalog' must be filled in", new string[] { "Catalog" }));
                
            	else if (_usage_Input_Catalog == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'Catalog' is empty", BreakLevel.Connectivity, new string[] { "Catalog" }));
            }
              
            
            if (!_ItemName.IsFilledIn() ) {
            	if (_usage_Input_ItemName == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'ItemName' must be filled in", new string[] { "ItemName" }));
                
            	else if (_usage_Input_ItemName == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'ItemName' is empty", BreakLevel.Connectivity, new string[] { "ItemName" }));
            }
              
            
            if (!_Manufacturer.IsFilledIn() ) {
            	if (_usage_Input_Manufacturer == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'Manufacturer' must be filled in", new string[] { "Manufacturer" }));
                
            	else if (_usage_Input_Manufacturer == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'Manufacturer' is empty", BreakLevel.Connectivity, new string[] { "Manufacturer" }));
            }
              
            
            if (!_Model.IsFilledIn() ) {
            	if (_usage_Input_Model == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'Model' must be filled in", new string[] { "Model" }));
                
            	else if (_usage_Input_Model == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'Model' is empty", BreakLevel.Connectivity, new string[] { "Model" }));
            }
              
            
            if (!_PartNumber.IsFilledIn() ) {
            	if (_usage_Input_PartNumber == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'PartNumber' must be filled in", new string[] { "PartNumber" }));
                
            	else if (_usage_Input_PartNumber == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'PartNumber' is empty", BreakLevel.Connectivity, new string[] { "PartNumber" }));
            }
              
            
            if (!_Status.IsFilledIn() ) {
            	if (_usage_Input_Status == WebParamUsageType.Literal)
            		
            		result.Add(new InvalidReason(this, "'Status' must be filled in", new string[] { "Status" }));
                
            	else if (_usage_Input_Status == WebParamUsageType.Variable)
            		result.Add(new InvalidReason(this, "'Status' is empty", BreakLevel.Connectivity, new string[] { "Status" }));
            }
              
            
              
            
            
            // Returns the reasons collected across all seven filters. Several filters can be
            // reported together in a single result.
            return result.GetInvalidReasons();


        }        public override void WriteToStream(ObjectWriteStream stream)
        {
            // The base state is written first, and ReadFromStream reads it first as well. Every
            // key below is the field's own name, and ReadFromStream must use the identical string
            // to find the value.
            base.WriteToStream(stream);

            // Url, Timeout, CanReturnNull and Result are written before the filter pairs. Each
            // filter is written as its usage followed by its value.
            stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			stream.AddValue("_usage_Input_AssetType", _usage_Input_AssetType);
			stream.AddValue("_AssetType", _AssetType);
			stream.AddValue("_usage_Input_Catalog", _usage_Input_Catalog);
			stream.AddValue("_Catalog", _Catalog);
			stream.AddValue("_usage_Input_ItemName", _usage_Input_ItemName);
			stream.AddValue("_ItemName", _ItemName);
			stream.AddValue("_usage_Input_Manufacturer", _usage_Input_Manufacturer);
			stream.AddValue("_Manufacturer", _Manufacturer);
			stream.AddValue("_usage_Input_Model", _usage_Input_Model);
			stream.AddValue("_Model", _Model);
			stream.AddValue("_usage_Input_PartNumber", _usage_Input_PartNumber);
			stream.AddValue("_PartNumber", _PartNumber);
			stream.AddValue("_usage_Input_Status", _usage_Input_Status);
			stream.AddValue("_Status", _Status);
			// Written last. ReadFromStream also treats this entry as optional.
			stream.AddValue("_securityToken", _securityToken);
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            // Reads the base state first, matching the order used in WriteToStream.
            base.ReadFromStream(stream);

            // Url and Timeout are read without a ContainsValue check, so the stream is expected to
            // hold both.
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			// When the stream lacks this key, the flag keeps its field default of false.
			if (stream.ContainsValue("_canReturnNull"))
				_canReturnNull = stream.GetBoolean("_canReturnNull");
			// Also read without a check. The stored string replaces the default variable name.
			_Result = (string)stream.GetValue("_Result", typeof(string));
			// Every filter key is guarded by ContainsValue. When a key is absent, the field keeps
			// its initializer value: Variable for the usage and an empty string-typed value for
			// the input.
			if (stream.ContainsValue("_usage_Input_AssetType")) {
				_usage_Input_AssetType = (WebParamUsageType)stream.GetValue("_usage_Input_AssetType", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_AssetType")) {
				_AssetType = (VariableOrValueDataType)stream.GetValue("_AssetType", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_Catalog")) {
				_usage_Input_Catalog = (WebParamUsageType)stream.GetValue("_usage_Input_Catalog", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Catalog")) {
				_Catalog = (VariableOrValueDataType)stream.GetValue("_Catalog", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_ItemName")) {
				_usage_Input_ItemName = (WebParamUsageType)stream.GetValue("_usage_Input_ItemName", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_ItemName")) {
				_ItemName = (VariableOrValueDataType)stream.GetValue("_ItemName", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_Manufacturer")) {
				_usage_Input_Manufacturer = (WebParamUsageType)stream.GetValue("_usage_Input_Manufacturer", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Manufacturer")) {
				_Manufacturer = (VariableOrValueDataType)stream.GetValue("_Manufacturer", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_Model")) {
				_usage_Input_Model = (WebParamUsageType)stream.GetValue("_usage_Input_Model", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Model")) {
				_Model = (VariableOrValueDataType)stream.GetValue("_Model", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_PartNumber")) {
				_usage_Input_PartNumber = (WebParamUsageType)stream.GetValue("_usage_Input_PartNumber", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_PartNumber")) {
				_PartNumber = (VariableOrValueDataType)stream.GetValue("_PartNumber", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_Status")) {
				_usage_Input_Status = (WebParamUsageType)stream.GetValue("_usage_Input_Status", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Status")) {
				_Status = (VariableOrValueDataType)stream.GetValue("_Status", typeof(VariableOrValueDataType));
			}
			// When the stream has no token entry, the field keeps its empty
			// ProxySecurityToken-typed value, and Run then passes a null token.
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));

        }


        #region ISinglePathDataAdded Members

        /// <summary>
        /// Tells the designer which variable this step adds so that later steps can bind to it. The
        /// array holds at most one definition.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> newVars = new List<DataDefinition>();

      		// With the default Result, "GetAllHardwareTypesComponentResult", one definition of
      		// type AllHardwareSearchResult is returned. When Result is null or empty, the array is
      		// empty and no variable is declared.
      		if (Result != null && Result != "" )
            			newVars.Add(new DataDefinition(Result, typeof(SD.DataTypesCore.Data.Common.AllHardwareSearchResult), true, CanReturnNull));
      
            return newVars.ToArray();
        }

        #endregion
        
        /// <summary>
        /// Resolves each filter in turn, logging it when debug logging is on. It then resolves Url,
        /// Timeout and the optional token, configures the proxy and makes one service call. Finally
        /// it either stores the reply or, when the reply is null and nulls are not allowed, fails.
        /// </summary>
        public override void Run (IData data) 
        {
        	try
        	{
        		
        		
                 // The value is resolved from IData before the usage check. When usage is Ignored,
                 // the resolved value is replaced just below.
                 string AssetType_value = (string) this.AssetType.GetValue(data);
            //logger debug
            if (this._usage_Input_AssetType != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 // The null and non-null cases are logged with different messages, so an
                	 // unbound variable shows up in the log as "value is NULL" rather than as a
                	 // blank.
                	 if (AssetType_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "AssetType", typeof(string), AssetType_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "AssetType", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                // Because string is a reference type, this test is false for every filter in this
                // method. An Ignored filter therefore sends null to the service instead of
                // throwing.
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                AssetType_value = default(string);
            }
 
            
              
             // Same pattern as AssetType: the value is resolved, logged when usage is not Ignored,
             // and set to null when it is Ignored.
             string Catalog_value = (string) this.Catalog.GetValue(data);
            //logger debug
            if (this._usage_Input_Catalog != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (Catalog_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Catalog", typeof(string), Catalog_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Catalog", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                Catalog_value = default(string);
            }
 
            
              
             string ItemName_value = (string) this.ItemName.GetValue(data);
            //logger debug
            if (this._usage_Input_ItemName != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (ItemName_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "ItemName", typeof(string), ItemName_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "ItemName", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                ItemName_value = default(string);
            }
 
            
              
             // Manufacturer follows the same pattern. Each filter is handled independently, so any
             // combination of Ignored filters reaches the service as null arguments.
             string Manufacturer_value = (string) this.Manufacturer.GetValue(data);
            //logger debug
            if (this._usage_Input_Manufacturer != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (Manufacturer_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Manufacturer", typeof(string), Manufacturer_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Manufacturer", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                Manufacturer_value = default(string);
            }
 
            
              
             string Model_value = (string) this.Model.GetValue(data);
            //logger debug
            if (this._usage_Input_Model != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (Model_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Model", typeof(string), Model_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Model", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                Model_value = default(string);
            }
 
            
              
             string PartNumber_value = (string) this.PartNumber.GetValue(data);
            //logger debug
            if (this._usage_Input_PartNumber != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (PartNumber_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "PartNumber", typeof(string), PartNumber_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "PartNumber", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                PartNumber_value = default(string);
            }
 
            
              
             // Status is the last of the seven filters and is the final argument of the service
             // call.
             string Status_value = (string) this.Status.GetValue(data);
            //logger debug
            if (this._usage_Input_Status != WebParamUsageType.Ignored)
            {
                if(IsDebugEnabled)
                {
                	 if (Status_value != null)
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Status", typeof(string), Status_value));
                	 }
                	 else
                	 {
                	 	LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Status", typeof(string)));
                	 }
                  
                }
                
                
            }
            else
            {
                if (typeof(string).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                Status_value = default(string);
            }
 
            
            
                // A URL that resolves to null is assigned to the proxy as is.
                string urlInput = (string)Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + urlInput);
                }
                // An unboxing cast, so the resolved value must be a boxed int. The VariableType
                // attribute on Timeout limits the designer to int for this reason.
                int timeoutInput = (int)Timeout.GetValue(data);
                if (IsDebugEnabled)
                {

                    LogDebug(data, "Timeout = " + timeoutInput.ToString());
                }
                // Stays null unless a token was configured. For example, an empty SecurityToken
                // leads to ProxyFactory.GetProxy being called with null.
                ProxySecurityToken token = null;
                if (_securityToken.IsFilledIn())
                {
                    token = (ProxySecurityToken)this._securityToken.GetValue(data);
                }
                // The proxy is created anew on each run. Url and Timeout are set on it before the
                // call, so per-run values take effect.
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices src = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), token);
                src.Url= urlInput;
                src.Timeout = timeoutInput;
                
        	// The arguments follow the service's parameter order: AssetType, Catalog, ItemName,
        	// Manufacturer, Model, PartNumber, Status. Swapping two of them would send a filter to
        	// the wrong service parameter without any compile error, since all are strings.
        	SD.DataTypesCore.Data.Common.AllHardwareSearchResult[]  aux = (SD.DataTypesCore.Data.Common.AllHardwareSearchResult[] )src.GetAllHardwareTypes(AssetType_value, Catalog_value, ItemName_value, Manufacturer_value, Model_value, PartNumber_value, Status_value);
                   
        		if (aux != null)
        		{
        			// Stores the reply under the name held in Result, assigning to that key in
        			// data.
        			data[this.Result] = aux;
         			
        		}
        		else
        		{
                  // With CanReturnNull true, a null reply leaves data untouched, so later steps
                  // see the variable as absent or unchanged. With it false, the error is logged
                  // and thrown.
                  if (CanReturnNull == false)
                  {
                    Exception ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) base.LogError(data, ex);
                    // This throw is caught by the outer catch below, so when error logging is on
                    // the failure is logged a second time, under the Run-method message.
                    throw ex;
                  }
        		}
                // Reached only after a non-null reply, or a null reply that is allowed.
                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }

            }
            catch (Exception e)
            {
                // Every exception from resolving inputs, creating the proxy or calling the service
                // passes through here. Only the message is logged before rethrowing.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + e.Message);
                 }
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees where the failure actually started.
                throw;
            } // try{
        }  
    }
}
