/*
 * Declares the problem-ticket record, which adds only a reflection-built ToString to the base
 * problem ticket. It also declares a handler that creates blank instances or empty arrays of the
 * record and accepts conversion from no other type.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using System.Data;
using LogicBase.Core.Data;
using LogicBase.Core;

namespace Brareza.ServiceDesk.Data
{
	#region ProblemTicket

	[ Serializable ]
	[ RelationalMappingTable( "ServiceDeskProblemManagement" ) ]
	[ CustomToString ]
	public class ProblemTicket :
    SD.DataTypesCore.Data.Problem.BaseProblemTicket
	{
		#region Methods

		/// <summary>
		/// No properties are declared here, so the text is "Type: ProblemTicket" followed by
		/// inherited public properties tagged IncludeInToString.
		/// </summary>
		public override string ToString()
		{
			Type t = this.GetType();
			if ( t.GetCustomAttributes( typeof( CustomToStringAttribute ), true ).Length > 0 )
			{
				string message = "Type: " + t.Name;
				foreach ( PropertyInfo prop in t.GetProperties())
				{
					if ( prop.GetCustomAttributes( typeof( IncludeInToStringAttribute ), true ).Length > 0 )
					{
						message = message + System.Environment.NewLine + prop.Name + ": "+ prop.GetValue( this, null);
					}
				}
				return message;
			}
			return base.ToString();
		}
		#endregion

	} //End of Data Class.
	#endregion

	#region ProblemTicketDataHandler

	public class ProblemTicketDataHandler : AbstractDataHandler
	{
		public override Type DataType
		{
			get
			{
				return typeof( ProblemTicket );
			}
		}

		/// <summary>
		/// Activator needs a public parameterless constructor. The array branch always has length
		/// zero.
		/// </summary>
		public override object CreateNew( bool array )
		{
			if ( array )
			{
                return Array.CreateInstance(DataType, 0);
			}
			else
				return Activator.CreateInstance( DataType );
		}

		protected override bool CanConvertFrom( Type t )
		{
			return false;
		}
	}
	#endregion

} // End of namespace
