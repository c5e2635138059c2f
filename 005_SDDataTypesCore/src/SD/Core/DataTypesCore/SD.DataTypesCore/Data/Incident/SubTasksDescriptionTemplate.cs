/*
 * Defines one stored step of a sub-task template and the handler that creates it for the data
 * framework. SubTaskDescription maps to the SubTasksDescriptionTemplate table. Its description is
 * mapped under the name Description as TEXT, and its assignment targets pass through the
 * XML-serialized field converter. Every setter stores the value and then calls MarkDirty.
 * SubTaskTemplate in the same namespace holds an array of these steps. The handler creates a
 * single instance through Activator or an empty array.
 */
#region Using Directives

using System;
using LogicBase.Core.Logging;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

using SD.DataTypesCore.Data.Common;
using Alvovio.ProcessManager.WebServiceProxies;
 
#endregion

namespace SD.DataTypesCore.Data.Incident
{
	[Serializable]
	[RelationalMappingTable("SubTasksDescriptionTemplate")]
	public class SubTaskDescription : AbstractRelationalMappingObject
	{
		[RelationalMappingField()] private string name;
		[RelationalMappingField("Description","TEXT")] private string description;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))] private AssignmentTarget[] assignment;
		/// <summary>
		/// The warn and late values are int offsets, unlike the DateTime WarnDate and LateDate on
		/// TaskDescription. They are exposed as WarnDateDelta and LateDateDelta, and no unit or
		/// range is enforced here.
		/// </summary>
		[RelationalMappingField()] private int warnDate;
		[RelationalMappingField()] private int lateDate;
		[RelationalMappingField()] private string priority;
		[RelationalMappingField()] private bool isSubTask;
		[RelationalMappingField()] private string resolutionText;
		[RelationalMappingField()] private bool isAssigned;
		[RelationalMappingField()] private bool returnToOriginator;
		[RelationalMappingField()] private bool overrideSLA;


		public string Name
		{
			get{return this.name;}
			set
			{
				this.name = value;
				MarkDirty();
			}
		}
		
		
		public string Description
		{
			get{return this.description;}
			set
			{
				this.description = value;
				MarkDirty();
			}
		}
		public AssignmentTarget[] Assignment
		{
			get{return this.assignment;}
			set
			{
				this.assignment = value;
				MarkDirty();
			}
		}
		
		public int WarnDateDelta
		{
			get{return this.warnDate;}
			set
			{
				this.warnDate = value;
				MarkDirty();
			}
		}
		
		public int LateDateDelta
		{
			get{return this.lateDate;}
			set
			{
				this.lateDate = value;
				MarkDirty();
			}
		}
		
		public string Priority
		{
			get{return this.priority;}
			set
			{
				this.priority = value;
				MarkDirty();
			}
		}
		
		public bool IsSubTask
		{
			get{return this.isSubTask;}
			set
			{
				this.isSubTask = value;
				MarkDirty();
			}
		}
		
		public string ResolutionText
		{
			get{return this.resolutionText;}
			set
			{
				this.resolutionText = value;
				MarkDirty();
			}
		}
		
		public bool IsAssigned
		{
			get{return this.isAssigned;}
			set
			{
				this.isAssigned = value;
				MarkDirty();
			}
		}
		
		public bool ReturnToOriginator
		{
			get{return this.returnToOriginator;}
			set
			{
				this.returnToOriginator = value;
				MarkDirty();
			}
		}
		
		public bool OverrideSLA
		{
			get{return this.overrideSLA;}
			set
			{
				this.overrideSLA = value;
				MarkDirty();
			}
		}
		/// <summary>
		/// Performs no validation and returns null in every state, including when the name is empty
		/// or null.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}
	}

	public class SubTaskDescriptionDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get{return typeof(SubTaskDescription);}
		}

		/// <summary>
		/// The non-array branch relies on the public parameterless constructor that C# supplies,
		/// because the class declares no constructor.
		/// </summary>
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
