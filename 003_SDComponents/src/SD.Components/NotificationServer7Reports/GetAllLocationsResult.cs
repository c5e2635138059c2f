/*
 * Carries one row of the locations report. GetAllLocationsComponent.ConvertResult fills an
 * instance per DataTable row by matching each cleaned column name to a public property here, and
 * sets the value through reflection. A column with no matching property is skipped. A DBNull cell
 * is replaced with string.Empty before it is set.
 */
using System;
using System.Text;

namespace SD.Components.NotificationServer7Reports
{
    [Serializable]
	public class GetAllLocationsResult
	{	
		/// <summary>
		/// The name is set by GetDotNetName: a column "_ResourceGuid" keeps its underscore, which
		/// passes the regex, and since '_' is not a letter it gets the "Field" prefix, giving
		/// "Field_ResourceGuid". Renaming this property stops that column from being matched.
		/// </summary>
		private Guid m_Field_ResourceGuid;

		private string m_Name;

		private string m_Description;

		private string m_Id;

		private string m_Address;

		private string m_City;

		private string m_State;

		private string m_Country;

		private string m_Zip;



        public GetAllLocationsResult(){
		}

		public Guid Field_ResourceGuid
		{
			get { return m_Field_ResourceGuid; }
			set { m_Field_ResourceGuid = value; }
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


		public string Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}


		public string Address
		{
			get { return m_Address; }
			set { m_Address = value; }
		}


		public string City
		{
			get { return m_City; }
			set { m_City = value; }
		}


		public string State
		{
			get { return m_State; }
			set { m_State = value; }
		}


		public string Country
		{
			get { return m_Country; }
			set { m_Country = value; }
		}


		public string Zip
		{
			get { return m_Zip; }
			set { m_Zip = value; }
		}



        /// <summary>
        /// Prints the properties and values for this class.
        /// </summary>
        /// <returns>A string representation this class.</returns>
        public override string ToString()
        {
            StringBuilder toStr = new StringBuilder("GetAllLocationsResult : ").AppendLine();


            System.Type myType = this.GetType();
            // One "Name = value" line per public property follows the header. The order comes from
            // reflection, not from declaration order.
            foreach (System.Reflection.PropertyInfo prop in myType.GetProperties())
            {
                toStr.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return toStr.ToString();
        }

    }
}
