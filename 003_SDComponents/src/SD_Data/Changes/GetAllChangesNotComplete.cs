/*
 * Wraps a lookup of change requests that are not completed as a workflow component. Run evaluates
 * the queue name input against the process data and passes it to
 * ChangeRequestDBComponents.GetChangeRequestsNotCompleted. It writes whatever comes back into the
 * variable named by ResultVariableName. MethodCanReturnNull drives both GetConnectionPaths and
 * Run, so the NoResult exit is offered, and taken, only when the flag is set; otherwise a null
 * result is an error. GetAddedData declares the result variable for the Done path only, and
 * WriteToStream and ReadFromStream persist the three settings under matching keys.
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
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [ComponentCategory("ServiceDesk.Data.Changes")]
    public class GetAllChangesNotComplete : AbstractMultiPathProcessComponent, IMultiPathDataAdded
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
    
		
		
		private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));

		[System.ComponentModel.Category("input")]
		[VariableType(typeof(string))]		
		public VariableOrValueDataType exchangeQueueName {
			get { return _exchangeQueueName; }
			set {
				_exchangeQueueName = value;
				IsValid(true);
			}
		}
		
		
		
	
		
        private string _resultName = "ChangeRequestResults";
        [StringNotEmptyRule("'ResultVariableName' must be supplied")]
        [System.ComponentModel.Category("output")]
        [System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(ChangeRequestSearchResult), true, true)]
        public string ResultVariableName
        {
            get { return _resultName; }
            set { _resultName = value; IsValid(true); }
        }
    

        // Only the queue name is checked here, and an unfilled value gives a BlocksSave reason;
        // the result name relies on the StringNotEmptyRule attribute on ResultVariableName
        // instead.
        protected override InvalidReason[] RunValidation() {
            var reasons = new InvalidReasonsList();

            // Validate Input 'exchangeQueueName'
			if (!exchangeQueueName.IsFilledIn())
			{
			reasons.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.BlocksSave, "exchangeQueueName"));			
			}	

            return reasons.GetInvalidReasons();
        }
        public override void WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_resultName", _resultName);
            
        }

        // Keys must match those written in WriteToStream; all three are read unconditionally, with
        // no ContainsValue fallback to the field defaults.
        public override void ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            _canReturnNull = stream.GetBoolean("_canReturnNull");
            _exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
            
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
                var _exchangeQueueNameValue = (string)exchangeQueueName.GetValue(data);
                
                string resultVariableName = this.ResultVariableName;
                // The result is stored first and then read back through data for both null tests,
                // so null is assigned to the variable even when the component then leaves by
                // NoResult or throws.
                data[resultVariableName] = ChangeRequestDBComponents.GetChangeRequestsNotCompleted(_exchangeQueueNameValue);
                if (data[resultVariableName] == null && MethodCanReturnNull)
                {
                    //Invalid Result
                    return NoResultPath;
                }
                else if (data[resultVariableName] == null && !MethodCanReturnNull)
                {//Return Null violation
                    // Logged as an error only when error logging is enabled, then thrown; the
                    // catch below also logs its message at debug level before passing it on.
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
                // A bare throw rethrows the same exception with its stack trace intact, so callers
                // see the original failure from the lookup or the null check.
                throw;
            }
            
        }


        public DataDefinition[] GetAddedData(string path) {
            List<DataDefinition> output = new List<DataDefinition>();
            // Declares the variable only for Done; the NoResult path or a null or empty name gives
            // an empty array.
            if (this.ResultVariableName != null && this.ResultVariableName != "" && path == DonePath) output.Add(new DataDefinition(this.ResultVariableName, typeof(ChangeRequestSearchResult), true));
            return output.ToArray();
        }
    }
}
