/*
 * Stores one escalation record in the "ServiceDeskProcessEscalationHistory" table: the ID, type
 * and name of the party it moved from and the one it moved to, plus a creation date. Each setter
 * assigns its field and calls MarkDirty so the mapper knows to save the change. Incidents hold
 * these records in their escalationHistory array, and EscalationHistoryDataHandler creates new
 * instances of this type for the data layer.
 */
using System;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Incident
{
	[Serializable]	
	[LogicBase.Core.Messaging.Implementations.RelationalMappingTable("ServiceDeskProcessEscalationHistory")]
	public class EscalationHistory : LogicBase.Core.Messaging.Implementations.AbstractRelationalMappingObject
	{
		#region Member vars. 
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string fromID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string fromType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string fromName;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string toID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string toType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private string toName;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private System.DateTime createdDate;

		#endregion

		#region Public Data Access 
		public string FromID
		{
			get { return fromID; } 
			set	{ fromID = value; MarkDirty();	}
		}

		public string FromType
		{
			get { return fromType; } 
			set	{ fromType = value; MarkDirty();	}
		}

		public string FromName
		{
			get { return fromName; } 
			set	{ fromName = value; MarkDirty();	}
		}

		public string ToID
		{
			get { return toID; } 
			set	{ toID = value; MarkDirty();	}
		}

		public string ToType
		{
			get { return toType; } 
			set	{ toType = value; MarkDirty();	}
		}

		public string ToName
		{
			get { return toName; } 
			set	{ toName = value; MarkDirty();	}
		}

		public System.DateTime CreatedDate
		{
			get { return createdDate; } 
			set	{ createdDate = value; MarkDirty();	}
		}

		#endregion
		#region Member functions.

		/// <summary>
		/// Returning null reports no invalid reasons, so any combination of field values is
		/// accepted.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}
		#endregion
	}
}
