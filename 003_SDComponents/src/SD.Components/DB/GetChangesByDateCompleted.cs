/*
 * Fetches the change requests completed within a date range and routes the workflow by whether
 * anything came back. Run resolves the queue name and the two DateTime inputs against the workflow
 * data and turns the dates into strings with DateTime.ToString. It passes them to
 * ChangeRequestDBComponents.GetChangeRequestsByDateCompleted and stores the result under the
 * output variable name. The MethodCanReturnNull flag shapes both GetConnectionPaths and Run: when
 * set, a null result takes the NoResult path; when clear, only Done exists and a null result is
 * logged and thrown. GetAddedData declares the output only for Done, and the five settings are
 * persisted under matching stream keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.Builders;
using System.Data;
using System.ComponentModel;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.Changes")] // What category should the component fall in the toolbox?
    [PropertyPageJoin("Params Usage", new String[] { "input params", "output params" })] //connect the property sheets with these objects properties
    [ComponentName("Changes Completed in Date Range")] // Name that shows in the toolbox.
    [ServiceContext("ServiceDesk")]

    public class GetChangesByDateCompleted : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        #region Properties
        
        // Path names returned by Run and listed by GetConnectionPaths; the strings must match in
        // both places.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        // False by default, so a null result is treated as an error unless the designer turns this
        // on.
        private bool _canReturnNull = false;
        [Category("output")]
        public bool MethodCanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; }
        }

        //first date property
        private VariableOrValueDataType _firstDate = new VariableOrValueDataType(typeof(DateTime));
        // Run casts the resolved value to DateTime, so a bound variable of another type throws
        // InvalidCastException.
        [Category("input")]
        [VariableType(typeof(DateTime))]
        public VariableOrValueDataType firstDate
        {
            get { return _firstDate; }
            set { _firstDate = value; IsValid(true); }
        }

        //last date property
        private VariableOrValueDataType _lastDate = new VariableOrValueDataType(typeof(DateTime));
        [Category("input")]
        [VariableType(typeof(DateTime))]
        public VariableOrValueDataType lastDate
        {
            get { return _lastDate; }
            set { _lastDate = value; IsValid(true); }
        }

        //exchange queue name property
        private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));
        [Category("input")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType exchangeQueueName
        {
            get { return _exchangeQueueName; }
            set { _exchangeQueueName = value; IsValid(true); }
        }

        //results property
        private string _resultName = "ChangeRequestResults";
        [Category("output")]
        [VariableType(typeof(ChangeRequestSearchResult), true, true)] //what kind of data type is this variable
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))] //set up so the user can bind a variable to the property
        [StringNotEmptyRule("'ResultVariableName' must be supplied")] //validation; Works with InvalidReason.cs
        public string ResultVariableName
        {
            get { return _resultName; }
            set { _resultName = value; IsValid(true); }
        }
        #endregion


        // Only the queue name is checked here; the base class validation is not called.
        protected override InvalidReason[] RunValidation() //Validation logic for this component
        {
            InvalidReasonsList retVal = new LogicBase.Framework.InvalidReasonsList();
            // The reason is marked ExceptionWhenExecuting and names the exchangeQueueName
            // property.
            if (!this.exchangeQueueName.IsFilledIn())
                retVal.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.ExceptionWhenExecuting, "exchangeQueueName"));
            return retVal.GetInvalidReasons();
        }

        #region Serialization Functions

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_canReturnNull", this._canReturnNull);

            stream.AddValue("_firstDate", this._firstDate);
            stream.AddValue("_lastDate", this._lastDate);
            stream.AddValue("_exchangeQueueName", this._exchangeQueueName);

            stream.AddValue("_resultName", this._resultName);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            // Keys must match those written in WriteToStream; the flag is read back with
            // GetBoolean and the result name with GetString.
            this._canReturnNull = stream.GetBoolean("_canReturnNull");

            this._firstDate = (VariableOrValueDataType)stream.GetValue("_firstDate", typeof(VariableOrValueDataType));
            this._lastDate = (VariableOrValueDataType)stream.GetValue("_lastDate", typeof(VariableOrValueDataType));
            this._exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));

            this._resultName = stream.GetString("_resultName");
        }

        #endregion

        public override string[] GetConnectionPaths()
        {
            // For example, with the flag clear the designer offers only Done, so there is no
            // NoResult branch to wire.
            if (this.MethodCanReturnNull)
                return new string[] { DonePath, NoResultPath };
            else
                return new string[] { DonePath };
        }
        /// <summary>
        /// this function calls into our shared code to do the call and then handles the response
        /// from our code and acts accordingly
        /// </summary>
        public override string Run(IData data)
        {
            try
            {
                string queueName = (string)exchangeQueueName.GetValue(data);
                DateTime firstDateTime = (DateTime)firstDate.GetValue(data);
                DateTime lastDateTime = (DateTime)lastDate.GetValue(data);
                string resultVariableName = ResultVariableName;

                // DateTime.ToString with no format uses the current culture's default pattern, so
                // the strings handed to the query depend on the machine's culture settings.
                data[resultVariableName] = ChangeRequestDBComponents.GetChangeRequestsByDateCompleted(queueName, firstDateTime.ToString(), lastDateTime.ToString());

                // The stored value is read back from data to decide the path; any non-null result
                // takes Done.
                if(data[resultVariableName] == null && MethodCanReturnNull)
                {
                    return NoResultPath;
                }
                else if(data[resultVariableName] == null && !MethodCanReturnNull)
                {
                    // With the flag clear, a null result is an error: it is logged only when error
                    // logging is enabled, then thrown.
                    Exception E = new Exception("Null return is not allowed");
                    if(this.IsErrorEnabled) this.LogError(data, E);
                    throw E;
                }
                return DonePath;
            }
            catch(Exception ex)
            {
                // Every failure, including the one thrown above, is also logged at debug level,
                // and the bare throw rethrows it with its original stack trace.
                LogDebug(data, ex.Message);
                throw;
            }
        }

        public DataDefinition[] GetAddedData(string path)
        {
            System.Collections.Generic.List<DataDefinition> dataTypesAdded = new System.Collections.Generic.List<DataDefinition>();
            // The output is declared only when a name is set and only for Done, matching the one
            // path on which Run leaves a non-null value.
            if (this.ResultVariableName != null && this.ResultVariableName != "" && path == GetChangesByDateCompleted.DonePath)
                dataTypesAdded.Add(new DataDefinition(this.ResultVariableName, typeof(ChangeRequestSearchResult), true));
            // Any other path, including NoResult, gets an empty array.
            return dataTypesAdded.ToArray();
        }
    }
}
