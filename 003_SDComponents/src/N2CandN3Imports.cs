/*
 * Looks up incidents submitted within a date range as a workflow component and stores the result
 * in a named process variable. Run resolves the queue name and both dates from the process data.
 * It passes the dates as strings to IncidentDBComponents.GetIncidentSubmittedByDateRange and
 * stores whatever comes back under ResultVariableName. MethodCanReturnNull decides both the
 * offered exit paths and what a null result does: with it on, null leads to NoResult; with it off,
 * null is logged and thrown. WriteToStream and ReadFromStream persist the settings under keys
 * named after the fields.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using Brareza.ServiceDesk;
using Brareza.ServiceDesk.Data;
using Brareza.ServiceDesk.DataTypes;
using LogicBase.Core;
using LogicBase.Core.Components;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Exceptions;

namespace SD.Components.DB
{
	/// <summary>
	/// Invoked by a component model. Allows the users to get the Incident searchs result
	/// </summary>
	[Serializable]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[ComponentCategory("ServiceDesk.Data.Incidents")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
	public class GetIncidentsCreatedByDate : AbstractMultiPathProcessComponent, IMultiPathDataAdded
	{
		/// <summary>
		/// Constant definition for the done path
		/// </summary>
		public const string DonePath = "Done";

		/// <summary>
		/// Constant definition for the NoResult path
		/// </summary>
		public const string NoResultPath = "NoResult";

		// When false, a null search result is an error instead of a route, and NoResult is not
		// offered as a path.
		private bool _canReturnNull = false;

		[Category("output")]
		public bool MethodCanReturnNull
		{
			get { return _canReturnNull; }
			set { _canReturnNull = value; }
		}

        // Start of the range. Run casts the resolved value to DateTime, so a variable holding
        // another type fails there.
        private VariableOrValueDataType _firstDate = new VariableOrValueDataType(typeof(DateTime));
        [Category("input")]
        [VariableType(typeof(DateTime))]
        public VariableOrValueDataType firstDate
        {
            get { return _firstDate; }
            set
            {
                _firstDate = value;
                IsValid(true);
            }
        }

        // End of the range, resolved and cast in the same way as the start.
        private VariableOrValueDataType _lastDate = new VariableOrValueDataType(typeof(DateTime));
        [Category("input")]
        [VariableType(typeof(DateTime))]
        public VariableOrValueDataType lastDate
        {
            get { return _lastDate; }
            set 
            {
                _lastDate = value;
                IsValid(true);
            }
        }

        // The only input that RunValidation checks. Its resolved value is passed unchanged as the
        // queue name to the search call.
        private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));
		[Category("input")]
        [VariableType(typeof(string))]
		public VariableOrValueDataType exchangeQueueName
		{
			get { return _exchangeQueueName; }
			set 
			{ 
				_exchangeQueueName = value;
				IsValid(true);
			}
		}

		// Name of the variable that receives the search result, IncidentsResults by default. An
		// empty name means GetAddedData declares nothing.
		private string _resultName = "IncidentsResults";
		[Category("output")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[VariableType(typeof(IncidentSearchResult), true, true)]
		public string ResultVariableName
		{
			get { return _resultName; }
			set { _resultName = value; IsValid(true); }
		}

		protected override InvalidReason[] RunValidation()
		{
            InvalidReasonsList list = new InvalidReasonsList();

			// Neither date is checked here, so the component passes validation as soon as the
			// queue name is filled in.
			if (!exchangeQueueName.IsFilledIn())
                list.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.ProcessDesign, "exchangeQueueName"));

			return list.GetInvalidReasons();
		}

		/// <summary>
		/// Write component properties to datastream when persisting
		/// </summary>
		/// <param name="stream">Name/Value pair persistence stream</param>
		public override void WriteToStream(ObjectWriteStream stream)
		{
            base.WriteToStream(stream);
            // Keys are the field names and must stay identical to those read back in
            // ReadFromStream.
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_firstDate", _firstDate);
            stream.AddValue("_lastDate", _lastDate);
            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_resultName", _resultName);
        }

        /// <summary>
        /// Read component properties from persistence stream
        /// </summary>
        /// <param name="stream">Name/Value pair persistence stream</param>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // Each value is read with the same key used in WriteToStream, and with a reader
            // matching the type it was written as.
            _canReturnNull = stream.GetBoolean("_canReturnNull");
            _firstDate = (VariableOrValueDataType)stream.GetValue("_firstDate", typeof(VariableOrValueDataType));
            _lastDate = (VariableOrValueDataType)stream.GetValue("_lastDate", typeof(VariableOrValueDataType));
            _exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
        }

		/// <summary>
		/// Get the possible connection paths a component can return.  These pathways define
		/// the next component in chain of components
		/// </summary>
		/// <returns></returns>
		public override string[] GetConnectionPaths()
		{
			// NoResult is offered only when null is allowed, because Run never returns NoResult
			// otherwise.
			if( MethodCanReturnNull ) 
                return new string[]{ DonePath, NoResultPath};
			else 
                return new string[]{ DonePath};
		}
        /// <summary>
        /// Invoked when the component is executed
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
		public override string Run(IData data)
		{
			try
			{
                string queueName = (string)exchangeQueueName.GetValue(data);
                // The dates are turned into text with DateTime.ToString, so the strings handed to
                // the search use the current culture's general date and time format.
                DateTime startDate = (DateTime)firstDate.GetValue(data);
                DateTime endDate = (DateTime)lastDate.GetValue(data);

                string res = ResultVariableName;
                // The result is stored first and then read back from the data for both null checks
                // below.
                data[res] = IncidentDBComponents.GetIncidentSubmittedByDateRange(queueName, startDate.ToString(), endDate.ToString());
				if(data[res] == null && MethodCanReturnNull)
					return NoResultPath;
				else if(data[res] == null && !MethodCanReturnNull)
				{
					// Logged here only when error logging is enabled, then thrown into the catch
					// below, which also logs its message at debug level.
					Exception ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) LogError(data, ex);
					throw ex;
				}

				return DonePath;
			}
			catch(Exception ex)
			{
                // The bare throw rethrows the caught exception with its original stack trace,
                // after the message has been logged at debug level.
                LogDebug(data, ex.Message);
				throw;
			}
		}

		#region IMultiPathDataAdded Members

		public DataDefinition[] GetAddedData(string path)
		{
			List<DataDefinition> dataDefinitions = new List<DataDefinition>();

			// Declared only for Done, the one path on which Run has stored a non-null result;
			// NoResult declares nothing.
			if(!string.IsNullOrEmpty(ResultVariableName) && path==DonePath)
				dataDefinitions.Add(new DataDefinition(ResultVariableName, typeof(IncidentSearchResult), true));

			return dataDefinitions.ToArray();
		}

		#endregion
	}
}
