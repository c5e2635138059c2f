/*
 * Registers BusinessLocationSearchResult with the LogicBase data-handler system: CreateNew hands
 * back a zero-length array when array is true and a new instance otherwise, and CanConvertFrom
 * rejects every source type.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    public class BusinessLocationSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new BusinessLocationSearchResult[0];
            }
            return new BusinessLocationSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(BusinessLocationSearchResult); }
        }
    }
}
