/*
 * Reads the distinct, non-null values of the incident_grouping column from the
 * ServiceDeskIncidentManagement table and hands them on as a string array. Run resolves a message
 * exchange from the configured connection string, runs the query through it, and then picks an
 * outgoing path. GetConnectionPaths, Run and GetAddedData all use the same two path names. The
 * designer is told that the output variable exists only on the "Found" path. The stream methods
 * save and restore the two configured fields under matching keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using System.Drawing.Design;

namespace SD.Components.DB
{
	[ComponentCategory("ServiceDesk.Data.Incidents")]
	[PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
	[ServiceContext("ServiceDesk")]
	public class GetAllIncidentGroupings : AbstractMultiPathProcessComponent, IMultiPathDataAdded
	{
		// These two names are the exits Run returns and GetConnectionPaths lists. GetAddedData
		// compares against them by string equality, so renaming one means changing all three
		// places together.
		const string OBJECT_EXISTS_PATH = "Found";
		const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

		public GetAllIncidentGroupings()
			: base()
		{
			// empty
		}

       [PropertyIndex(0), VariableType(typeof(String))]
		[Category("Inputs")]
		[ComponentUsage("The message exchange to send this message to.")]
		public VariableOrValueDataType ExchangeConnectionString
		{
			get { return _exchangeConnectionString; }
			// Each setter calls IsValid(true), so editing the property re-runs validation.
			set { _exchangeConnectionString = value; IsValid(true); }
		}
		// The default is only a URL template. It has to be replaced before Run can resolve a real
		// exchange.
		private VariableOrValueDataType _exchangeConnectionString =
			new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

		#region ResultObject

		private string _resultObjectVariable;
		[VariableType(typeof(string),true,true)]
		[Category("Outputs")]
		[System.ComponentModel.Editor(typeof (VariableTypeEditor), typeof (UITypeEditor))]
		public string ResultObjectVariable
		{
			get { return _resultObjectVariable; }
			set { _resultObjectVariable = value; IsValid(true); }
		}
		#endregion

		public override string Run(IData data)
		{
			// The value is resolved against the current run's data, so it can come from a variable
			// as well as a fixed string.
			string exchangeUrl = (string)_exchangeConnectionString.GetValue(data);
			IMessageExchange exchange = MessageExchangeFactory.GetExchange(exchangeUrl);

			List<string> retCol = new List<string>(1);
			retCol.Add("incident_grouping");
			
			//Setting Select Query
			SimpleSelectStatement select = new SimpleSelectStatement("ServiceDeskIncidentManagement",null,retCol);
			select.Distinct = true;
			// The exchange is cast directly. If the factory returns any other exchange type, the
			// cast throws InvalidCastException before the query runs.
			DataSet result = ((RelationalMapperExchange)exchange).RunQuery(select);

			List<string> disRes = new List<string>();

			foreach (DataRow row in result.Tables[0].Rows)
			{
				// Null and DBNull cells are skipped, so the array holds only real values. For
				// example, rows "A", DBNull, "B" give {"A","B"}.
				if (row[0] != null && !row[0].Equals(DBNull.Value))
				{
					disRes.Add((string)row[0]);
				}
			}

			// On "Not Found" the output variable is never written, so later steps on that path
			// must not read it.
			if (disRes.Count > 0)
			{                
                data[_resultObjectVariable] = disRes.ToArray();
				return OBJECT_EXISTS_PATH;
			}
			return OBJECT_DOES_NOT_EXISTS_PATH;
		}

		public override string[] GetConnectionPaths()
		{
			string[] paths = new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
			return paths;
		}

		#region Streaming
		public override void WriteToStream(ObjectWriteStream info)
		{
			base.WriteToStream(info);
			info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
			info.AddValue("_resultObjectVariable", _resultObjectVariable);
		}
		// Keys must match those used in WriteToStream.
		public override void ReadFromStream(ObjectReadStream info)
		{
			base.ReadFromStream(info);
			_exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
			_resultObjectVariable = info.GetString("_resultObjectVariable");
		}
		#endregion

		#region IMultiPathDataAdded Members

		public DataDefinition[] GetAddedData(string path)
		{
			// Output is declared only for the "Found" path, and only when a variable name is set;
			// otherwise an empty array is returned.
			if(path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ResultObjectVariable))
				return new DataDefinition[] {new DataDefinition(ResultObjectVariable, typeof(string), true) };
			else
				return new DataDefinition[0];
		}
		#endregion
	}
}
