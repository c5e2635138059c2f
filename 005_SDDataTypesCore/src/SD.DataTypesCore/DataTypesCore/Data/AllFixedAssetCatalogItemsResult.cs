/*
 * Holds one fixed-asset catalog row as a plain serializable object and registers it with the
 * LogicBase data-handler system. AllFixedAssetCatalogItemsResult is a set of get/set properties
 * over private fields, with no validation or change tracking.
 * AllFixedAssetCatalogItemsResultDataHandler reports which type it serves and builds either a
 * fresh instance or an empty array of it.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    /// <summary>
    /// [Serializable] runtime serialization writes the private fields by name, so renaming a field
    /// such as unitCostField changes the serialized form.
    /// </summary>
    [Serializable]
    public class AllFixedAssetCatalogItemsResult
    {
        private Guid field_ResourceGuidField;
        private string nameField;
        private string descriptionField;
        private string partNumberField;
        private string catalogField;
        /// <summary>
        /// Kept as a double; no rounding is applied on get or set.
        /// </summary>
        private double unitCostField;
        private string resourceTypeField;
        private string manufacturerField;
        private string modelField;
        /// <summary>
        /// A string rather than a bool; the class stores whatever text it is given and never
        /// interprets it.
        /// </summary>
        private string inactiveField;
        private string createdByField;
        /// <summary>
        /// An unset DateTime field reads back as DateTime.MinValue, because the struct default is
        /// returned as is.
        /// </summary>
        private DateTime createdDateField;
        private string modifiedByField;
        private DateTime modifiedDateField;

        public Guid Field_ResourceGuidField
        {
            get { return this.field_ResourceGuidField; }
            set { this.field_ResourceGuidField = value; }
        }

        public string NameField
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        public string DescriptionField
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }

        public string PartNumberField
        {
            get { return this.partNumberField; }
            set { this.partNumberField = value; }
        }
        public string CatalogField
        {
            get { return this.catalogField; }
            set { this.catalogField = value; }
        }

        public double UnitCostField
        {
            get { return this.unitCostField; }
            set { this.unitCostField = value; }
        }

        public string ResourceTypeField
        {
            get { return this.resourceTypeField; }
            set { this.resourceTypeField = value; }
        }

        public string ManufacturerField
        {
            get { return this.manufacturerField; }
            set { this.manufacturerField = value; }
        }

        public string ModelField
        {
            get { return this.modelField; }
            set { this.modelField = value; }
        }

        public string InactiveField
        {
            get { return this.inactiveField; }
            set { this.inactiveField = value; }
        }
        public string CreatedByField
        {
            get { return this.createdByField; }
            set { this.createdByField = value; }
        }

        public DateTime CreatedDateField
        {
            get { return this.createdDateField; }
            set { this.createdDateField = value; }
        }

        public string ModifiedByField
        {
            get { return this.modifiedByField; }
            set { this.modifiedByField = value; }
        }

        public DateTime ModifiedDateField
        {
            get { return this.modifiedDateField; }
            set { this.modifiedDateField = value; }
        }
    }

    public class AllFixedAssetCatalogItemsResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// With array true this returns a zero-length AllFixedAssetCatalogItemsResult[]. Otherwise
        /// it returns a new instance whose strings are null, whose cost is 0 and whose dates are
        /// DateTime.MinValue.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new AllFixedAssetCatalogItemsResult[0];
            }
            return new AllFixedAssetCatalogItemsResult();
        }

        /// <summary>
        /// Answers false for every type, so this handler offers no conversion from other data
        /// types.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(AllFixedAssetCatalogItemsResult); }
        }
    }
}
