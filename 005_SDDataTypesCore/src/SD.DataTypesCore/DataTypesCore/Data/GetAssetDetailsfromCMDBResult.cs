/*
 * Holds the details looked up for one asset as a serializable object. It pairs a
 * ReportProcessReference identifying the asset with seven descriptive strings: manufacturer,
 * hardware and software type, software manufacturer, operating system and version, and linked
 * business service. Every property is a plain pass-through to its private field, so nothing is
 * validated, trimmed or defaulted, and an unset string reads as null.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.ReportingStorageGateway;

namespace SD.DataTypesCore.Data.Common
{
    /// <summary>
    /// Runtime serialization records the private field names, such as assetReferenceField, not the
    /// property names, so renaming a field alters the serialized shape.
    /// </summary>
    [Serializable]
    public class GetAssetDetailsfromCMDBResult
    {
        private ReportProcessReference assetReferenceField;
        private string manufacturerNameField;
        private string hardwareTypeField;
        private string softwareTypeField;
        private string softwareManufacturerField;
        private string operatingSystemField;
        private string associatedBusinessServiceField;
        private string operatingSystemVersionField;

        public ReportProcessReference AssetReference
        {
            get { return this.assetReferenceField; }
            set { this.assetReferenceField = value; }
        }

        public string ManufacturerName
        {
            get { return this.manufacturerNameField; }
            set { this.manufacturerNameField = value; }
        }

        public string HardwareType
        {
            get { return this.hardwareTypeField; }
            set { this.hardwareTypeField = value; }
        }

        public string SoftwareType
        {
            get { return this.softwareTypeField; }
            set { this.softwareTypeField = value; }
        }

        public string SoftwareManufacturer
        {
            get { return this.softwareManufacturerField; }
            set { this.softwareManufacturerField = value; }
        }

        public string OperatingSystem
        {
            get { return this.operatingSystemField; }
            set { this.operatingSystemField = value; }
        }

        public string AssociatedBusinessService
        {
            get { return this.associatedBusinessServiceField; }
            set { this.associatedBusinessServiceField = value; }
        }

        public string OperatingSystemVersion
        {
            get { return this.operatingSystemVersionField; }
            set { this.operatingSystemVersionField = value; }
        }
    }
}
