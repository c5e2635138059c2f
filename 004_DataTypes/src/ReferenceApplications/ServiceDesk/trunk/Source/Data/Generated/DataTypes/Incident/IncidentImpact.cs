/*
 * Defines three incident impact levels and a handler that creates defaults and converts strings
 * into them.
 */
using System;
using LogicBase.Core.Data;

namespace Brareza.ServiceDesk.Data
{
	#region IncidentImpact
	
	[ Serializable ]
	public enum IncidentImpact
	{
		Department_LOB_Branch,
		Small_Group_or_VIP,
		Single_User
	}	//End of Data Enum.

	#endregion

	#region IncidentImpactDataHandler
	public class IncidentImpactDataHandler : AbstractSimpleDataHandler
	{
		public override Type DataType
		{
			get
			{
				return typeof( IncidentImpact );
			}
		}

		/// <summary>
		/// A single value defaults to the first entry, Department_LOB_Branch (0). An array request
		/// yields an empty array.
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
			return new Type[] { typeof( string ), typeof( IncidentImpact ) };
		}

		/// <summary>
		/// Enum values pass through unchanged. Anything else is parsed case-sensitively by name or
		/// number, so "Single_User" or "2" gives Single_User, an unknown name throws, and null
		/// throws at GetType.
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
