/*
 * A LogicBase data handler for SearchResult that makes a fresh object or a zero-length array and
 * reports no type as convertible.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    public class SearchResultHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Set once per handler. CreateNew builds SearchResult by name, so keep the two in step.
        /// </summary>
        private Type dataType = typeof(SearchResult);

        public override object CreateNew(bool array)
        {
            if (array)
                return new SearchResult[0];
            else
                return new SearchResult();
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
