/*
 * Pairs a process ID with its title in a serializable class and registers it with the LogicBase
 * data layer through a handler that creates new instances or empty arrays and reports no other
 * type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class BaseProblemList
    {
        private string processIDField;

        private string processTitleField;

        public string ProcessID
        {
            get
            {
                return this.processIDField;
            }
            set
            {
                this.processIDField = value;
            }
        }

        public string ProcessTitle
        {
            get
            {
                return this.processTitleField;
            }
            set
            {
                this.processTitleField = value;
            }
        }
    }

    public class BaseProblemListDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// With array true the result is a zero-length BaseProblemList[]; otherwise it is a new
        /// object whose ProcessID and ProcessTitle are both null until set.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new BaseProblemList[0];
            else
                return new BaseProblemList();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(BaseProblemList); }
        }
    }
}
