/*
 * A serializable record for one report row. ConvertResult fills it by matching cleaned-up column
 * names to property names. ToString prints every public property as "Name = value" on its own
 * line.
 */
using System;
using System.Text;

namespace SD.Components.NotificationServer7Reports
{

	  using LogicBase.Core;
	  
#pragma warning disable 1591

	[Serializable]
	public class GetAllSoftwareTypesResult
	{

		
		public GetAllSoftwareTypesResult()
		{
		}

		private Guid m_Field_guid;

        private string m_Name;

		/// <summary>
		/// Filled from a column whose cleaned-up name is "Field_guid", such as "_guid" after
		/// GetDotNetName adds the "Field" prefix.
		/// </summary>
		public Guid Field_guid
		{
			get { return m_Field_guid; }
			set { m_Field_guid = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set	{ m_Name = value; }
		}

		
		
	   /// <summary>
	   /// Uses reflection, so any public property added to the class appears in the output without
	   /// changes here.
	   /// </summary>
	   public override string ToString()
		{
			
			StringBuilder sb = new StringBuilder("GetAllSoftwareTypesResult : ")
				.AppendLine();
			
			System.Type type = GetType();
			System.Reflection.PropertyInfo[]  props = type.GetProperties();
			for (int x = 0; x < props.Length; x++)
			{
				System.Reflection.PropertyInfo prop = props[x];
				sb.AppendFormat("{0} = {1}",
					prop.Name, prop.GetValue(this,null))
					.AppendLine();;
			}

			return sb.ToString();
		}
		

#pragma warning restore 1591

	}
}
