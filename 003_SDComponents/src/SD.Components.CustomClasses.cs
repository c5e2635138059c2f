/*
 * Declares the row type returned by the software-manufacturers report, plus a data handler that
 * lets the workflow data layer recognize, describe and create that type. The row type is a
 * serializable record holding only CompanyName. The handler can create either a single instance or
 * an empty array.
 */
using System;
using System.Text;
using System.Reflection;
using System.Data;

namespace SD.Components.NotificationServer7Reports
{
   [Serializable()]
	public class GetAllSoftwareManufacturersResult
	{
			private string m_CompanyName;
			public GetAllSoftwareManufacturersResult(){}
         public string CompanyName
	      {
		      get{ return m_CompanyName;}
		      set{m_CompanyName=value;}
	      }
	      
	      /// <summary>
	      /// Lists every public property by reflection as "Name = value" lines, so the output stays
	      /// complete if properties are added; a null CompanyName prints as an empty value.
	      /// </summary>
	      public override string ToString()
      	{
      		StringBuilder sb = new StringBuilder("GetAllSoftwareManufacturersResult : ").AppendLine();
      	
      		Type t = this.GetType();
      		
      		foreach(PropertyInfo pi in t.GetProperties()){
      			sb.AppendFormat("{0} = {1}", pi.Name, pi.GetValue(this, null))
      			.AppendLine();
      		}
      		
      		return sb.ToString();
      	}
      	
   }
 	public class GetAllSoftwareManufacturersResultDataHandler: LogicBase.Core.Data.AbstractDataHandler, LogicBase.Core.Data.IMultipleValueDataHandler
    {
    	 
    	
    	protected override bool CanConvertFrom(Type type)
		{
    		if(type.Equals(typeof(GetAllSoftwareManufacturersResult)))
				return true;
    	
			return false;
		}
    	        
        public override object CreateNew(bool array)
        {
        	if(array)
        		return new GetAllSoftwareManufacturersResult[0];
        	
        	return new GetAllSoftwareManufacturersResult();
        }
        
		public override Type DataType
		{
			get { return typeof(GetAllSoftwareManufacturersResult); }
        }
}

}
