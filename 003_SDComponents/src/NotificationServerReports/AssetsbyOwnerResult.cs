/*
 * Holds one report row. ConvertResult fills it by reflection, matching sanitized column names to
 * these property names exactly, so renaming a property stops its column from being copied.
 * ToString lists every public property with its value.
 */
using System;
using System.Text;
using System.Reflection;
using LogicBase.Core.Data;

namespace SD.Components.NotificationServer7Reports
{
    [Serializable]
    public class AssetsbyOwnerResult
    {
        private string m_Name;
        private string m_Description;
        private System.Guid m_Guid; 
        private System.Guid resourceTypeGuid;

        public AssetsbyOwnerResult()
        {
           
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// ConvertResult sets this only from a value already typed as Guid; a string column value
        /// is rejected by SetValue.
        /// </summary>
        public System.Guid Guid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }

        public System.Guid ResourceTypeGuid
        {
            get { return resourceTypeGuid; }
            set { resourceTypeGuid = value; }
        }

        /// <summary>
        /// Found by reflection, so properties added later appear without changes here; null strings
        /// print as empty.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder("AssetsbyOwnerResult : ").AppendLine();
            var type = GetType();
            foreach (var prop in type.GetProperties())
            {
                sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }
    }
}
