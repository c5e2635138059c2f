/*
 * Describes one department found by a search: its name, contact details, creator and two Guid
 * identifiers, held in a serializable class of plain get/set properties that do no validation. A
 * handler exposes the type to the LogicBase data layer. It reports the type, creates a blank
 * record or an empty array of records, and reports no other type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class DepartmentSearchResult
    {

        private string nameField;

        /// <summary>
        /// Guid is a value type, so a new record holds default(Guid) here rather than null, and
        /// code testing for an unset ID must compare against that default.
        /// </summary>
        private System.Guid resourceGuidField;

        private string descriptionField;

        private string emailField;

        /// <summary>
        /// ResourceType is a Guid as well, not a string, so it shares the non-null default
        /// described for ResourceGuid.
        /// </summary>
        private System.Guid resourceTypeField;

        private string faxField;

        private string telephoneField;

        private string createdByField;

        /// <summary>
        /// DateTime is a value type, so an unset creation date reads as DateTime.MinValue, not
        /// null.
        /// </summary>
        private System.DateTime createdDateField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public System.Guid ResourceGuid
        {
            get
            {
                return this.resourceGuidField;
            }
            set
            {
                this.resourceGuidField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        public System.Guid ResourceType
        {
            get
            {
                return this.resourceTypeField;
            }
            set
            {
                this.resourceTypeField = value;
            }
        }

        public string Fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        public string Telephone
        {
            get
            {
                return this.telephoneField;
            }
            set
            {
                this.telephoneField = value;
            }
        }

        public string CreatedBy
        {
            get
            {
                return this.createdByField;
            }
            set
            {
                this.createdByField = value;
            }
        }

        public System.DateTime CreatedDate
        {
            get
            {
                return this.createdDateField;
            }
            set
            {
                this.createdDateField = value;
            }
        }
    }

    public class DepartmentSearchResultHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// True returns a zero-length DepartmentSearchResult[]. False returns a new record whose
        /// strings are null and whose Guid and DateTime fields hold their defaults.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new DepartmentSearchResult[0];
            }
            else
            {
                return new DepartmentSearchResult();
            }
        }

        /// <summary>
        /// Returns false whatever type is passed, so no source type is reported as convertible.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(DepartmentSearchResult); }
        }
    }
}
