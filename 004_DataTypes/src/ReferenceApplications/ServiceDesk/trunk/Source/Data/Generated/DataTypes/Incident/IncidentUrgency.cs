/*
 * Defines three incident urgency levels and a handler that makes defaults and parses strings into
 * them.
 */
using System;
using LogicBase.Core.Data;

namespace Brareza.ServiceDesk.Data
{
	#region IncidentUrgency
	
	[ Serializable ]
	public enum IncidentUrgency
	{
		Core_Business_Service,
		Support_Service,
		NonUrgent_Service
	}	//End of Data Enum.

	#endregion

	#region IncidentUrgencyDataHandler
	public class IncidentUrgencyDataHandler : AbstractSimpleDataHandler
	{
		public override Type DataType
		{
			get
			{
				return typeof( IncidentUrgency );
			}
		}

		/// <summary>
		/// A single default is Core_Business_Service, the first value (0).
		/// </summary>
		public override object CreateNew( bool array )
		{
			if ( array )
			{
                return Array.CreateInstance(DataType, 0);
			}
			else
				return Enum.GetValues(DataType).GetValue(0);
		}

		public override Type[] ConvertFromTypes()
		{
			return new Type[] { typeof( string ), typeof( IncidentUrgency ) };
		}

		/// <summary>
		/// Strings parse by exact name or number, so "Support_Service" or "1" gives
		/// Support_Service. Unknown names throw, and null fails at GetType.
		/// </summary>
		public override object Convert( object o )
		{
			if ( o.GetType().IsEnum )
			{
				return o;
			}
			else
			{
				return Enum.Parse( this.DataType, o.ToString() );
			}
		}
	}
	#endregion

} // End of namespace
