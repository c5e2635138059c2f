/*
 * Defines a named, stored set of sub-task steps and the handler that creates it. SubTaskTemplate
 * maps to the SubTasksTemplate table and keeps its name and two flags as plain mapped fields. Its
 * SubTaskDescription steps are linked through a non-owned key relationship on
 * subtask_template_desc_id. Each setter calls MarkDirty.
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
	[RelationalMappingTable("SubTasksTemplate")]
	public class SubTaskTemplate : AbstractRelationalMappingObject
	{
		[RelationalMappingField()] private string templateName;
		[RelationalMappingField()] private bool returnToOriginator;
		[RelationalMappingField()] private bool overrideSLA;
		[RelationalMappingNonOwnedKeyRelationshipAttribute("subtask_template_desc_id", true, RelationshipUpdatePolicy.UpdateRelated)]
		private SubTaskDescription[] subTaskDescription = new SubTaskDescription[0];

		#region Properties
		public string TemplateName
		{
			get{return this.templateName;}
			set
			{
				this.templateName = value;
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
		/// The getter returns the stored array itself, and arrays have a fixed size. Adding a step
		/// therefore means assigning a new array, which also calls MarkDirty.
		/// </summary>
		public SubTaskDescription[] SubTaskDescription
		{
			get{return this.subTaskDescription;}
			set
			{
				this.subTaskDescription = value;
				MarkDirty();
			}
		}
		#endregion
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}
	}

	public class SubTaskTemplateDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get{return typeof(SubTaskTemplate);}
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
