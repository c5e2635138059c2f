/*
 * Holds an incident's sub-task descriptions, its return-to-originator and SLA-override flags, and
 * an OriginalAssignment array, and provides the handler that creates it. Unlike the mapped
 * template classes, SubTaskContainer has no relational mapping attributes, and its setters do not
 * call MarkDirty. The handler creates a new container or an empty array and accepts no
 * conversions.
 */
#region Using Directives

using System;
using LogicBase.Core.Data;
using LogicBase.Core.Logging;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

using SD.DataTypesCore.Data.Common;
 
#endregion

namespace SD.DataTypesCore.Data.Incident
{
	[Serializable]
	public class SubTaskContainer
	{

		private bool returnToOriginator;
		private bool overrideSLA;
		/// <summary>
		/// Both arrays start as null, not empty, so code that reads them must check for null before
		/// iterating.
		/// </summary>
		private TaskDescription[] subTaskDescriptions;

		private AssignmentTarget[] originalAssignment;


		#region Properties
		public bool ReturnToOriginator
		{
			get{return this.returnToOriginator;}
			set
			{
				this.returnToOriginator = value;
			}
		}
		
		public bool OverrideSLA
		{
			get{return this.overrideSLA;}
			set
			{
				this.overrideSLA = value;
			}
		}
		
		public TaskDescription[] SubTaskDescriptions
		{
			get{return this.subTaskDescriptions;}
			set
			{
				this.subTaskDescriptions = value;
			}
		}
		
		public AssignmentTarget[] OriginalAssignment
		{
			get{return this.originalAssignment;}
			set
			{
				this.originalAssignment = value;
			}
		}
		
		#endregion
	}

	public class SubTaskContainerDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get{return typeof(SubTaskContainer);}
		}

		public override object CreateNew(bool array)
		{
			if(array)
				return Array.CreateInstance(DataType, 0);
			else
				return System.Activator.CreateInstance(DataType);
		}

		protected override bool CanConvertFrom(Type t)
		{
			return false;
 
		}
		
	}
}
