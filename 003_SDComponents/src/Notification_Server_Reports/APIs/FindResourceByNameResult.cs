/*
 * Holds one row of the find-resource-by-name report: three Guid identifiers, descriptive strings,
 * and the time of the last barcode scan. FindResourceByName fills instances by reflection,
 * matching each report column to a property after GetDotNetName cleans the column name, so
 * property names here must equal those cleaned names. The "Field_" prefix is what that method
 * produces for column names that start with an underscore. FindResourceByNameResultDataHandler
 * exposes the type to the workflow data layer, and ToString prints all public properties.
 */
using System;

namespace SD.Components.NotificationServerReports
{

    [System.Serializable]
    public class FindResourceByNameResult
    {
        /// <summary>
        /// ConvertResult turns a DBNull Guid cell into an empty string, which this Guid property
        /// cannot accept; if that error is only logged, the field stays Guid.Empty.
        /// </summary>
        private System.Guid m_Field_ResourceGuid;
        private System.Guid m_Field_ResourceTypeGuid;
        private System.Guid m_Field_AssetStatusGuid;
        private string m_AssetType;
        private string m_Status;
        private string m_Manufacturer;
        private string m_Model;
        private string m_SerialNumber;
        private string m_SystemNumber;
        private string m_Barcode;
        /// <summary>
        /// Stays DateTime.MinValue when no value was assigned.
        /// </summary>
        private System.DateTime m_LastBarcodeScan;
        private string m_AssetTag;
        private string m_Name;

        /// <summary>
        /// ConvertResult calls this public parameterless constructor for each row before setting
        /// its properties.
        /// </summary>
        public FindResourceByNameResult()
        {
        }

        /// <summary>
        /// Renaming any property breaks its column match without an error, since ConvertResult only
        /// logs a debug message for a column it cannot match.
        /// </summary>
        public System.Guid Field_ResourceGuid
        {
            get
            {
                return m_Field_ResourceGuid;
            }
            set
            {
                m_Field_ResourceGuid = value;
            }
        }

        public System.Guid Field_ResourceTypeGuid
        {
            get
            {
                return m_Field_ResourceTypeGuid;
            }
            set
            {
                m_Field_ResourceTypeGuid = value;
            }
        }

        public System.Guid Field_AssetStatusGuid
        {
            get
            {
                return m_Field_AssetStatusGuid;
            }
            set
            {
                m_Field_AssetStatusGuid = value;
            }
        }

        public string AssetType
        {
            get
            {
                return m_AssetType;
            }
            set
            {
                m_AssetType = value;
            }
        }

        public string Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return m_Manufacturer;
            }
            set
            {
                m_Manufacturer = value;
            }
        }

        public string Model
        {
            get
            {
                return m_Model;
            }
            set
            {
                m_Model = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
            set
            {
                m_SerialNumber = value;
            }
        }

        public string SystemNumber
        {
            get
            {
                return m_SystemNumber;
            }
            set
            {
                m_SystemNumber = value;
            }
        }

        public string Barcode
        {
            get
            {
                return m_Barcode;
            }
            set
            {
                m_Barcode = value;
            }
        }

        public System.DateTime LastBarcodeScan
        {
            get
            {
                return m_LastBarcodeScan;
            }
            set
            {
                m_LastBarcodeScan = value;
            }
        }

        public string AssetTag
        {
            get
            {
                return m_AssetTag;
            }
            set
            {
                m_AssetTag = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("FindResourceByNameResult : ").AppendLine();
            Type t = GetType();
            // Reflects over the public properties so the listing stays in step with the class;
            // .NET does not fix the order they come back in.
            System.Reflection.PropertyInfo[] props = t.GetProperties();
            for (var i = 0; i < props.Length; i++)
            {
                System.Reflection.PropertyInfo prop = props[i];
                sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }
    }
}
