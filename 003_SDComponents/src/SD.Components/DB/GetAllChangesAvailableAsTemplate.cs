/*
 * Looks up every ChangeRequest whose is_available_as_template field equals "True" through a
 * relational-mapper message exchange, then routes the workflow by whether any came back. Run
 * resolves the exchange connection string from the process data, queries the exchange, stores the
 * resulting array in the variable named by ResultVariable and returns "Found" or "Not Found".
 * GetConnectionPaths advertises those same two path names, and GetAddedData declares the output
 * variable only for "Found". WriteToStream persists the two configured fields under their own
 * names and ReadFromStream restores them, so the keys in both methods must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using System.ComponentModel;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Messaging;
using Brareza.ServiceDesk.Data;
using LogicBase.Framework;
using LogicBase.Core.Messaging.Implementations;

namespace SD.Components.DB
{
    [ServiceContext( "ServiceDesk" )]
    [ComponentCategory( "ServiceDesk.Data.Changes" )]
    public class GetAllChangesAvailableAsTemplate : LogicBase.Core.AbstractMultiPathProcessComponent, LogicBase.Core.IMultiPathDataAdded
    {

        #region Constants
        /// <summary>
        /// These path names must match the strings Run returns, the list in GetConnectionPaths and
        /// the test in GetAddedData, so change them together.
        /// </summary>
        const string OBJECT_EXISTS_PATH = "Found";
        const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";
        #endregion

        #region Component Variables
        /// <summary>
        /// Holds either a literal connection string or a process variable reference, resolved
        /// against the process data on each run.
        /// </summary>
        VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType( typeof( string ), "lme://server[:port]/queueName" );
        string _resultVariable;
        #endregion

        #region Properties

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

        #endregion

        public override string Run( IData data )
        {
            // GetValue resolves the setting against this run's data, and the explicit cast on the
            // next line throws InvalidCastException if the factory hands back a different exchange
            // type.
            string ConnectionString = (string)_exchangeConnectionString.GetValue( data );
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange( ConnectionString );

            // Get all Change Templates marked as 'available'
            WhereCondition condition1 = new FieldWhereCondition( "is_available_as_template", MessageQueryAttributeQueryType.IsEqualTo, true.ToString() );
            // The comparison text comes from bool.ToString(), so the field is matched against
            // "True".
            Array Results = exchange.GetObjectsWhere( typeof( ChangeRequest ), new WhereCondition[] { condition1 } );
           
            // A null or empty result leaves ResultVariable unwritten, so steps on the Not Found
            // path must not read it.
            if ( Results != null && Results.Length > 0 )
            {
                data[ResultVariable] = Results;
                return GetAllChangesAvailableAsTemplate.OBJECT_EXISTS_PATH;
            }

            return GetAllChangesAvailableAsTemplate.OBJECT_DOES_NOT_EXISTS_PATH;

        }

        public DataDefinition[] GetAddedData( string path )
        {
            // This mirrors Run, where the variable exists only after Found and only when a
            // variable name has been configured.
            if ( path == GetAllChangesAvailableAsTemplate.OBJECT_EXISTS_PATH && !string.IsNullOrEmpty( ResultVariable ) )
            {
                DataDefinition[] def = new DataDefinition[]{
                        new DataDefinition( this.ResultVariable, typeof( ChangeRequest ), true ) };
                return def;
            }
            return new DataDefinition[0];
        }

        /// <summary>
        /// There are no checks beyond the base ones, and copying into a list turns a null base
        /// result into an empty array.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReason[] selfValidationResult = base.RunValidation();
            List<InvalidReason> reasons = new List<InvalidReason>();

            if ( selfValidationResult != null )
                reasons.AddRange( selfValidationResult );

            return reasons.ToArray();
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] {
                    GetAllChangesAvailableAsTemplate.OBJECT_EXISTS_PATH,
                    GetAllChangesAvailableAsTemplate.OBJECT_DOES_NOT_EXISTS_PATH };
        }

        public override void ReadFromStream( ObjectReadStream info )
        {
            base.ReadFromStream( info );
            this._exchangeConnectionString = info.GetValue<VariableOrValueDataType>( "_exchangeConnectionString" );
            this._resultVariable = info.GetString( "_resultVariable" );
         }

        public override void WriteToStream( ObjectWriteStream info )
        {
            base.WriteToStream( info );
            info.AddValue( "_exchangeConnectionString", this._exchangeConnectionString );
            info.AddValue( "_resultVariable", this._resultVariable );
         }

    }
}
