/*
 * Defines six incident priorities declared from Low (0) up to Emergency (5), with a handler that
 * makes defaults and parses strings into them.
 */
using System;
using LogicBase.Core.Data;

namespace Brareza.ServiceDesk.Data
{
	#region IncidentPriority
	
	[ Serializable ]
	public enum IncidentPriority
	{
		Low,
		Minor,
		Normal,
		High,
		Urgent,
		Emergency
	}	//End of Data Enum.

	#endregion

	#region IncidentPriorityDataHandler
	public class IncidentPriorityDataHandler : AbstractSimpleDataHandler
	{
		public override Type DataType
		{
			get
			{
				return typeof( IncidentPriority );
			}
		}

		/// <summary>
		/// A single default is Low, the first value.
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
			return new Type[] { typeof( string ), typeof( IncidentPriority ) };
		}

		/// <summary>
		/// Strings parse by exact name or by number, so "High" or "3" gives High. An unknown name
		/// throws.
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
