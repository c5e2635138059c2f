using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    /// <summary>
    /// Serializable. The field _name, not the Name property, is what runtime serialization records.
    /// </summary>
    [System.Serializable()]
    public class ToIncidentRemoveFromHold
    {
        private string _name;
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
    }

    public class ToIncidentRemoveFromHoldDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Returns an empty array, or an instance whose Name is null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentRemoveFromHold[0];
            else
                return new ToIncidentRemoveFromHold();
        }

        public override Type DataType
        {
            get { return typeof(ToIncidentRemoveFromHold); }
        }

        /// <summary>
        /// Conversion from any other type is refused.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
