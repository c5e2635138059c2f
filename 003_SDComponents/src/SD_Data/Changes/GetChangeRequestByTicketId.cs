/*
 * Fetches a change request result by ticket ID as a workflow component. Run evaluates the exchange
 * queue name and ticket ID inputs and passes both to
 * ChangeRequestDBComponents.GetChangeRequestByTicketId. It stores the return value in the variable
 * named by ResultVariableName. Each input has a usage setting, Optional by default, that
 * RunValidation consults to decide how serious an empty input is. MethodCanReturnNull decides
 * whether a null result leaves through NoResult or raises an exception, and GetConnectionPaths
 * offers NoResult only when that flag is set. All six settings are persisted, with the two usage
 * settings read back only when present in the stream.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Components.Default;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Components;

namespace SD.Components.DB
{
    [Serializable]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [ComponentCategory("ServiceDesk.Data.Changes")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public class GetChangeRequestByTicketId : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Exit names returned by Run; the same strings are listed by GetConnectionPaths and
        // compared in GetAddedData, so renaming one here changes all three uses.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";
    
        // False by default, so a new component has only the Done exit and a null result makes Run
        // throw.
        private bool _canReturnNull = false;
        [System.ComponentModel.Category("output")]
        public bool MethodCanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; }
        }
    
		// Optional by default; RunValidation turns an empty exchangeQueueName into an Info reason
		// under Optional, a BlocksSave reason under Required, and no reason under any other usage.
		private WebParamUsageType _usage_Input_exchangeQueueName = WebParamUsageType.Optional;
        [PropertyEditor(typeof(RadioButtonGroup))]
		[System.ComponentModel.Category("input params")]
		[System.ComponentModel.DisplayName("exchangeQueueName")]
		public WebParamUsageType Usage_Input_exchangeQueueName 
		{
			get {  return _usage_Input_exchangeQueueName; }
			set { 
				_usage_Input_exchangeQueueName = value;
				IsValid(true);
			}
		}
		
		// Follows the same rule for ticketId: when the input is empty, Optional gives Info and
		// Required gives BlocksSave.
		private WebParamUsageType _usage_Input_ticketId = WebParamUsageType.Optional;
		[PropertyEditor(typeof(RadioButtonGroup))]
		[System.ComponentModel.Category("input params")]
		[System.ComponentModel.DisplayName("ticketId")]
		public WebParamUsageType Usage_Input_ticketId 
		{
			get {  return _usage_Input_ticketId; }
			set { 
				_usage_Input_ticketId = value;
				IsValid(true);
			}
		}
		
	
		// The HideIfValueIs attribute links this property to Usage_Input_exchangeQueueName having
		// the value Constant; Run evaluates it and casts the result to string.
		private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));
		[HideIfValueIs("Usage_Input_exchangeQueueName", WebParamUsageType.Constant)]		
		[VariableType(typeof(string))]
		[System.ComponentModel.Category("input")]
		public VariableOrValueDataType exchangeQueueName {
			get { return _exchangeQueueName; }
			set {
				_exchangeQueueName = value;
				IsValid(true);
			}
		}
		
		
		private VariableOrValueDataType _ticketId = new VariableOrValueDataType(typeof(string));
		[HideIfValueIs("Usage_Input_ticketId", WebParamUsageType.Constant)]		
		[VariableType(typeof(string))]
		[System.ComponentModel.Category("input")]
		public VariableOrValueDataType ticketId {
			get { return _ticketId; }
			set {
				_ticketId = value;
				IsValid(true);
			}
		}
		
	
		
        // The default name lets a new component pass the StringNotEmptyRule without configuration.
        private string _resultName = "GetChangeRequestByTicketId_Result";
        [StringNotEmptyRule("'ResultVariableName' must be supplied")]
        [System.ComponentModel.Category("output")]
        [System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(ChangeRequestSearchResult), false, true)]
        public string ResultVariableName
        {
            get { return _resultName; }
            set { _resultName = value; IsValid(true); }
        }
    

        // Each input is judged only when it is not filled in, and the chain tests Optional first,
        // then Required, so a usage such as Constant adds nothing. For example, an empty ticketId
        // under Required plus an empty exchangeQueueName under Optional yields two reasons: one
        // BlocksSave and one Info.
        protected override InvalidReason[] RunValidation() {
            var reasons = new InvalidReasonsList();

            // Validate Input 'exchangeQueueName'
			if (!exchangeQueueName.IsFilledIn())
			{
				if (Usage_Input_exchangeQueueName == WebParamUsageType.Optional)
				{
					reasons.Add(new InvalidReason(this, "exchangeQueueName is empty", BreakLevel.Info, "exchangeQueueName"));
				}
				
				else
				if (Usage_Input_exchangeQueueName == WebParamUsageType.Required)
				{
					reasons.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.BlocksSave, "exchangeQueueName"));			
				}
			}			
	
            // Validate Input 'ticketId'
			if (!ticketId.IsFilledIn())
			{
				if (Usage_Input_ticketId == WebParamUsageType.Optional)
				{
					reasons.Add(new InvalidReason(this, "ticketId is empty", BreakLevel.Info, "ticketId"));
				}
				
				else
				if (Usage_Input_ticketId == WebParamUsageType.Required)
				{
					reasons.Add(new InvalidReason(this, "ticketId must be filled in", BreakLevel.BlocksSave, "ticketId"));			
				}
			}			

            return reasons.GetInvalidReasons();
        }
        // The two usage keys are written last, and ReadFromStream treats them as optional.
        public override void WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_ticketId", _ticketId);
            stream.AddValue("_resultName", _resultName);
            stream.AddValue("_usage_Input_exchangeQueueName", _usage_Input_exchangeQueueName);
            stream.AddValue("_usage_Input_ticketId", _usage_Input_ticketId);
            
        }

        public override void ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            _canReturnNull = stream.GetBoolean("_canReturnNull");
            _exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));
            _ticketId = (VariableOrValueDataType)stream.GetValue("_ticketId", typeof(VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
            // ContainsValue guards let a stream without the usage keys load, leaving both usages
            // at their Optional defaults; the four keys above are read unconditionally.
            if (stream.ContainsValue("_usage_Input_exchangeQueueName")) _usage_Input_exchangeQueueName = (WebParamUsageType)stream.GetValue("_usage_Input_exchangeQueueName", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_ticketId")) _usage_Input_ticketId = (WebParamUsageType)stream.GetValue("_usage_Input_ticketId", typeof(WebParamUsageType));
            
        }

        // With MethodCanReturnNull true this lists Done and NoResult; with false, Done alone,
        // which matches the only exit Run can then return without throwing.
        public override string[] GetConnectionPaths() {
            if (MethodCanReturnNull)
            {
                return new string[] {DonePath, NoResultPath};
            }
            return new string[] { DonePath };
        }
        public override string Run(IData data) {
            try
            {
                // Both casts throw InvalidCastException if a value evaluates to a non-string,
                // while a null passes through to the lookup as null.
                var _exchangeQueueNameValue = (string)exchangeQueueName.GetValue(data);
                var _ticketIdValue = (string)ticketId.GetValue(data);
                
                string resultVariableName = this.ResultVariableName;
                // The result is stored before the null tests, which read it back from data, so
                // null is assigned to the variable even on the NoResult and throw paths.
                data[resultVariableName] = ChangeRequestDBComponents.GetChangeRequestByTicketId(_exchangeQueueNameValue, _ticketIdValue);
                if (data[resultVariableName] == null && MethodCanReturnNull)
                {
                    //Invalid Result
                    return NoResultPath;
                }
                else if (data[resultVariableName] == null && !MethodCanReturnNull)
                {//Return Null violation
                    // Logged as an error only when error logging is enabled, then thrown; the
                    // catch below also logs its message at debug level.
                    Exception ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) LogError(data, ex);
                    throw ex;
                }

                //Continue
                return DonePath;
            }
            catch (Exception ex)
            {
                LogDebug(data, ex.Message);
                // A bare throw rethrows the same exception with its stack trace intact, whether it
                // came from a cast, the lookup or the null check.
                throw;
            }
            
        }


        public DataDefinition[] GetAddedData(string path) {
            List<DataDefinition> output = new List<DataDefinition>();
            // Declares the variable only for Done with a non-empty name, so NoResult adds no data
            // definition.
            if (this.ResultVariableName != null && this.ResultVariableName != "" && path == DonePath) output.Add(new DataDefinition(this.ResultVariableName, typeof(ChangeRequestSearchResult), false));
            return output.ToArray();
        }
    }
}
