/*
 * Holds one report row, a guid and a name, which ConvertResult fills by property name through
 * reflection.
 */
using System;
using System.Text;

namespace SD.Components.NotificationServerReports
{
	[Serializable]
    public class GetAllCurrencyResult
    {
    	
    	System.Guid m_Field_guid;
    	string m_Name;
        #region constructors

        public GetAllCurrencyResult()
        {
        }

        #endregion

        #region properties
        public System.Guid Field_guid
        {
            get { return m_Field_guid; }
            set { m_Field_guid = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

		#endregion

		/// <summary>
		/// Uses reflection, so every public property appears as "Name = value" on its own line
		/// after a header line, including any property added later.
		/// </summary>
		public override string ToString()
		{
            
			var sb = new StringBuilder("GetAllCurrencyResult : ").AppendLine();

			var type = GetType();
			var properties = type.GetProperties();
			foreach(var x in properties)
			{
				sb.AppendFormat("{0} = {1}", x.Name, x.GetValue(this, null)).AppendLine();
			}

			return sb.ToString();
		}
    }
}
