/*
 * A LogicBase data handler for ProcessListing that makes one new object or a zero-length array and
 * reports no type as convertible.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    public class ProcessListHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// This field is fixed when the handler is constructed. CreateNew names ProcessListing
        /// directly, so the two must change together.
        /// </summary>
        private Type dataType = typeof(ProcessListing);

        public override object CreateNew(bool array)
        {
            if (array)
                return new ProcessListing[0];
            else
                return new ProcessListing();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get
            {
                return dataType;
            }
        }
    }
}
