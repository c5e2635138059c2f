/*
 * Groups four string arrays, for services, systems, software and hardware, into one serializable
 * lookup result. It registers that type with the data-handler system through a handler that
 * creates blank instances or empty arrays and accepts no conversions.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    [Serializable]
    public class CategoryTypeItemLookupSearchResult
    {
        private string[] allServices;
        private string[] allSystems;
        private string[] allSoftware;
        private string[] allHardware;

        /// <summary>
        /// Each array property stores and returns the caller's array reference itself, so every
        /// holder sees changes to its elements. All four arrays start null, not empty.
        /// </summary>
        public string[] AllServices
        {
            get { return this.allServices; }
            set { this.allServices = value; }
        }

        public string[] AllSystems
        {
            get { return this.allSystems; }
            set { this.allSystems = value; }
        }

        public string[] AllSoftware
        {
            get { return this.allSoftware; }
            set { this.allSoftware = value; }
        }

        public string[] AllHardware
        {
            get { return this.allHardware; }
            set { this.allHardware = value; }
        }
    }

    public class CategoryTypeItemLookupSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new CategoryTypeItemLookupSearchResult[0];
            }
            return new CategoryTypeItemLookupSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(CategoryTypeItemLookupSearchResult); }
        }
    }
}
