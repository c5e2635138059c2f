/*
 * A LogicBase data handler for SearchResultSource that makes a fresh object or a zero-length array
 * and reports no type as convertible.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    public class SearchResultSourceHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Set once per handler. CreateNew builds SearchResultSource by name, so keep the two in
        /// step.
        /// </summary>
        private Type dataType = typeof(SearchResultSource);

        public override object CreateNew(bool array)
        {
            if (array)
                return new SearchResultSource[0];
            else
                return new SearchResultSource();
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
