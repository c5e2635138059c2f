/*
 * Holds one business-service record: a Guid and two strings behind plain get/set properties. It is
 * marked Serializable, and its ToString lists the public properties by reflection.
 */
using System;
using System.Text;

namespace SD.Components.NotificationServer7Reports
{
    [Serializable]
	public class GetAllBusinessServicesResult
	{	
		private Guid m_ServiceGuid;

		private string m_Name;


		private string m_Description;





        public GetAllBusinessServicesResult(){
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


		public Guid ServiceGuid
		{
			get { return m_ServiceGuid; }
			set { m_ServiceGuid = value; }
		}




        /// <summary>
        /// Prints the properties and values for this class.
        /// </summary>
        /// <returns>A string representation this class.</returns>
        public override string ToString()
        {
            StringBuilder toStr = new StringBuilder("GetAllBusinessServicesResult : ").AppendLine();


            System.Type myType = this.GetType();
            // Walks the runtime type's public properties, so a subclass's properties appear too,
            // and writes one "Name = value" line for each. A null prints as nothing after "=", and
            // reflection order need not match declaration order.
            foreach (System.Reflection.PropertyInfo prop in myType.GetProperties())
            {
                toStr.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
            }
            return toStr.ToString();
        }

    }
}
