using System;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging;
using LogicBase.Core.PersistenceManagement;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Release
{
    /// <summary>
    /// Acts as an interface to the ServiceDeskSurveyData table in the database. This abstract
    /// class mimics the structure of the database
    /// table to provide the bridge between the rest of the
    /// code and the database table.
    /// </summary>
    [Serializable]
    [RelationalMappingTable("ServiceDeskSurveyData")]
    public abstract class BaseSurveyData : AbstractRelationalMappingObject
    {
        /// <summary>
        /// Every setter here calls MarkDirty after storing the value. A score that was never set
        /// reads as 0.
        /// </summary>
        [RelationalMappingField]
        private decimal score;
        public decimal Score
        {
            get { return score; }
            set
            {
                score = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// The column name is given in lowercase with type NTEXT. The string, not the field name,
        /// binds the column.
        /// </summary>
        [RelationalMappingField("comments", "NTEXT")]
        private string comments;
        public string Comments
        {
            get { return comments; }
            set
            {
                comments = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string processID;
        public string ProcessID
        {
            get { return processID; }
            set
            {
                processID = value;
                MarkDirty();
            }

        }

        /// <summary>
        /// Performs no checks and returns null rather than an empty array.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return null;
        }
    }

    /// <summary>
    /// A Type Handler for Converting from database.
    /// </summary>
    public class BaseSurveyDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(BaseSurveyData); }
        }

        /// <summary>
        /// With array true, returns an empty array of BaseSurveyData. Otherwise returns one new
        /// instance of DataType.
        /// </summary>
        public override Object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            else
            {
                return Activator.CreateInstance(DataType);
            }

        }

        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }

    }



}
