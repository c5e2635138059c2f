/*
 * Defines a task or sub-task description and the handler that creates it. TaskDescription is
 * serializable but has no relational mapping and no MarkDirty calls. Each instance can hold
 * further TaskDescription objects in SubTaskDescriptions, so the data forms a tree of any depth.
 * Its warn and late values are absolute DateTime points, unlike the int offsets on
 * SubTaskDescription. The handler creates one instance or an empty array and accepts no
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
	public class TaskDescription
	{
		private string name;
		private string description;
		private AssignmentTarget[] assignment;
		/// <summary>
		/// Unset DateTime fields hold DateTime.MinValue, which code that reads them may need to
		/// tell apart from a real deadline.
		/// </summary>
		private DateTime warnDate;
		private DateTime lateDate;
		private string priority;
		private bool isSubTask;
		private string resolutionText;
		private bool isAssigned;
		/// <summary>
		/// This field is null until set, so a task with no sub-tasks may hold either null or an
		/// empty array, and code that walks the tree has to handle both.
		/// </summary>
		private TaskDescription[] subTaskDescriptions;
		private bool returnToOriginator;
		private bool overrideSLA;

		#region Properties
		public string Name
		{
			get{return this.name;}
			set
			{
				this.name = value;
			}
		}
		
		
		public string Description
		{
			get{return this.description;}
			set
			{
				this.description = value;
			}
		}
		public AssignmentTarget[] Assignment
		{
			get{return this.assignment;}
			set
			{
				this.assignment = value;
			}
		}
		
		public DateTime WarnDate
		{
			get{return this.warnDate;}
			set
			{
				this.warnDate = value;
			}
		}
		
		public DateTime LateDate
		{
			get{return this.lateDate;}
			set
			{
				this.lateDate = value;
			}
		}
		
		public string Priority
		{
			get{return this.priority;}
			set
			{
				this.priority = value;
			}
		}
		
		public bool IsSubTask
		{
			get{return this.isSubTask;}
			set
			{
				this.isSubTask = value;
			}
		}
		
		public string ResolutionText
		{
			get{return this.resolutionText;}
			set
			{
				this.resolutionText = value;
			}
		}
		
		public bool IsAssigned
		{
			get{return this.isAssigned;}
			set
			{
				this.isAssigned = value;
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
		#endregion
	}

	public class TaskDescriptionDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get{return typeof(TaskDescription);}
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
