/*
 * Supplies the data layer with new objects or empty arrays whose type comes from DataType, which
 * here is BaseServiceDeskIncident, and declines every conversion.
 */
using LogicBase.Core.Data;
using System;

namespace SD.DataTypesCore.Data.Incident
{
	public class IncidentDataHandler : AbstractDataHandler
	{
		public override System.Type DataType
		{
			get
			{
				return typeof(BaseServiceDeskIncident);
			}
		}
		
		public override object CreateNew(bool array)
		{
			// For true this returns a zero-length BaseServiceDeskIncident[]; for false it asks
			// Activator for an instance of that type.
			if(array)
				return Array.CreateInstance(DataType, 0);
			else
				return Activator.CreateInstance(DataType);
		}

		protected override bool CanConvertFrom(System.Type t)
		{
			return false;
		}
	}
}
