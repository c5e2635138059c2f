/*
 * Holds one row of the locations report as a plain serialisable object, together with a data
 * handler that lets the data framework recognise and create it. AllLocations.ConvertResult fills
 * these properties by reflection, so each property name must equal a report column name after
 * GetDotNetName has cleaned it. ToString lists every public property with its value.
 */
using System;
using System.Text;
using LogicBase.Core.Data;
using System.Drawing.Design;
using LogicBase.Core.Utilities.PropertySheets;
using System.Xml.Serialization;
using LogicBase.Core.Xml;
using Alvovio.ProcessManager.WebServiceProxies.ProcessService;

namespace SD.Components.NotificationServerReports
{
    /// <summary>
    /// Property types matter: Field_ResourceGuid is a Guid and Field_id a long, so a column value
    /// of another type, including the string.Empty used for DBNull, cannot be assigned by
    /// reflection.
    /// </summary>
    [Serializable]
    public class AllLocationsResult
    {
        public AllLocationsResult()
        {
        }

        /// <summary>
        /// Matches a column such as "_ResourceGuid", because GetDotNetName adds "Field" to names
        /// that do not start with a letter.
        /// </summary>
        private System.Guid m_Field_ResourceGuid;
        public System.Guid Field_ResourceGuid
        {
            get { return m_Field_ResourceGuid; }
            set { m_Field_ResourceGuid = value; }
        }

        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Likewise matches a column such as "_id", which is cleaned to "Field_id".
        /// </summary>
        private long m_Field_id;
        public long Field_id
        {
            get { return m_Field_id; }
            set { m_Field_id = value; }
        }

        private string m_Address;
        public string Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        private string m_City;
        public string City
        {
            get { return m_City; }
            set { m_City = value; }
        }

        private string m_State;
        public string State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        private string m_Country;
        public string Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }

        private string m_Zip;
        public string Zip
        {
            get { return m_Zip; }
            set { m_Zip = value; }
        }


        /// <summary>
        /// Uses reflection, so any added property appears in the text without changes here: first a
        /// header line, then one "Name = value" line per property, with a null value printed as
        /// empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("AllLocationsResult : ").AppendLine();
            Type thisType = this.GetType();
            foreach (var prop in thisType.GetProperties())
            {
                sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Accepts only the exact AllLocationsResult type; CreateNew returns an empty array or a
    /// default instance, which matches the array-typed output that AllLocations declares.
    /// </summary>
    public class AllLocationsResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(AllLocationsResult))) return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
            if (array) return new AllLocationsResult[0];
            else return new AllLocationsResult();
        }

        public override Type DataType
        {
            get { return typeof(AllLocationsResult); }
        }
    }
}
