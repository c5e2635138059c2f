/*
 * Holds SLA settings and tells the data framework how to create and convert the SLA and
 * SLACompliance types. SLALevel stores a name, a description and two BusinessTimeSpan values, one
 * for warning and one for lateness. SLADataHandler creates a new SLA or an empty SLA array and
 * accepts no conversions. SLAComplianceDataHandler treats SLACompliance as an enum and builds its
 * defaults and parsed values through System.Enum.
 */
#region Using Directives

using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

using LogicBase.Core.Ensemble.ReportingStorageGateway;
#endregion

namespace SD.DataTypesCore.Data.Incident
{
    [Serializable]
    public class SLALevel
    {
        #region Constructors
        public SLALevel()
        {
        }

        public SLALevel(string name)
        {
            this.name = name;
        }
        #endregion

        #region Properties
        public string Name{
            get{ return name;  }
            set{ name = value; }
        }
        public string Description{
            get{ return description;  }
            set{ description = value; }
        }

        public BusinessTimeSpan WarnTimeSpan{
            get{ return warnTimeSpan;  }
            set{ warnTimeSpan = value; }
        }
        public BusinessTimeSpan LateTimeSpan{
            get{ return lateTimeSpan;  }
            set{ lateTimeSpan = value; }
        }
        #endregion

        #region Private Members
        private string name;
        private string description;
        /// <summary>
        /// Both spans start as zero-length BusinessTimeSpan objects, so a level built with only a
        /// name still returns a non-null span unless a caller assigns null.
        /// </summary>
        private BusinessTimeSpan warnTimeSpan = new BusinessTimeSpan(new TimeSpan(0));
        private BusinessTimeSpan lateTimeSpan = new BusinessTimeSpan(new TimeSpan(0));


        #endregion
    }

    public class SLADataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array) return new SLA[0];
            else return new SLA();

        }

        public override Type DataType
        {
            get { return typeof(SLA); }
        }

        /// <summary>
        /// Returns false for every type, so this handler accepts no type as a source to convert
        /// into SLA.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }

    public class SLAComplianceDataHandler : AbstractSimpleDataHandler, ISingleValueDataHandler
    {
        #region ISingleValueDataHandler Members

        public override Type DataType
        {
            get { return typeof(SLACompliance); }
        }

        public override object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            else
            {
                // Takes the first entry of Enum.GetValues, which sorts by underlying value rather
                // than by declaration order; an enum with no members makes this throw.
                return Enum.GetValues(DataType).GetValue(0);
            }
        }

        public override Type[] ConvertFromTypes()
        {
            return new Type[] { typeof(String), DataType };
        }

        /// <summary>
        /// A null argument throws at GetType. Any enum value, even one of another enum type, is
        /// returned unchanged. Anything else goes through ToString and a case-sensitive Enum.Parse,
        /// so a member name or a number such as "2" succeeds and an unknown name throws
        /// ArgumentException.
        /// </summary>
        public override object Convert(object o)
        {
            if (o.GetType().IsEnum)
            {
                return o;
            }
            else
            {
                return Enum.Parse(DataType, o.ToString());
            }
        }

        # endregion
    }

}
