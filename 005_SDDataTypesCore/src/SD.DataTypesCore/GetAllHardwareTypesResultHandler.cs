/*
 * A LogicBase data handler for AllHardwareSearchResult that reports that type, builds one new
 * instance or a zero-length array depending on the flag, and reports no type as convertible.
 */
using System;

namespace SD.DataTypesCore.Data.Common
{
    public class GetAllHardwareTypesResultHandler : LogicBase.Core.Data.AbstractDataHandler, LogicBase.Core.Data.IMultipleValueDataHandler
    {
        /// <summary>
        /// The array flag picks between an empty array and a single fresh object.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new AllHardwareSearchResult[0];
            }
            else
            {
                return new AllHardwareSearchResult();
            }
        }

        protected override bool CanConvertFrom(System.Type type)
        {
            return false;
        }

        public override System.Type DataType
        {
            get
            {
                return typeof(AllHardwareSearchResult);
            }
        }
    }
}
