/*
 * Searches stored incident templates by name through a message exchange and, when any are found,
 * stores them as an array in a process variable. Run builds one attribute query on template_name
 * from NameValue and NameQueryType. It asks the exchange resolved from the connection string for
 * IncidentTemplate messages and keeps only payloads whose exact type is IncidentTemplate. It
 * returns Found with the array stored, or Not Found. GetAddedData declares the result variable
 * only for Found and only when a name is set, matching the path on which Run writes it. The four
 * settings are persisted and restored under keys named after the fields.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Alvovio.ProcessManager.WebServiceProxies;
using Brareza.ServiceDesk.Data;
using Brareza.ServiceDesk.DataTypes;
using LogicBase.Core;
using LogicBase.Core.Components;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Exceptions;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Framework.Xml;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.ExchangeComponents
{
	[LogicBase.Core.ComponentCategory("ServiceDesk.Data.IncidentTemplate")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public class SearchIncidentTemplates : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// The object found path
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";

        /// <summary>
        /// The object not found path
        /// </summary>
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        /// <summary>
        /// Empty by default, in which case GetAddedData declares no variable.
        /// </summary>
        private string _resultVariable = "";
        /// <summary>
        /// Comparison applied to template_name; the default is exact equality.
        /// </summary>
        private MessageQueryAttributeQueryType _nameQueryType = MessageQueryAttributeQueryType.Equals;
		/// <summary>
		/// The resolved value becomes the template_name attribute value without a cast, so whatever
		/// object the variable holds is passed to the query as is.
		/// </summary>
		private VariableOrValueDataType _nameValue = new VariableOrValueDataType(typeof(string));
		/// <summary>
		/// Resolved on each run and cast to string before being given to MessageExchangeFactory.
		/// </summary>
		private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), @"lme://server[:port]/queueName");


        [Category("Name")]
        public MessageQueryAttributeQueryType NameQueryType
        {
            get { return _nameQueryType; }
            set { _nameQueryType = value; IsValid(true); }
        }

        [Category("Name")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType NameValue
        {
            get { return _nameValue; }
            set { _nameValue = value; IsValid(true); }
        }


		/// <summary>
		/// Message Exchange connection string.
		/// </summary>
		[Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
		[PropertyIndexAttribute(0)]
		public VariableOrValueDataType ExchangeConnectionString
		{
			get { return _exchangeConnectionString; }
			set { _exchangeConnectionString = value; IsValid(true); }
		}

        [Category("Outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[VariableType(typeof(Brareza.ServiceDesk.Data.IncidentTemplate), true, true)]
        public string ResultVariable
        {
            get { return _resultVariable; }
            set { _resultVariable = value; IsValid(true); }
        }

        /// <summary>
        /// The run method that searches the Templates store and returns a list of the templates found
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string Run(IData data)
        {                        
            // Only one condition is added, and the exchange receives the list as an array.
            List<ExchangeAttributeQuery> queryList = new List<ExchangeAttributeQuery>();
            ExchangeAttributeQuery query = new ExchangeAttributeQuery();
            query.Attribute = new LogicBase.Core.Messaging.ExchangeAttribute("template_name", NameValue.GetValue(data));
            query.QueryType = NameQueryType;
            queryList.Add(query);

			string conn = (string)_exchangeConnectionString.GetValue(data);
			
			IMessageExchange exchange = MessageExchangeFactory.GetExchange(conn);

            // MessageQueryType.Search asks for IncidentTemplate messages that match the name
            // condition. The loop below reads one candidate from each message's payload.
            Message[] results = exchange.Get(typeof(IncidentTemplate), queryList.ToArray(), MessageQueryType.Search);

            ArrayList query_collection = new ArrayList();                                        
            foreach (Message result in results)
            {
                object payload = result.PayLoad;
                // A null payload aborts the whole run with an exception instead of skipping that
                // message, so no variable is written for this search.
                if (payload == null)
                    throw new Exception("Result Message PayLoad is Null");

                // The exact type comparison drops payloads whose type derives from
                // IncidentTemplate instead of collecting them.
                if (payload.GetType().Equals(typeof(IncidentTemplate)))
                    query_collection.Add(payload);
            }

            // Found is returned only when at least one payload passed the filter. No results, or
            // results of other types only, lead to Not Found with the variable left untouched.
            if (query_collection.Count > 0)
            {
                // ArrayList.ToArray(Type) produces a typed IncidentTemplate array instead of
                // object[], matching the element type declared in GetAddedData.
                data[ResultVariable] = query_collection.ToArray(typeof(IncidentTemplate));
                return OBJECT_EXISTS_PATH;
            }
            else
                return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        /// <summary>
        /// Returns the added data from incoming paths, must override if setting variable
        /// </summary>
        /// <param name="path">Active Connection Path</param>
        /// <returns></returns>
        public DataDefinition[] GetAddedData(string path)
        {
            // Both conditions mirror Run: the variable exists only after Found, and an empty name
            // leaves nothing to declare.
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ResultVariable))
            {
                DataDefinition[] definitions = new DataDefinition[1];
                definitions[0] = new DataDefinition(ResultVariable, typeof(IncidentTemplate), true); 
                return definitions;
            }
            else
                return new DataDefinition[0];
        }

        protected override InvalidReason[] RunValidation()
        {
            // Adds no checks of its own; the base reasons are copied into a list and returned
            // unchanged.
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> list = new List<InvalidReason>(reasons);
            return list.ToArray();
        }

        /// <summary>
        /// Returns the available connection paths
        /// </summary>
        /// <returns></returns>
        public override string[] GetConnectionPaths()
        {
            return new string[2] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream (info);
			// Keys match WriteToStream exactly, and _nameQueryType is read back as the enum type
			// it was written as.
			_exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            _resultVariable = info.GetString("_resultVariable");
            _nameQueryType = info.GetValue<MessageQueryAttributeQueryType>("_nameQueryType");
            _nameValue = info.GetValue<VariableOrValueDataType>("_nameValue");
        }

        /// <summary>
        /// Writes the component to the stream
        /// </summary>
        /// <param name="info"></param>
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
			info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
            info.AddValue("_nameQueryType", _nameQueryType);
            info.AddValue("_nameValue", _nameValue);
        }
    }
}
