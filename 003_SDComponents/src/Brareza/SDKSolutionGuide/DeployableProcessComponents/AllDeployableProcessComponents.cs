/*
 * Two workflow components query ServiceDesk problem data through a message exchange and send the
 * workflow down named exit paths. SearchProblemAdvanced builds attribute filters from whichever
 * criteria flags are on and fetches ProblemTicket messages from the exchange named by a connection
 * string. It can then keep only unresolved tickets, and it stores the array in a result variable
 * before returning "Found" or "Not Found". GetProblemsCreatedByDate runs a select on a
 * relational-mapper exchange for rows whose date_created falls in a half-open range, and turns
 * each row into a ProblemSearchResult. Each component checks its settings in RunValidation,
 * declares its exit paths and the variable each path adds, and saves and loads its settings under
 * key names that WriteToStream and ReadFromStream must share.
 */
using System;
using System.Collections.Generic;
using Brareza.ServiceDesk.Data;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;


namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Searches problem tickets by any mix of tracking id, process id, title, description and open
    /// state. Every criteria setter calls IsValid(true) after storing the new value.
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Search Criteria", new string[] { "Search Type", "Add Criteria", "SearchByDescription", "SearchByName", "Problem Ticket Tracking Id", "Process ID" })]
    [PropertyPageOrder(new string[] { "Search Criteria", "Inputs", "Outputs", "Settings" })]
    public class SearchProblemAdvanced : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Match mode for the title filter. It is used only when SearchByName is on, and its
        // default of Equals means exact match unless it is changed.
        private MessageQueryAttributeQueryType _nameQueryType = MessageQueryAttributeQueryType.Equals;
        private VariableOrValueDataType _problemNameValue = new VariableOrValueDataType(typeof(string));
        private MessageQueryAttributeQueryType _descriptionQueryType = MessageQueryAttributeQueryType.Equals;
        private VariableOrValueDataType _problemDescriptionValue = new VariableOrValueDataType(typeof(string));
        // The tracking id has no match-mode field of its own, because Run always compares it with
        // Equals.
        private VariableOrValueDataType _ProblemTicketTrackingIDValue = new VariableOrValueDataType(typeof(string));
        // Unlike the other flags, this one starts true. A new component therefore has one
        // criterion enabled and passes the "at least one field" check, but RunValidation still
        // requires ProcessIDValue to be filled in.
        private bool _searchByProcessId = true;
        private VariableOrValueDataType _processIDValue = new VariableOrValueDataType(typeof(string));
        private MessageQueryType _queryType = MessageQueryType.And;
        // The default text shows the expected form: a server, an optional port and a queue name.
        // Run resolves the value against the workflow data and passes it to
        // MessageExchangeFactory.GetExchange.
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        // Run returns these two path names and GetConnectionPaths lists them. GetAddedData
        // compares against the "Found" name, so any rename must keep all three in step.
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        bool _searchByName = false;
        // The display text says "contains", but the title filter uses NameQueryType, which
        // defaults to Equals.
        [PropertyIndex(0)]
        [System.ComponentModel.DisplayName("Where name contains value")]
        [System.ComponentModel.Category("Add Criteria")]
        public bool SearchByName
        {
            get { return this._searchByName; }
            set
            {
                this._searchByName = value;
                IsValid(true);
            }
        }

        // Disabled in the property sheet while SearchByName is false. It is still saved and loaded
        // either way.
        [PropertyIndex(1)]
        [BoolConditionalHide("SearchByName", BoolConditionalHideType.Disable)]
        [System.ComponentModel.Category("Add Criteria")]
        public MessageQueryAttributeQueryType NameQueryType
        {
            get { return _nameQueryType; }
            set
            {
                _nameQueryType = value;
                IsValid(true);
            }
        }

        [VariableType(typeof(string))]
        [System.ComponentModel.Category("Add Criteria")]
        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByName", BoolConditionalHideType.Disable)]
        [System.ComponentModel.DisplayName("Name Search String")]
        public VariableOrValueDataType ProblemNameValue
        {
            get { return _problemNameValue; }
            set
            {
                _problemNameValue = value;
                IsValid(true);
            }
        }

        // Turns on the description filter. Run sends it as a "description" attribute that uses
        // DescriptionQueryType.
        bool _searchByDescription = false;
        [System.ComponentModel.DisplayName("Where description contains value")]
        [System.ComponentModel.Category("Add Criteria")]
        [PropertyIndex(3)]
        public bool SearchByDescription
        {
            get { return this._searchByDescription; }
            set
            {
                _searchByDescription = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("Add Criteria")]
      
        [PropertyIndex(4)]
        [BoolConditionalHide("SearchByDescription", BoolConditionalHideType.Disable)]
        public MessageQueryAttributeQueryType DescriptionQueryType
        {
            get { return this._descriptionQueryType; }
            set
            {
                _descriptionQueryType = value;
                IsValid(true);
            }
        }

        [VariableType(typeof(string))]
        [System.ComponentModel.Category("Add Criteria")]
        [System.ComponentModel.DisplayName("Description Search String")]
        [PropertyIndex(5)]
        [BoolConditionalHide("SearchByDescription", BoolConditionalHideType.Disable)]
        public VariableOrValueDataType ProblemDescriptionValue
        {
            get { return this._problemDescriptionValue; }
            set
            {
                _problemDescriptionValue = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Search By Problem Ticket Tracking ID
        /// </summary>
        bool _searchByProblemTicketTrackingID = false;
        // Turns on an exact match on the "tracking_id" attribute, using
        // ProblemTicketTrackingIDValue. Its value property sits in its own "Problem Ticket
        // Tracking ID" category.
        [System.ComponentModel.DisplayName("Where problem ticket tracking id equals value")]
        [PropertyIndex(6)]
        [System.ComponentModel.Category("Add Criteria")]
        public bool SearchByProblemTicketTrackingID
        {
            get { return this._searchByProblemTicketTrackingID; }
            set
            {
                this._searchByProblemTicketTrackingID = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Search By Problem Ticket Tracking ID
        /// </summary>
        [PropertyIndex(7)]
        [VariableType(typeof(string))]
        [BoolConditionalHide("SearchByProblemTicketTrackingID", BoolConditionalHideType.Disable)]
        [System.ComponentModel.Category("Problem Ticket Tracking ID")]

        public VariableOrValueDataType ProblemTicketTrackingIDValue
        {
            get { return this._ProblemTicketTrackingIDValue; }
            set
            {
                _ProblemTicketTrackingIDValue = value;
                IsValid(true);
            }
        }

        // The display text says "equals", but Run sends the process id with StartsWith. A value of
        // "1234" therefore also matches a process_id such as "1234-7".
        [System.ComponentModel.Category("Add Criteria")]
        [System.ComponentModel.DisplayName("Where process id equals value")]
        [PropertyIndex(8)]
        public bool SearchByProcessID
        {
            get { return this._searchByProcessId; }
            set
            {
                _searchByProcessId = value;
                IsValid(true);
            }
        }

        [BoolConditionalHide("SearchByProcessID", BoolConditionalHideType.Disable)]
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("Process ID")]
        
        [PropertyIndex(9)]
        public VariableOrValueDataType ProcessIDValue
        {
            get { return this._processIDValue; }
            set
            {
                _processIDValue = value;
                IsValid(true);
            }
        }
        // Decides whether the exchange combines all attribute filters (And) or accepts any of them
        // (Or). It is passed straight to the exchange Get call.
        [System.ComponentModel.Category("Search Type")]
        public MessageQueryType QueryType
        {
            get { return this._queryType; }
            set
            {
                _queryType = value;
                IsValid(true);
            }
        }

        // Never sent to the exchange. Run applies it afterwards by dropping resolved tickets. It
        // counts as a criterion in RunValidation, so with only this flag on, Run sends an empty
        // filter list and then filters locally.
        [System.ComponentModel.Category("Add Criteria")]
        [System.ComponentModel.DisplayName("Where the problem is open")]
        [PropertyIndex(10)]
        public bool SearchOpenProblems
        {
            get { return this._searchOpenProblems; }
            set { this._searchOpenProblems = value; IsValid(true); }
        }

        bool _searchOpenProblems = false;

        /// <summary>
        /// Exchange connection string
        /// </summary>
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("Inputs")]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set
            {
                _exchangeConnectionString = value;
                IsValid(true);
            }
        }

        // Name of the workflow variable that receives the ProblemTicket array. It is written only
        // on the "Found" path.
        string _resultVariable;
        [System.ComponentModel.Category("Outputs")]
        [System.ComponentModel.Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(Brareza.ServiceDesk.Data.ProblemTicket), true, true)]
        public string ResultVariable
        {
            get { return _resultVariable; }
            set { _resultVariable = value; IsValid(true); }
        }

        /// <summary>
        /// Runs the process and executes the business rules
        /// </summary>
        public override string Run(LogicBase.Core.Data.IData data)
        {
            // Filters are added in the order tracking id, process id, title, description, one per
            // enabled flag. For example, with tracking on and name on using Contains, the list
            // holds two filters: tracking_id Equals X and title Contains Y, joined by QueryType.
            List<ExchangeAttributeQuery> queryAttributes = new List<ExchangeAttributeQuery>();
            if (SearchByProblemTicketTrackingID)
            {
                ExchangeAttributeQuery tempTrackingID = new ExchangeAttributeQuery();
                // GetValue resolves the setting against the current workflow data, either as a
                // variable lookup or as a literal.
                tempTrackingID.Attribute = new ExchangeAttribute("tracking_id", ProblemTicketTrackingIDValue.GetValue(data));
                tempTrackingID.QueryType = MessageQueryAttributeQueryType.Equals;
                queryAttributes.Add(tempTrackingID);
            }
            if (SearchByProcessID)
            {
                ExchangeAttributeQuery tempPID = new ExchangeAttributeQuery();
                tempPID.Attribute = new ExchangeAttribute("process_id", ProcessIDValue.GetValue(data));
                tempPID.QueryType = MessageQueryAttributeQueryType.StartsWith;
                queryAttributes.Add(tempPID);
            }

            if (SearchByName)
            {
                ExchangeAttributeQuery tempName = new ExchangeAttributeQuery();
                tempName.Attribute = new ExchangeAttribute("title", ProblemNameValue.GetValue(data));
                tempName.QueryType = NameQueryType;
                queryAttributes.Add(tempName);
            }
            if (SearchByDescription)
            {
                ExchangeAttributeQuery tempDescription = new ExchangeAttributeQuery();
                tempDescription.Attribute = new ExchangeAttribute("description", ProblemDescriptionValue.GetValue(data));
                tempDescription.QueryType = DescriptionQueryType;
                queryAttributes.Add(tempDescription);
            }
          
            // The connection string is read per run, so a variable-bound value can point different
            // runs at different exchanges.
            string connString = (string)this._exchangeConnectionString.GetValue(data);
            IMessageExchange ex = MessageExchangeFactory.GetExchange(connString);

            // Asks for ProblemTicket messages that match the built filters combined with
            // QueryType.
            Message[] msgSearch = ex.Get(typeof(Brareza.ServiceDesk.Data.ProblemTicket), queryAttributes.ToArray(), this.QueryType);



            List<Brareza.ServiceDesk.Data.ProblemTicket> temp = new List<Brareza.ServiceDesk.Data.ProblemTicket>();
            // A null payload stops the whole run with an exception. Payloads of any other type are
            // skipped, and the exact-type comparison also skips subclasses of ProblemTicket.
            foreach (Message m in msgSearch)
            {
                object payload = m.PayLoad;
                if (payload == null) throw new Exception("Result Message PayLoad is Null");
                if (payload.GetType().Equals(typeof(Brareza.ServiceDesk.Data.ProblemTicket)))
                    temp.Add((Brareza.ServiceDesk.Data.ProblemTicket)payload);
            }

            // With no open-state filter, results is the same list as temp, not a copy.
            List<Brareza.ServiceDesk.Data.ProblemTicket> results = temp;

            if (SearchOpenProblems)
            {

                // Builds a new list so temp keeps every fetched ticket, and results keeps only
                // those whose Resolved is false.
                results = new List<Brareza.ServiceDesk.Data.ProblemTicket>();
                foreach (Brareza.ServiceDesk.Data.ProblemTicket t in temp)
                {

                    if (!t.Resolved)
                    {
                        results.Add(t);
                    }
                }

            }



            // With nothing left, Run returns "Not Found" before the write below, so the result
            // variable keeps whatever value it had.
            if (results.Count <= 0) return OBJECT_DOES_NOT_EXISTS_PATH;
            data[ResultVariable] = results.ToArray();
            return OBJECT_EXISTS_PATH;
        }

        #region IMultiPathDataAdded Members

        // Declares the result variable only for the "Found" path and only when a name is set. Any
        // other path adds no data, which matches Run writing the variable only before returning
        // "Found".
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(this.ResultVariable))
                return new DataDefinition[]{ 
                    new DataDefinition(this.ResultVariable, typeof(Brareza.ServiceDesk.Data.ProblemTicket), true)
                };
            return new DataDefinition[0];
        }

        #endregion


        // Keeps any reasons from the base class, then adds one reason for each enabled criterion
        // whose value is empty. It adds one more if no criterion is enabled. Example: name on with
        // an empty name value gives exactly one reason, about the name.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> retVal = new List<InvalidReason>();
            if (reasons != null) retVal.AddRange(reasons);

            // This flag records only whether some criterion is enabled; it does not mean the
            // settings are valid. The final check adds its reason only when the flag stays false.
            bool isValid = false;

            if (this.SearchByName)
            {
                isValid = true;
                if (!this.ProblemNameValue.IsFilledIn())
                    retVal.Add(new InvalidReason(this, "Name Search Value must be filled in", new string[] { "ProblemNameValue" }));
            }

            if (this.SearchByDescription)
            {
                isValid = true;
                if (!this.ProblemDescriptionValue.IsFilledIn())
                    retVal.Add(new InvalidReason(this, "Description Search Value must be filled in", new string[] { "ProblemDescriptionValue" }));
            }
            if (this.SearchByProcessID)
            {
                isValid = true;
                if (!this.ProcessIDValue.IsFilledIn())
                    retVal.Add(new InvalidReason(this, "Process ID must be filled in", new string[] { "ProcessIDValue" }));
            }

            if (this.SearchByProblemTicketTrackingID)
            {
                isValid = true;
                if (!this.ProblemTicketTrackingIDValue.IsFilledIn())
                    retVal.Add(new InvalidReason(this, "Problem Ticket Tracking ID must be filled in", new string[] { "ProblemTicketTrackingIDValue" }));
            }

            // The open-state flag has no value to check but still counts as an enabled criterion.
            if (this.SearchOpenProblems)
            {
                isValid = true;
            }

            if (!isValid) retVal.Add(new InvalidReason(this, "At least one field must be used in the search"));

            return retVal.ToArray();
        }

        // Both exits are always offered, whatever criteria are set.
        public override string[] GetConnectionPaths()
        {
            return (new string[] {
                OBJECT_EXISTS_PATH,
                OBJECT_DOES_NOT_EXISTS_PATH });
        }
        /// <summary>
        /// Updates from the Storage stream
        /// </summary>
        /// <param name="info"></param>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // Base fields load first, matching the order in WriteToStream.
            base.ReadFromStream(info);
            this._exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            this._resultVariable = info.GetString("_resultVariable");
            this._queryType = info.GetValue<MessageQueryType>("_queryType");
            // Keys read behind ContainsValue keep their field defaults when missing from the
            // stream. Keys read without the check (connection string, result variable, query type,
            // name and description values, process id flag and value) must be present.
            if (info.ContainsValue("_searchByName"))
            {
                this._searchByName = info.GetBoolean("_searchByName");
            }
            if (info.ContainsValue("_nameQueryType"))
            {
                this._nameQueryType = info.GetValue<MessageQueryAttributeQueryType>("_nameQueryType");
            }
            this._problemNameValue = info.GetValue<VariableOrValueDataType>("_problemNameValue");
            if (info.ContainsValue("_searchByName"))
            {
                this._searchByName = info.GetBoolean("_searchByName");
            }
            if (info.ContainsValue("_searchByDescription"))
            {
                this._searchByDescription = info.GetBoolean("_searchByDescription");
            }
            if (info.ContainsValue("_descriptionQueryType"))
            {
                this._descriptionQueryType = info.GetValue<MessageQueryAttributeQueryType>("_descriptionQueryType");
            }
            this._problemDescriptionValue = info.GetValue<VariableOrValueDataType>("_problemDescriptionValue");

             
            // The stream keys "_searchPID" and "_pidValue" differ from the field names. They must
            // stay equal to the keys used in WriteToStream.
            this._searchByProcessId = info.GetBoolean("_searchPID");
            this._processIDValue = info.GetValue<VariableOrValueDataType>("_pidValue");



            if (info.ContainsValue("_searchOpenProblems"))
            {
                this._searchOpenProblems = info.GetBoolean("_searchOpenProblems");
            }

            if (info.ContainsValue("_searchByProblemTicketTrackingID"))
            {
                this._searchByProblemTicketTrackingID = info.GetBoolean("_searchByProblemTicketTrackingID");
            }

            // The key starts lowercase while the field starts uppercase; the key must match the
            // one written in WriteToStream.
            if (info.ContainsValue("_problemTicketTrackingIDValue"))
            {
                this._ProblemTicketTrackingIDValue = info.GetValue<VariableOrValueDataType>("_problemTicketTrackingIDValue");
            }
        }
        /// <summary>
        /// Writes to the stream to be stored
        /// </summary>
        /// <param name="info"></param>
        public override void WriteToStream(ObjectWriteStream info)
        {
            // Writes every setting, including the three guarded on read, so a stream this method
            // writes always loads in full.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);
            info.AddValue("_resultVariable", this._resultVariable);
            info.AddValue("_queryType", this._queryType);
            info.AddValue("_searchByName", this._searchByName);
            info.AddValue("_nameQueryType", this._nameQueryType);
            info.AddValue("_problemNameValue", this._problemNameValue);
            info.AddValue("_searchByDescription", this._searchByDescription);
            info.AddValue("_descriptionQueryType", this._descriptionQueryType);
            info.AddValue("_problemDescriptionValue", this._problemDescriptionValue);
            info.AddValue("_searchPID", this._searchByProcessId);
            info.AddValue("_pidValue", this._processIDValue);
            info.AddValue("_searchByProblemTicketTrackingID", this._searchByProblemTicketTrackingID);
            info.AddValue("_problemTicketTrackingIDValue", this._ProblemTicketTrackingIDValue);
            info.AddValue("_searchOpenProblems",_searchOpenProblems); 
        }
    }
}

namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Fetches problems whose creation date lies in a range and stores them as ProblemSearchResult
    /// rows. Its exits depend on whether an empty result is allowed.
    /// </summary>
    [Serializable()]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Problems")]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    public class GetProblemsCreatedByDate : AbstractMultiPathProcessComponent ,IMultiPathDataAdded
    {
        // Path names shared by Run, GetConnectionPaths and GetAddedData.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        // When true, a null result leads to the NoResult path; when false, a null result makes Run
        // throw. Unlike the other setters, changing it does not call IsValid.
        bool _canReturnNull = false;

        [System.ComponentModel.Category("output")]
        public bool MethodCanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; }
        }

        // Inclusive lower bound on date_created.
        VariableOrValueDataType _firstDate = new VariableOrValueDataType(typeof(DateTime));
        [VariableType(typeof(DateTime))]
        [System.ComponentModel.Category("input")]
        public VariableOrValueDataType firstDate
        {
            get { return _firstDate; }
            set
            {_firstDate = value;
            this.IsValid( true);
            }
        }

        // Exclusive upper bound on date_created.
        VariableOrValueDataType _lastDate = new VariableOrValueDataType(typeof(DateTime));
        [VariableType(typeof(DateTime))]
        [System.ComponentModel.Category("input")]
        public VariableOrValueDataType lastDate
        {
            get { return _lastDate; }
            set
            {_lastDate = value;
            this.IsValid( true);
            }
        }

        // Names the exchange to query. The helper casts the exchange to RelationalMapperExchange,
        // so it must resolve to that kind of exchange.
        VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("input")]
        public VariableOrValueDataType exchangeQueueName
        {
            get { return _exchangeQueueName; }
            set
            {_exchangeQueueName = value;
            this.IsValid( true);
            }
        }

        // Defaults to "ProblemsResults", so the output variable is declared even if the user never
        // sets a name.
        string _resultName = "ProblemsResults";

        [VariableType(typeof(SD.Components.DB.ProblemSearchResult), true, true)]
        [System.ComponentModel.Category("output")]
        [System.ComponentModel.Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ResultVariableName
        {
            get { return _resultName; }
            set
            {_resultName = value;
            this.IsValid( true);
            }
        }

        // Checks only the queue name. The dates and the result name are not checked here.
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasonsList = new InvalidReasonsList();
            if (!this.exchangeQueueName.IsFilledIn())
            {
                reasonsList.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.OnError, new string[] { "exchangeQueueName" }));
            }
            return reasonsList.GetInvalidReasons();
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_firstDate", _firstDate);
            stream.AddValue("_lastDate", _lastDate);
            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_resultName", _resultName);
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // Every key is read without a ContainsValue check, so all five written by
            // WriteToStream must be present.
            _canReturnNull = stream.GetBoolean("_canReturnNull");
            _firstDate = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_firstDate", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            _lastDate = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_lastDate", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            _exchangeQueueName = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
        }


        // NoResult is offered only when an empty result is allowed, which matches the path Run can
        // return.
        public override string[] GetConnectionPaths()
        {
            if (MethodCanReturnNull)
            {
                return new string[] { DonePath, NoResultPath };
            }
            else
            {
                return new string[] { DonePath };
            }
        }

        public override string Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                string exchangeQueueName = (string)_exchangeQueueName.GetValue(data);
                DateTime firstDate = (DateTime)_firstDate.GetValue(data);
                DateTime lastDate = (DateTime)_lastDate.GetValue(data);
                string result = ResultVariableName;

                // Both dates become strings through DateTime.ToString(), which uses the current
                // culture's format, and the where conditions compare them against date_created.
                // The result array is stored before the null check, so on NoResult the variable
                // holds null.
                data[result] = ProblemDBComponents.GetProblemsSubmittedByDateRange(exchangeQueueName, firstDate.ToString(), lastDate.ToString());
                // A null result means the select returned no rows. The helper returns null instead
                // of an empty array.
                if ((data[result] == null) && (MethodCanReturnNull))
                {
                    return NoResultPath;
                }
                else if ((data[result] == null) && (!MethodCanReturnNull))
                {
                    // When an empty result is not allowed, the error is logged (if error logging
                    // is enabled) and thrown. The catch below logs it again at debug level.
                    Exception ex = new Exception("Null return is not allowed");
                    if (this.IsErrorEnabled) this.LogError(data, ex);
                    throw ex;
                }
                else
                {
                    return DonePath;
                }
            }
            catch (Exception exx)
            {
                // Logs only the message at debug level, then rethrows with "throw;", which keeps
                // the original stack trace.
                this.LogDebug(data, exx.Message);

                throw;
            }
        }

     

        // Static query helper used by Run. It holds no state, and each call opens its own exchange
        // from the given name.
        public class ProblemDBComponents
        {
            public static SD.Components.DB.ProblemSearchResult[] GetProblemsSubmittedByDateRange(string exchangeQueueName, string firstDate, string lastDate)
            {
                // Half-open range: date_created >= firstDate and < lastDate. From one midnight to
                // the next midnight covers exactly one day, and a row stamped at the second
                // midnight belongs to the following range.
                AndWhereSet and1 = new AndWhereSet(new FieldWhereCondition("date_created", MessageQueryAttributeQueryType.GreaterThanOrEquals, firstDate), new FieldWhereCondition("date_created", MessageQueryAttributeQueryType.LessThan, lastDate));

                // Asks only for the columns listed in ProblemSearchResult.Fields, which
                // BuildFromDataReader then reads.
                List<string> attributes = new List<string>(SD.Components.DB.ProblemSearchResult.Fields);

                // Selects from the "ServiceDeskProblemManagement" table, with the single And set
                // as its where clause.
                SimpleSelectStatement sel = new SimpleSelectStatement("ServiceDeskProblemManagement", new AbstractWhereSet[] { and1 }, attributes);
                try
                {
                    RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchangeQueueName);
                    Message[] msgs = exchange.Get(new SimpleSelectStatementQuery(sel));
                    // Reads only the first returned message and expects its payload to be a
                    // DataSet.
                    System.Data.DataSet retVal = (System.Data.DataSet)msgs[0].PayLoad;
                    System.Data.DataTableReader read = retVal.CreateDataReader();
                    // No rows gives null, not an empty array. Run turns that into the NoResult
                    // path or an exception.
                    if (!read.HasRows)
                    {
                        return null;
                    }
                    List<SD.Components.DB.ProblemSearchResult> tmpRetVal = new List<SD.Components.DB.ProblemSearchResult>();

                    // Each row becomes one ProblemSearchResult, in the order the reader returns
                    // them.
                    while (read.Read())
                    {
                        SD.Components.DB.ProblemSearchResult res = SD.Components.DB.ProblemSearchResult.BuildFromDataReader(read);
                        tmpRetVal.Add(res);
                    }
                    return tmpRetVal.ToArray();

                }
                catch (System.Exception ex)
                {

                    throw ex;
                }
            }
        }
        #region IMultiPathDataAdded Members
        // Declares the result variable only on Done and only when a name is set. NoResult adds no
        // data, even though Run has written null into that variable.
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> retVal = new List<DataDefinition>();
            if (!string.IsNullOrEmpty(ResultVariableName) && path == DonePath)
                retVal.Add(new DataDefinition(ResultVariableName, typeof(SD.Components.DB.ProblemSearchResult), true));
            return retVal.ToArray();
        }
        #endregion
    }
}
