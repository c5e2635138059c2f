/*
 * Holds one row of an asset-by-owner report as plain settable properties: three Guid identifiers,
 * several descriptive strings, and the time of the last barcode scan. The class is serializable
 * and has a public parameterless constructor, so it can be created empty and then filled one
 * property at a time. AssetsbyOwnerResultDataHandler uses that constructor to create single
 * instances, and it can also create empty arrays of this type for the workflow data layer.
 * ToString lists every public property by reflection, which makes instances readable in logs.
 */
using System;

namespace SD.Components.NotificationServerReports
{

    [System.Serializable]
    public class AssetsbyOwnerResult
    {
        /// <summary>
        /// Guid fields start as Guid.Empty until a setter runs, so an identifier that was never set
        /// looks the same as one explicitly set to the empty Guid.
        /// </summary>
        private System.Guid m_ResourceGuid;
        private System.Guid m_AssetStatusGuid;
        private System.Guid m_ResourceTypeGuid;
        private string m_AssetType;
        private string m_AssetTag;
        private string m_Status;
        private string m_Manufacturer;
        private string m_Model;
        private string m_SerialNumber;
        private string m_SystemNumber;
        /// <summary>
        /// DateTime is a value type, so an instance that was never filled reports DateTime.MinValue
        /// here rather than null.
        /// </summary>
        private System.DateTime m_LastBarcodeScan;
        private string m_Barcode;
        private string m_Name;

        /// <summary>
        /// Public and parameterless so the data handler, and any reflection-based filler, can
        /// create an empty instance before setting properties.
        /// </summary>
        public AssetsbyOwnerResult()
        {
        }

        public System.Guid ResourceGuid
        {
            get
            {
                return m_ResourceGuid;
            }
            set
            {
                m_ResourceGuid = value;
            }
        }

        public System.Guid AssetStatusGuid
        {
            get
            {
                return m_AssetStatusGuid;
            }
            set
            {
                m_AssetStatusGuid = value;
            }
        }

        public System.Guid ResourceTypeGuid
        {
            get
            {
                return m_ResourceTypeGuid;
            }
            set
            {
                m_ResourceTypeGuid = value;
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
            // The header ends with a newline so that each property pair appended below starts on
            // its own line.
            System.Text.StringBuilder sb = new System.Text.StringBuilder("AssetsbyOwnerResult : ").AppendLine();
            Type t = GetType();
            // GetProperties returns only public properties, so any property added to the class
            // shows up here without edits; .NET does not guarantee the order they come back in.
            System.Reflection.PropertyInfo[] props = t.GetProperties();
            for (var i = 0; i < props.Length; i++)
            {
                System.Reflection.PropertyInfo prop = props[i];
                // AppendFormat writes a null property as empty text, giving for example "Model = "
                // with nothing after the sign.
                sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }

    }
}
