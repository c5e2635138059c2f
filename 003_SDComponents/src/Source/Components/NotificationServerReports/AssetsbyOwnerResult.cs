/*
 * Holds one row of the assets-by-owner report as a serialisable object, filled by reflection in
 * AssetsbyOwner.ConvertResult. Each property name must equal a report column name after cleaning,
 * and ToString prints every public property.
 */
using System;
using System.Text;
using LogicBase.Core.Data;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Core.Utilities.PropertySheets;
using System.Xml.Serialization;
using LogicBase.Core.Xml;
using Alvovio.ProcessManager.WebServiceProxies.ProcessService;

namespace SD.Components.NotificationServerReports
{
    [Serializable]
    public class AssetsbyOwnerResult
    {
        public AssetsbyOwnerResult()
        {
        }

        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Description;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// A Guid, so a column value that is not a Guid, including the string.Empty substituted for
        /// DBNull, fails to be assigned, and the mismatch setting decides what happens next.
        /// </summary>
        private System.Guid m_Guid;
        public System.Guid Guid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }


        /// <summary>
        /// Produces a header line followed by one "Name = value" line per public property found by
        /// reflection, so added properties appear automatically.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("AssetsbyOwnerResult : ").AppendLine();
            Type thisType = this.GetType();
            foreach (var prop in thisType.GetProperties())
            {
                sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }
    }
}
