/*
 * Persists one voting task, with a workflow task id, an assignee and an open flag, through the
 * relational-mapping base class. Every setter calls MarkDirty after it stores the value.
 * VotingTaskDataTypeHandler creates instances or empty arrays by reflection from DataType and
 * converts from no other type.
 */
using System;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Change
{
	[Serializable]
	[RelationalMappingTable]
	public class VotingTask : AbstractRelationalMappingObject
	{
		/// <summary>
		/// Only this field names its column explicitly, as WorkflowTaskID.
		/// </summary>
		[RelationalMappingField("WorkflowTaskID")]
		private string workflowTaskID;
		[RelationalMappingField]
		private string assignee;
		[RelationalMappingField]
		private bool isOpen;

		public string WorkflowTaskID
		{
			get { return this.workflowTaskID; }
			set
			{
				this.workflowTaskID = value;
				MarkDirty();
			}
		}

		public string Assignee
		{
			get { return this.assignee; }
			set
			{
			    this.assignee = value;
			    MarkDirty();
			}
		}

		public bool IsOpen
		{
			get { return this.isOpen; }
			set
			{
				this.isOpen = value;
				MarkDirty();
			}
		}


		/// <summary>
		/// Returns null; no field is checked.
		/// </summary>
		protected override LogicBase.Framework.InvalidReason[] RunValidation()
		{
			return null;
		}
	}

	public class VotingTaskDataTypeHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get { return typeof(VotingTask); }
		}

		public override object CreateNew(bool array)
		{
			if (array)
			{
				return Array.CreateInstance(this.DataType, 0);
			}
			else
			{
				return Activator.CreateInstance(this.DataType);
			}
		}

		protected override bool CanConvertFrom(Type t)
		{
			return false;
		}
	}
}
