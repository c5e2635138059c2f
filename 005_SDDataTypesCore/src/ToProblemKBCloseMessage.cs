/*
 * Carries knowledge base closing data in a serializable class. It holds two flags, KBWasCreated
 * and Rejected, plus seven strings: category and article IDs, article name and description,
 * approver, message and resource type. The setters store values without checks, and nothing ties
 * the two flags together, so both can be true at once. A handler exposes the type to the LogicBase
 * data layer, creating a blank message or an empty array, and reports no type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToProblemKBCloseMessage
    {
        private bool kBWasCreated;

        private string categoryID;

        /// <summary>
        /// Stored as a string, as is CategoryID, and no format is checked.
        /// </summary>
        private string articleID;

        /// <summary>
        /// Both bools default to false, so a blank message reads as neither created nor rejected.
        /// </summary>
        private bool rejected;

        private string articleName;

        private string articleDescription;

        private string approver;

        private string message;

        /// <summary>
        /// This is a string, unlike the Guid ResourceType on DepartmentSearchResult, so the two
        /// cannot be assigned to each other without conversion.
        /// </summary>
        private string resourceType;

        public bool KBWasCreated
        {
            get
            {
                return this.kBWasCreated;
            }
            set
            {
                this.kBWasCreated = value;
            }
        }

        public string CategoryID
        {
            get
            {
                return this.categoryID;
            }
            set
            {
                this.categoryID = value;
            }
        }

        public string ArticleID
        {
            get
            {
                return this.articleID;
            }
            set
            {
                this.articleID = value;
            }
        }

        public bool Rejected
        {
            get
            {
                return this.rejected;
            }
            set
            {
                this.rejected = value;
            }
        }

        public string ArticleName
        {
            get
            {
                return this.articleName;
            }
            set
            {
                this.articleName = value;
            }
        }

        public string ArticleDescription
        {
            get
            {
                return this.articleDescription;
            }
            set
            {
                this.articleDescription = value;
            }
        }

        public string Approver
        {
            get
            {
                return this.approver;
            }
            set
            {
                this.approver = value;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        public string ResourceType
        {
            get
            {
                return this.resourceType;
            }
            set
            {
                this.resourceType = value;
            }
        }
    }

    public class ToProblemKBCloseMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            // False gives a message with seven null strings and both flags false.
            if (array)
                return new ToProblemKBCloseMessage[0];
            else
                return new ToProblemKBCloseMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToProblemKBCloseMessage); }
        }

        protected override bool CanConvertFrom(Type type)
        {
            // Returns false for any type given.
            return false;
        }
    }
}
