/*
 * Registers two search-result types, OperatingSystemSearchResult and EnvironmentSearchResult, with
 * the LogicBase data-handler system. Each handler reports its type through DataType, creates a
 * blank instance or a zero-length array in CreateNew, and refuses conversion from every other
 * type.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    public class OperatingSystemSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new OperatingSystemSearchResult[0];
            }
            return new OperatingSystemSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(OperatingSystemSearchResult); }
        }
    }

    /// <summary>
    /// Serves EnvironmentSearchResult: CreateNew(true) returns new EnvironmentSearchResult[0], and
    /// CreateNew(false) returns a new instance.
    /// </summary>
    public class EnvironmentSearchResultSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new EnvironmentSearchResult[0];
            }
            return new EnvironmentSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(EnvironmentSearchResult); }
        }
    }
}
