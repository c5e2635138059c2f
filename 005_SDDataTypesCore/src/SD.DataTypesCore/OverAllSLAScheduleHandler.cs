/*
 * Maps an SLA schedule row onto the table named in the attribute through the LogicBase relational
 * mapping base class. The row holds warning and late time spans, an external ID, a name, an
 * incident priority and a VIP flag. Each setter stores the value and then calls MarkDirty. The
 * handler exposes the type to the data layer and builds instances or empty arrays by reflection on
 * DataType.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Common
{
    [Serializable]
    [RelationalMappingTable("ServiceDeskOverAllSLASchedules")]
    public class OverAllSLASchedule : AbstractRelationalMappingObject
    {
        /// <summary>
        /// Only the two BusinessTimeSpan fields pass a converter type to RelationalMappingField;
        /// the string and bool fields use the attribute with no arguments.
        /// </summary>
        [RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
        private BusinessTimeSpan lateTimeSpan;

        public BusinessTimeSpan LateTimeSpan
        {
            get { return lateTimeSpan; }
            set
            {
                lateTimeSpan = value;
                // MarkDirty runs on every assignment, even when the new value equals the old one.
                // A new mapped property should follow the same store-then-mark pattern.
                MarkDirty();
            }
        }

        [RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
        private BusinessTimeSpan warnTimeSpan;

        public BusinessTimeSpan WarnTimeSpan
        {
            get { return warnTimeSpan; }
            set
            {
                warnTimeSpan = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string sLAExternalID;

        public string SLAExternalID
        {
            get { return sLAExternalID; }
            set
            {
                sLAExternalID = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string sLAName;

        public string SLAName
        {
            get { return sLAName; }
            set
            {
                sLAName = value;
                MarkDirty();
            }

        }

        [RelationalMappingField]
        private string incidentPriority;

        public string IncidentPriority
        {
            get { return incidentPriority; }
            set
            {
                incidentPriority = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private bool isVIP;

        public bool IsVIP
        {
            get { return isVIP; }
            set
            {
                isVIP = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Returns null without checking any field, so no combination of values is refused here.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return null;
        }

    }

    public class OverAllSLAScheduleDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(OverAllSLASchedule); }
        }

        /// <summary>
        /// Array.CreateInstance and Activator.CreateInstance both take DataType, so changing that
        /// property changes what is created. The single-instance path needs a public parameterless
        /// constructor, which OverAllSLASchedule has implicitly.
        /// </summary>
        public override object CreateNew(bool array)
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
