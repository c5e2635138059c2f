/*
 * Searches change requests through a message exchange, using criteria the designer switches on,
 * and routes on whether any matches came back. Each boolean flag (name, description, process id,
 * open only) enables one attribute query in Run. The name and description queries take their
 * comparison from a configurable query type, while the process id and open-only queries use fixed
 * comparisons. The queries go to the exchange together with QueryType, and only payloads of
 * exactly type ChangeRequest are kept and written to ResultVariable on the Found path.
 * RunValidation mirrors the flags by requiring a value for each enabled criterion and at least one
 * criterion overall, and the stream methods persist every setting under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brareza.ServiceDesk.Data;
using LogicBase.Core;
using LogicBase.Core.Messaging;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;

namespace SD.Components.DB
{
    [ComponentName( "Search Changes Advanced" )]
    [ServiceContext( "ServiceDesk" )]
    [ComponentCategory( "ServiceDesk.Data.Change" )]
    [PropertyPageJoin( "Search Criteria", new string[] { "Search Type", "Add Criteria", "Name", "Description", "Create Date", "Priority", "Change Ticket Tracking Id", "Process ID", "Source", "Follow The Sun", "Status" } )]
    [PropertyPageOrder( new string[] { "Search Criteria", "Inputs", "Outputs", "Settings" } )]
    public class SearchChangesAdvanced : LogicBase.Core.AbstractMultiPathProcessComponent, LogicBase.Core.IMultiPathDataAdded
    {
        // Run returns these names, GetConnectionPaths lists them and GetAddedData tests against
        // them, so all three must keep using these constants.
        const string OBJECT_EXISTS_PATH = "Found";
        const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        #region component variables
        bool _searchByName = false;
        bool _searchByDescription = false;
        // Process id search is the only criterion on by default. A new component therefore passes
        // the at-least-one-criterion check, but it still needs ProcessIDValue filled in.
        bool _searchByProcessId = true;
        bool _searchOpenChanges = false;
        // Both comparison settings default to IsEqualTo, whatever the labels of their enabling
        // flags say.
        MessageQueryAttributeQueryType _nameQueryType = MessageQueryAttributeQueryType.IsEqualTo;
        VariableOrValueDataType _ChangeNameValue = new VariableOrValueDataType( typeof( string ) );
        MessageQueryAttributeQueryType _descriptionQueryType = MessageQueryAttributeQueryType.IsEqualTo;
        VariableOrValueDataType _ChangeDescriptionValue = new VariableOrValueDataType( typeof( string ) );
        VariableOrValueDataType _processIDValue = new VariableOrValueDataType( typeof( string ) );
        MessageQueryType _queryType = default( MessageQueryType );
        VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType( typeof( string ), "lme://server[:port]/queueName" );
        string _resultVariable;
        #endregion

        #region methods

        [PropertyIndex( 0 )]
        [DisplayName( "Where name contains value" )]
        [Category( "Add Criteria" )]
        public bool SearchByName
        {
            get
            {
                return _searchByName;
            }
            set
            {
                _searchByName = value;
                IsValid( true );
            }
        }

        [PropertyIndex( 1 )]
        [DisplayName( "Where description contains value" )]
        [Category( "Add Criteria" )]
        public bool SearchByDescription
        {
            get
            {
                return _searchByDescription;
            }
            set
            {
                _searchByDescription = value;
                IsValid( true );
            }
        }

        // Run reads this only when SearchByName is true, yet WriteToStream persists it either way.
        [BoolConditionalHide( "SearchByName", BoolConditionalHideType.IfFalse )]
        [PropertyIndex( 0 )]
        [Category( "Name" )]
        public MessageQueryAttributeQueryType NameQueryType
        {
            get
            {
                return _nameQueryType;
            }
            set
            {
                _nameQueryType = value;
                IsValid( true );
            }
        }

        [BoolConditionalHide( "SearchByName", BoolConditionalHideType.IfFalse )]
        [Category( "Name" )]
        [DisplayName( "Name Search String" )]
        [VariableType( typeof( string ) )]
        [PropertyIndex( 2 )]
        public VariableOrValueDataType ChangeNameValue
        {
            get
            {
                return this._ChangeNameValue;
            }
            set
            {
                this._ChangeNameValue = value;
                IsValid( true );
            }
        }
        
        // Run uses this only when SearchByDescription is true, as the comparison for
        // change_description.
        [BoolConditionalHide( "SearchByDescription", BoolConditionalHideType.IfFalse )]
        [PropertyIndex( 0 )]
        [Category( "Description" )]
        public MessageQueryAttributeQueryType DescriptionQueryType
        {
            get
            {
                return _descriptionQueryType;
            }
            set
            {
                _descriptionQueryType = value;
                IsValid( true );
            }
        }
        
        [VariableType( typeof( string ) )]
        [Category( "Description" )]
        [PropertyIndex( 2 )]
        [BoolConditionalHide( "SearchByDescription", BoolConditionalHideType.IfFalse )]
        [DisplayName( "Description Search String" )]
        public VariableOrValueDataType ChangeDescriptionValue
        {
            get
            {
                return this._ChangeDescriptionValue;
            }
            set
            {
                this._ChangeDescriptionValue = value;
                IsValid( true );
            }
        }

        [Category( "Add Criteria" )]
        [PropertyIndex( 4 )]
        [DisplayName( "Where process id equals value" )]
        public bool SearchByProcessID
        {
            get
            {
                return _searchByProcessId;
            }
            set
            {
                _searchByProcessId = value;
                IsValid( true );
            }
        }

        // Run sends this value with a fixed comparison, not a configurable one like the name and
        // description criteria.
        [Category( "Process ID" )]
        [BoolConditionalHide( "SearchByProcessID", BoolConditionalHideType.IfFalse )]
        [PropertyIndex( 2 )]
        [VariableType( typeof( string ) )]
        public VariableOrValueDataType ProcessIDValue
        {
            get
            {
                return _processIDValue;
            }
            set
            {
                _processIDValue = value;
                IsValid( true );
            }
        }
        // Run passes this unchanged as the third argument of exchange.Get, and it governs how the
        // exchange treats the combined criteria.
        [Category( "Search Type" )]
        public MessageQueryType QueryType
        {
            get
            {
                return _queryType;
            }
            set
            {
                _queryType = value;
                IsValid( true );
            }
        }

        // This flag needs no value. When it is on, Run adds a fixed criterion of change_done equal
        // to "False", and RunValidation counts it as a search.
        [Category( "Add Criteria" )]
        [DisplayName( "Where the change is open" )]
        [PropertyIndex( 7 )]
        public bool SearchOpenChanges
        {
            get
            {
                return _searchOpenChanges;
            }
            set
            {
                _searchOpenChanges = value;
                IsValid( true );
            }
        }

        [VariableType( typeof( string ) )]
        [Category( "Inputs" )]
        [PropertyIndex( 0 )]
        [ComponentUsage( "The message exchange to send this message to." )]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return this._exchangeConnectionString;
            }
            set
            {
                this._exchangeConnectionString = value;
                IsValid( true );
            }
        }

        [VariableType( typeof( ChangeRequest ), true, true )]
        [Category( "Outputs" )]
        [Editor( typeof( VariableTypeEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public string ResultVariable
        {
            get
            {
                return _resultVariable;
            }
            set
            {
                _resultVariable = value;
                IsValid( true );
            }
        }

        public override string Run( IData data )
        {
            // build the attributes query
            List<ExchangeAttributeQuery> attributeQueries = new List<ExchangeAttributeQuery>();
            
            //process id equals 'xxxxx-xxxx-xxxx-xxxxx-xxxxxxx'
            if (SearchByProcessID)
            {
                ExchangeAttributeQuery pidEquals = new ExchangeAttributeQuery();
                // GetValue resolves the process id from the data or from a literal, and the
                // resulting object is handed to ExchangeAttribute without any conversion.
                pidEquals.Attribute = new ExchangeAttribute( "process_id", ProcessIDValue.GetValue( data ) );
                // The comparison is a fixed enum value cast from an integer, independent of
                // NameQueryType and DescriptionQueryType.
                pidEquals.QueryType = ( MessageQueryAttributeQueryType ) 3;
                attributeQueries.Add( pidEquals );
            }

            //name matches 'value'
            if ( SearchByName )
            {
                ExchangeAttributeQuery nameContains = new ExchangeAttributeQuery();
                // change_title is compared using whatever NameQueryType is configured.
                nameContains.Attribute = new ExchangeAttribute( "change_title", ChangeNameValue.GetValue(data) );
                nameContains.QueryType = NameQueryType;
                attributeQueries.Add( nameContains );
            }

            //description matches 'value'
            if ( SearchByDescription )
            {
                ExchangeAttributeQuery descriptionContains = new ExchangeAttributeQuery();
                descriptionContains.Attribute = new ExchangeAttribute( "change_description", ChangeDescriptionValue.GetValue( data ) );
                descriptionContains.QueryType = DescriptionQueryType;
                attributeQueries.Add( descriptionContains );
            }

            //change is open
            if ( SearchOpenChanges )
            {
                ExchangeAttributeQuery searchOpenObjectsOnly = new ExchangeAttributeQuery();
                // false.ToString() yields "False", so the exchange compares change_done against
                // that text.
                searchOpenObjectsOnly.Attribute = new ExchangeAttribute( "change_done", false.ToString() );
                searchOpenObjectsOnly.QueryType = MessageQueryAttributeQueryType.IsEqualTo;
                attributeQueries.Add( searchOpenObjectsOnly );
            }

            // The connection string is resolved from process data on every run. The generic
            // IMessageExchange.Get is used here, so no cast to a specific exchange type is needed.
            IMessageExchange exchange = MessageExchangeFactory.GetExchange( (string)_exchangeConnectionString.GetValue( data ) );
            // The criteria go to the exchange as an array in the order the blocks above added
            // them: process id, name, description, then open only.
            Message[] results = exchange.Get( typeof( ChangeRequest ), attributeQueries.ToArray(), QueryType );

            //Convert the results from message[] to array, strip out the payload and add them to a list
            List<ChangeRequest> changes = new List<ChangeRequest>();
            foreach( Message message in results )
            {
                // A null payload aborts the whole run with an exception, even if other messages
                // carry valid changes.
                object o = message.PayLoad;
                if ( o == null )
                    throw new Exception( "Result Message PayLoad is Null" );
                // GetType().Equals is an exact type match, so payloads of any other type,
                // subclasses of ChangeRequest included, are skipped without error.
                if ( o.GetType().Equals( typeof( ChangeRequest ) ) )
                    changes.Add( ( ChangeRequest ) message.PayLoad );
            }

            // With no matching payloads, ResultVariable is not written. For example, three
            // messages of which one carries a ChangeRequest produce a one-element array and the
            // Found path.
            if ( changes.Count > 0 )
            {
                data[ResultVariable] = changes.ToArray();
                return SearchChangesAdvanced.OBJECT_EXISTS_PATH;
            }
            return SearchChangesAdvanced.OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public DataDefinition[] GetAddedData( string path )
        {
            // This mirrors Run, where the variable exists only after Found and only when a
            // variable name is configured.
            if ( path == SearchChangesAdvanced.OBJECT_EXISTS_PATH && !string.IsNullOrEmpty( ResultVariable ) )
            {
                DataDefinition[] def = new DataDefinition[]{
						new DataDefinition( this.ResultVariable, typeof( ChangeRequest ), true ) };
                return def;
            }
            return new DataDefinition[0];
        }

        // Base reasons come first, then one reason for each enabled criterion that lacks its
        // value, then the no-criterion reason. For example, SearchByName on with an empty value
        // and every other flag off gives exactly one reason, because the name flag alone counts as
        // a search.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReason[] selfValidationResult = base.RunValidation();
            List<InvalidReason> reasons = new List<InvalidReason>();

            if ( selfValidationResult != null )
                reasons.AddRange( selfValidationResult );

            bool haveSearch = false;
            if ( SearchByName )
            {
                haveSearch = true;
                if ( !ChangeNameValue.IsFilledIn() )
                    reasons.Add( new InvalidReason( this, "Name Search Value must be filled in", new string[] { "ChangeNameValue" } ) );
            }

            if ( SearchByDescription )
            {
                haveSearch = true;
                if ( !ChangeDescriptionValue.IsFilledIn() )
                    reasons.Add( new InvalidReason( this, "Description Search Value must be filled in", new string[] { "ChangeDescriptionValue" } ) );
            }

            if ( SearchByProcessID )
            {
                haveSearch = true;
                if ( !ProcessIDValue.IsFilledIn() )
                    reasons.Add( new InvalidReason( this, "Process ID must be filled in", new string[] { "ProcessIDValue" } ) );
            }

            // The open-only flag needs no value but still counts as a criterion.
            if ( SearchOpenChanges )
            {
                haveSearch = true;
            }

            if ( !haveSearch )
                reasons.Add( new InvalidReason( this, "At least one field must be used in the search" ) );
            return reasons.ToArray();
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] {
					SearchChangesAdvanced.OBJECT_EXISTS_PATH,
					SearchChangesAdvanced.OBJECT_DOES_NOT_EXISTS_PATH };
        }

        // The connection string, result variable, query type, name and description values and both
        // process id keys are read unconditionally. The other settings are guarded by
        // ContainsValue, so when their keys are absent the field initializers stay in effect, for
        // example _searchOpenChanges stays false.
        public override void ReadFromStream( ObjectReadStream info )
        {
            base.ReadFromStream( info );
            this._exchangeConnectionString = info.GetValue<VariableOrValueDataType>( "_exchangeConnectionString" );
            this._resultVariable = info.GetString( "_resultVariable" );
            this._queryType = info.GetValue<MessageQueryType>( "_queryType" );

            if ( info.ContainsValue( "_searchByName" ) )
            {
                this._searchByName = info.GetBoolean( "_searchByName" );
            }

            if ( info.ContainsValue( "_nameQueryType" ) )
            {
                this._nameQueryType = info.GetValue<MessageQueryAttributeQueryType>( "_nameQueryType" );
            }

            this._ChangeNameValue = info.GetValue<VariableOrValueDataType>( "_ChangeNameValue" );

            if ( info.ContainsValue( "_searchByName" ) )
            {
                this._searchByName = info.GetBoolean( "_searchByName" );
            }
            if ( info.ContainsValue( "_searchByDescription" ) )
            {
                this._searchByDescription = info.GetBoolean( "_searchByDescription" );
            }
            if ( info.ContainsValue( "_descriptionQueryType" ) )
            {
                this._descriptionQueryType = info.GetValue<MessageQueryAttributeQueryType>( "_descriptionQueryType" );
            }
            this._ChangeDescriptionValue = info.GetValue<VariableOrValueDataType>( "_ChangeDescriptionValue" );
            // Process id settings are stored under _searchPID and _pidValue rather than their
            // field names, and WriteToStream uses the same keys, so renaming one side alone breaks
            // loading.
            this._searchByProcessId = info.GetBoolean( "_searchPID" );
            this._processIDValue = info.GetValue<VariableOrValueDataType>( "_pidValue" );
            if ( info.ContainsValue( "_searchOpenChanges" ) )
            {
                this._searchOpenChanges = info.GetBoolean( "_searchOpenChanges" );
            }
        }

        // This writes every key that ReadFromStream looks up, and each AddValue key must match its
        // read counterpart exactly.
        public override void WriteToStream( ObjectWriteStream info )
        {
            base.WriteToStream( info );
            info.AddValue( "_exchangeConnectionString", this._exchangeConnectionString );
            info.AddValue( "_resultVariable", this._resultVariable );
            info.AddValue( "_queryType", this._queryType );
            info.AddValue( "_searchByName", this._searchByName );
            info.AddValue( "_nameQueryType", this._nameQueryType );
            info.AddValue( "_ChangeNameValue", this._ChangeNameValue );
            info.AddValue( "_searchByDescription", this._searchByDescription );
            info.AddValue( "_descriptionQueryType", this._descriptionQueryType );
            info.AddValue( "_ChangeDescriptionValue", this._ChangeDescriptionValue );
            info.AddValue( "_searchPID", this._searchByProcessId );
            info.AddValue( "_pidValue", this._processIDValue );
            info.AddValue( "_searchOpenChanges", this._searchOpenChanges );
        }

        #endregion
    }
}
