/*
 * Holds plain records for search answers: locations, operating systems, environments, users,
 * hardware items and general hits. Each is a mutable set of string properties over private fields,
 * marked serializable so binary serializers can copy the fields, while XML serialization goes
 * through the public properties. None of them validates or normalizes what it stores, and every
 * field starts as null. Only SearchResult nests another type, a SearchResultSource object.
 */
using System;

namespace SD.DataTypesCore.Data.Common
{
    // The result types that the data handlers of this folder name and the ServiceDesk
    // data services answer with.

    [Serializable]
    public class BusinessLocationSearchResult
    {
        private string name;
        /// <summary>
        /// LocationUniqueId is kept as an opaque string, and nothing here checks its format or
        /// uniqueness.
        /// </summary>
        private string locationUniqueId;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string LocationUniqueId
        {
            get { return locationUniqueId; }
            set { locationUniqueId = value; }
        }
    }

    [Serializable]
    public class OperatingSystemSearchResult
    {
        private string name;
        /// <summary>
        /// Version is a string, so values compare as text rather than as numbers: "10" sorts before
        /// "9".
        /// </summary>
        private string version;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }
    }

    [Serializable]
    public class EnvironmentSearchResult
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    [Serializable]
    public class UserSearchResult
    {
        /// <summary>
        /// Nothing ties UserUniqueId, DisplayName and Email together, so any of them may be null
        /// independently.
        /// </summary>
        private string userUniqueId;
        private string displayName;
        private string email;

        public string UserUniqueId
        {
            get { return userUniqueId; }
            set { userUniqueId = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }
    }

    [Serializable]
    public class AllHardwareSearchResult
    {
        /// <summary>
        /// All six hardware fields are free text with no enumerated values, so a Status is whatever
        /// the producer wrote.
        /// </summary>
        private string assetType;
        private string itemName;
        private string manufacturer;
        private string model;
        private string partNumber;
        private string status;

        public string AssetType
        {
            get { return assetType; }
            set { assetType = value; }
        }

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        public string Model
        {
            get { return model; }
            set { model = value; }
        }

        public string PartNumber
        {
            get { return partNumber; }
            set { partNumber = value; }
        }

        public string Status
        {
            get { return status; }
            set { status = value; }
        }
    }

    [Serializable]
    public class SearchResult
    {
        private string title;
        private string url;
        /// <summary>
        /// Source holds a reference to a separate object, so copies of a SearchResult made by
        /// assigning properties share one SearchResultSource; serializing the result writes the
        /// nested object along with it.
        /// </summary>
        private SearchResultSource source;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public SearchResultSource Source
        {
            get { return source; }
            set { source = value; }
        }
    }

    [Serializable]
    public class SearchResultSource
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
