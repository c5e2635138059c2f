/*
 * Fetches change requests whose schedule falls between two dates and routes on whether anything
 * came back. Run resolves the queue connection string and both dates from process data, passes
 * them to ChangeRequestDBComponents.GetChangeRequestsByDateScheduled with the dates converted to
 * strings, and stores the result in the variable named by ResultVariableName. MethodCanReturnNull
 * links three members: it decides whether GetConnectionPaths offers the NoResult path, whether a
 * null result returns that path or throws, and it pairs with GetAddedData, which declares the
 * output only for Done. All five settings round-trip through WriteToStream and ReadFromStream
 * under matching keys.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using SD.Data;
using LogicBase.Framework;

namespace SD.Components.DB
{
    /// <summary>
    /// Retrieve changes based on the schedule start and end dates. 
    /// </summary>
    [ServiceContext( "ServiceDesk" )]
    [ComponentCategory( "ServiceDesk.Data.Changes" )]
    [PropertyPageJoin("Params Usage",new string[]{ "input params","output params"})]
    [Serializable]
    public class GetChangesByDateScheduled : LogicBase.Core.AbstractMultiPathProcessComponent, IStorable, LogicBase.Core.IMultiPathDataAdded
    {

        // Path names are used by GetConnectionPaths, Run and GetAddedData, so a change here must
        // be reflected in all three.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        public GetChangesByDateScheduled()
            : base()
        {
        }

        #region methods

        // When false, only the Done path is offered and Run treats a null query result as an error
        // instead of routing it.
        [Category( "output" )]
        public bool MethodCanReturnNull
        {
            get
            {
                return _canReturnNull;
            }
            set
            {
                _canReturnNull = value;
            }
        }

        [VariableType( typeof( DateTime ) )]
        [Category( "input" )]
        public VariableOrValueDataType firstDate
        {
            get
            {
                return _firstDate;
            }
            set
            {
                _firstDate = value;
                IsValid( true );
            }
        }

        [VariableType( typeof( DateTime ) )]
        [Category( "input" )]
        public VariableOrValueDataType lastDate
        {
            get
            {
                return _lastDate;
            }
            set
            {
                _lastDate = value;
                IsValid( true );
            }
        }

        [VariableType( typeof( string ) )]
        [Category( "input" )]
        public VariableOrValueDataType exchangeQueueName
        {
            get
            {
                return _exchangeQueueName;
            }
            set
            {
                _exchangeQueueName = value;
                IsValid( true );
            }
        }

        [VariableType( typeof( ChangeRequestSearchResult ), true, true )]
        [Category( "output" )]
        [Editor( typeof( LogicBase.Core.Data.TypeEditors.VariableTypeEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        [StringNotEmptyRule( "'ResultVariableName' must be supplied" )]
        public String ResultVariableName
        {
            get
            {
                return this._resultName;
            }
            set
            {
                _resultName = value;
                IsValid( true );
            }
        }

        // This checks only that a queue name is supplied and does not call the base validation.
        // The date inputs get no check here.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList returnValue = new InvalidReasonsList();

            if ( !exchangeQueueName.IsFilledIn() )
            {
                returnValue.Add( new InvalidReason( this, "exchangeQueueName must be filled in", BreakLevel.Assembly, "exchangeQueueName" ) );
            }
            return returnValue.GetInvalidReasons();
        }

        // Each key written here has a counterpart read in ReadFromStream, and the two sets of keys
        // must match exactly.
        public override void WriteToStream( ObjectWriteStream stream )
        {
            base.WriteToStream( stream );
            stream.AddValue( "_canReturnNull", _canReturnNull );
            stream.AddValue( "_firstDate", _firstDate );
            stream.AddValue( "_lastDate", _lastDate );
            stream.AddValue( "_exchangeQueueName", _exchangeQueueName );
            stream.AddValue( "_resultName", _resultName );
        }

        // Reads back the keys WriteToStream writes, restoring the dates and the queue name as
        // VariableOrValueDataType objects.
        public override void ReadFromStream( ObjectReadStream stream )
        {
            base.ReadFromStream( stream );
            _canReturnNull = stream.GetBoolean( "_canReturnNull" );
            _firstDate = ( VariableOrValueDataType ) stream.GetValue( "_firstDate", typeof( VariableOrValueDataType ) );
            _lastDate = ( VariableOrValueDataType ) stream.GetValue( "_lastDate", typeof( VariableOrValueDataType ) );
            _exchangeQueueName = ( VariableOrValueDataType ) stream.GetValue( "_exchangeQueueName", typeof( VariableOrValueDataType ) );
            _resultName = stream.GetString( "_resultName" );
        }

        // The path list depends on MethodCanReturnNull, so toggling that setting changes which
        // outgoing connections the component can have.
        public override string[] GetConnectionPaths()
        {
            if ( MethodCanReturnNull )
            {
                return new string[]{
					GetChangesByDateScheduled.DonePath,
					GetChangesByDateScheduled.NoResultPath };
            }
            else
            {
                return new string[]{
					GetChangesByDateScheduled.DonePath };
            }
        }

        public override string Run( IData data )
        {
            try
            {
                String connectionString = ( string ) exchangeQueueName.GetValue( data );
                // These are unboxing casts, so each one throws if the resolved value is null or is
                // not a DateTime.
                DateTime tD_minStartDate = ( DateTime ) firstDate.GetValue( data );
                DateTime tD_maxEndDate = ( DateTime ) lastDate.GetValue( data );

                String resultVariableName = ResultVariableName;
                // Both dates are passed as strings from DateTime.ToString(), whose format depends
                // on the thread's current culture, so the callee has to parse them in that same
                // culture.
                data[resultVariableName] = ChangeRequestDBComponents.GetChangeRequestsByDateScheduled( connectionString, tD_minStartDate.ToString(), tD_maxEndDate.ToString() );

                // The branch reads the result back through the data indexer rather than from a
                // local. When MethodCanReturnNull is true, a null result routes to NoResult with
                // the variable left set to null.
                if (data[resultVariableName] == null && MethodCanReturnNull)
                {
                    return GetChangesByDateScheduled.NoResultPath;
                }

                // With a null result and MethodCanReturnNull false, the error is logged only when
                // error logging is enabled and then thrown. The catch below logs its message again
                // at debug level.
                if( data[resultVariableName] == null && !MethodCanReturnNull )
                {
                    Exception validationException = new Exception( "Null return is not allowed" );
                    if ( this.IsErrorEnabled )
                        this.LogError( data, validationException );
                    throw validationException;
                }
                return GetChangesByDateScheduled.DonePath;
            }
            catch ( Exception exc )
            {
                // Every failure, including the null-result exception, is logged at debug level and
                // then rethrown with a bare throw, which keeps the original stack trace.
                this.LogDebug( data, exc.Message );
                throw;
            }

        }

        public DataDefinition[] GetAddedData( string path )
        {
            List<DataDefinition> dataDefinition = new List<DataDefinition>();

            // The output is declared only for Done, because NoResult leaves a null value behind. A
            // null or empty name yields no definitions at all.
            if ( ( ResultVariableName != null && ResultVariableName != "" ) && ( path == GetChangesByDateScheduled.DonePath ) )
                dataDefinition.Add( new DataDefinition( ResultVariableName, typeof( ChangeRequestSearchResult ), true ) );

            return dataDefinition.ToArray();
        }


        #endregion


        #region members


        // These are the defaults for a new component. _resultName starts as ChangeRequestResults,
        // so the output name that must be supplied is filled in from the start.
        private bool _canReturnNull = false;
        private VariableOrValueDataType _firstDate = new VariableOrValueDataType( typeof( DateTime ) );
        private VariableOrValueDataType _lastDate = new VariableOrValueDataType( typeof( DateTime ) );
        private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType( typeof( String ) );
        private String _resultName = "ChangeRequestResults";
        #endregion
    }
}
