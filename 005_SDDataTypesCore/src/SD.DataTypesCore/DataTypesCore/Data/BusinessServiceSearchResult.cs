/*
 * Carries one business-service search hit as a serializable property bag and registers it with the
 * data-handler system. BusinessServiceSearchResult only stores the eight strings it is given, with
 * no checks or defaults beyond null. The handler exposes its type, builds a blank instance or an
 * empty array, and declares no conversions.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    [Serializable]
    public class BusinessServiceSearchResult
    {
        private string name;
        private string description;
        private string serviceUniqueId;
        private string source;
        private string ownerId;
        private string ownerEmail;
        private string ownerName;
        private string url;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string ServiceUniqueId
        {
            get { return serviceUniqueId; }
            set { serviceUniqueId = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public string OwnerId
        {
            get { return ownerId; }
            set { ownerId = value; }
        }

        public string OwnerEmail
        {
            get { return ownerEmail; }
            set { ownerEmail = value; }
        }

        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }
    }

    /// <summary>
    /// DataType is what ties this handler to BusinessServiceSearchResult. CreateNew returns a new
    /// BusinessServiceSearchResult[0], or a fresh object whose properties are all null.
    /// </summary>
    public class BusinessServiceSearchResultSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new BusinessServiceSearchResult[0];
            }
            return new BusinessServiceSearchResult();
        }

        /// <summary>
        /// Returns false for any type, so no value of another type is converted into a
        /// BusinessServiceSearchResult here.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(BusinessServiceSearchResult); }
        }
    }
}
