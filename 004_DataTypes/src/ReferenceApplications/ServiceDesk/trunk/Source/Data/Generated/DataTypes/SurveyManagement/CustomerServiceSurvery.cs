/*
 * Holds customer survey scores as four integer fields tagged for relational mapping, layered on
 * the shared base survey data. Each score is exposed through a plain property and tagged so that
 * ToString lists it. The paired handler creates blank instances or empty arrays for the data
 * framework and refuses conversion from any other type, so callers must supply this exact type.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using System.Data;
using LogicBase.Core.Data;
using LogicBase.Core;

namespace Brareza.ServiceDesk.Data
{
    #region CustomerServiceSurvery

    [Serializable]
    [RelationalMappingTable("ServiceDeskSurveyData")]
    [CustomToString]
    public class CustomerServiceSurvery :
    SD.DataTypesCore.Data.Release.BaseSurveyData
    {
        #region Fields

        /// <summary>
        /// All four scores default to 0 and their setters accept any int, including negatives. No
        /// range is enforced here, so an unset score cannot be told apart from a real zero.
        /// </summary>
        [RelationalMappingField]
        private int _qualityOfDiagnosis;

        [RelationalMappingField]
        private int _qualityOfSolution;

        [RelationalMappingField]
        private int _speedOfService;

        [RelationalMappingField]
        private int _overallQuality;

        #endregion

        #region Methods

        /// <summary>
        /// For example, with scores 4, 5, 3 and 4 the text begins "Type: CustomerServiceSurvery".
        /// It then has lines such as "QualityOfDiagnosis: 4" and "SpeedOfService: 3", plus tagged
        /// inherited properties, in GetProperties order.
        /// </summary>
        public override string ToString()
        {
            Type t = this.GetType();
            if (t.GetCustomAttributes(typeof(CustomToStringAttribute), true).Length > 0)
            {
                string message = "Type: " + t.Name;
                foreach (PropertyInfo prop in t.GetProperties())
                {
                    if (prop.GetCustomAttributes(typeof(IncludeInToStringAttribute), true).Length > 0)
                    {
                        message = message + System.Environment.NewLine + prop.Name + ": " + prop.GetValue(this, null);
                    }
                }
                return message;
            }
            return base.ToString();
        }
        #endregion

        #region Properties

        [IncludeInToString]
        public int QualityOfDiagnosis
        {
            get { return _qualityOfDiagnosis; }
            set { _qualityOfDiagnosis = value; }
        }

        [IncludeInToString]
        public int QualityOfSolution
        {
            get { return _qualityOfSolution; }
            set { _qualityOfSolution = value; }
        }

        [IncludeInToString]
        public int SpeedOfService
        {
            get { return _speedOfService; }
            set { _speedOfService = value; }
        }

        [IncludeInToString]
        public int OverallQuality
        {
            get { return _overallQuality; }
            set { _overallQuality = value; }
        }

        #endregion

    } //End of Data Class.
    #endregion

    #region CustomerServiceSurveryDataHandler

    /// <summary>
    /// CreateNew(true) returns a zero-length array of the survey type, and CreateNew(false) a new
    /// instance through its public parameterless constructor. CanConvertFrom is false for every
    /// type.
    /// </summary>
    public class CustomerServiceSurveryDataHandler : AbstractDataHandler
    {
        public override Type DataType
        {
            get
            {
                return typeof(CustomerServiceSurvery);
            }
        }

        public override object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            else
                return Activator.CreateInstance(DataType);
        }

        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }
    }
    #endregion

} // End of namespace
