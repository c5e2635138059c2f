/*
 * Defines the stored shape of an incident template and the handler that registers it with the data
 * framework. BaseIncidentTemplate is abstract and tagged for the ServiceDeskIncidentTemplates
 * table. Each private field carries a RelationalMappingField attribute, so the mapping is declared
 * on the fields rather than on the properties. Most setters store the value and then call
 * MarkDirty so the base object records the change. IncidentTemplateDataHandler reports
 * BaseIncidentTemplate as its type and accepts conversion from no other type.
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

using Alvovio.SymQ;

using LogicBase.Core.Ensemble.ReportingStorageGateway;
 
#endregion

namespace SD.DataTypesCore.Data.Incident
{
	[Serializable]
	[RelationalMappingTable("ServiceDeskIncidentTemplates")]
	public abstract class BaseIncidentTemplate : AbstractRelationalMappingObject
	{
		/// <summary>
		/// Plain strings, bools and the DateTime use the parameterless attribute. The two long-text
		/// fields give their own name plus nTEXT. Every object or array field is routed through
		/// RelationalMappingXmlSerializedFieldConverter.
		/// </summary>
		[RelationalMappingField()] private string templateName;
		[RelationalMappingField()] private string templateUser;
		[RelationalMappingField()] private string templateDescription;
		[RelationalMappingField()] private string incidentName;
		[RelationalMappingField("incident_description", "nTEXT")]
		private string incidentDescription;
		[RelationalMappingField()] private string priority;
		[RelationalMappingField()] private string urgency;
		[RelationalMappingField()] private string impact;
		[RelationalMappingField()] private string source;
		[RelationalMappingField("resolutionText", "nTEXT")]
		private string resolutionText;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private BusinessLocationSearchResult location;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private DepartmentSearchResult department;
		/// <summary>
		/// Kept as a plain string, so setting it performs no lookup or format check on the
		/// referenced incident.
		/// </summary>
		[RelationalMappingField()] private string reopenedIncidentID;
		[RelationalMappingField()] private bool createdAsAleadyResolved;
		/// <summary>
		/// Until it is set, this DateTime holds DateTime.MinValue, because a struct field cannot be
		/// null.
		/// </summary>
		[RelationalMappingField()] private DateTime preferredFollowUpDate;
		[RelationalMappingField()] private string preferredFollowUpTime;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private string[] classicClassification;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private FileDataType[] attachments;
		[RelationalMappingField()] private bool multipleBusinessServices;
		[RelationalMappingField()] private bool followTheSun;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private ReportProcessContact primaryContact;
		[RelationalMappingField()] private string incidentGrouping;
		[RelationalMappingField()] private string classificationOS;
		[RelationalMappingField()] private string classificationOSVersion;
		[RelationalMappingField()] private string classificationHardwareManufacturer;
		[RelationalMappingField()] private string classificationHardwareType;
		[RelationalMappingField()] private string classificationSystemType;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))] 
        private BusinessServiceSearchResult[] classificationBusinessService;
		[RelationalMappingField()] private string classificationSoftwareManufacturer;
		[RelationalMappingField()] private string classificationSoftwareType;
		[RelationalMappingField()] private string legacyType;
		[RelationalMappingField()] private string templateOwner;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private ReportProcessContact[] additionalContacts;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))] 
        private AssignmentTarget[] assignments;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))]
		private ReportProcessReference[] affectedEquipment;
		[RelationalMappingField(typeof(RelationalMappingXmlSerializedFieldConverter))] private ProcessListing[] relatedProcesses;

		/// <summary>
		/// Serialization constructor
		/// </summary>
		protected BaseIncidentTemplate()
		{
		}

		/// <summary>
		/// String concatenation turns null fields into empty text. An incidentName of "Printer
		/// down" with priority "High" gives "ServiceDesk Incident: Printer down (Priority: High)".
		/// With both fields null, the result is "ServiceDesk Incident:  (Priority: )".
		/// </summary>
		public override string ToString()
		{
			return "ServiceDesk Incident: " + this.incidentName + " (Priority: " + this.priority + ")";
		}

		/// <summary>
		/// Runs no checks and returns null in place of an array of reasons, whatever the fields
		/// hold.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}




		#region Properties
		
		/// <summary>
		/// Setters of this shape store the value and then call MarkDirty. Assigning the same value
		/// again still marks the object dirty, because old and new values are never compared.
		/// </summary>
		public string IncidentName
		{
			get{return this.incidentName;}
			set
			{
				this.incidentName = value;
				MarkDirty();
			}
		}
		
		public string TemplateUser
		{
			get{return this.templateUser;}
			set
			{
				this.templateUser = value;
				MarkDirty();
			}
		}
		
		public bool CreatedAsAleadyResolved
		{
			get{return this.createdAsAleadyResolved;}
			set
			{
				this.createdAsAleadyResolved = value;
				MarkDirty();
			}
		}
		
		/// <summary>
		/// Unlike most setters here, this one stores the value without calling MarkDirty, so
		/// changing FollowTheSun alone leaves the dirty state as it was.
		/// </summary>
		public bool FollowTheSun
		{
			get{return this.followTheSun;}
			set
			{
				this.followTheSun = value;
			}
		}
		
		/// <summary>
		/// Like FollowTheSun, this setter does not call MarkDirty.
		/// </summary>
		public string IncidentGrouping
		{
			get{return this.incidentGrouping;}
			set
			{
				this.incidentGrouping = value;
			}
		}
		
		/// <summary>
		/// AdditionalContacts keeps the other contacts in a separate field, and setting one does
		/// not change the other.
		/// </summary>
		public ReportProcessContact PrimaryContact
		{
			get{return this.primaryContact;}
			set
			{
				this.primaryContact = value;
				MarkDirty();
			}
		}
		
		public string IncidentDescription
		{
			get{return this.incidentDescription;}
			set
			{
				this.incidentDescription = value;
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

		
		public string TemplateOwner
		{
			get{return this.templateOwner;}
			set
			{
				this.templateOwner = value;
				MarkDirty();
			}
		}
		
		
		public string Impact
		{
			get{return this.impact;}
			set
			{
				this.impact = value;
				MarkDirty();
			}
		}
		
		public string Urgency
		{
			get{return this.urgency;}
			set
			{
				this.urgency = value;
				MarkDirty();
			}
		}

		public string Source
		{
			get{return this.source;}
			set
			{
				this.source = value;
				MarkDirty();
			}
		}
		
		/// <summary>
		/// Array properties return and keep the caller's array itself. Editing elements in place
		/// changes the template without passing through a setter, so MarkDirty is not called.
		/// Assign a new array to have the change flagged.
		/// </summary>
		public FileDataType[] Attachments
		{
			get{return this.attachments;}
			set{
				this.attachments = value;
				MarkDirty();
			}
		}
		
		public bool MultipleBusinessServices
		{
			get{return this.multipleBusinessServices;}
			set
			{
				this.multipleBusinessServices = value;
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
		
		
		public BusinessLocationSearchResult Location
		{
			get{return this.location;}
			set
			{
				this.location = value;
				MarkDirty();
			}
		}
		
		
		public DepartmentSearchResult Department
		{
			get{return this.department;}
			set
			{
				this.department = value;
				MarkDirty();
			}
		}
		
		
		public string ReopenedIncidentID
		{
			get{return this.reopenedIncidentID;}
			set
			{
				this.reopenedIncidentID = value;
				MarkDirty();
			}
		}
		
		
		public DateTime PreferredFollowUpDate
		{
			get{return this.preferredFollowUpDate;}
			set
			{
				this.preferredFollowUpDate = value;
				MarkDirty();
			}
		}
		
		
		/// <summary>
		/// The follow-up time is a string kept apart from the PreferredFollowUpDate DateTime, and
		/// nothing here checks its format or combines the two.
		/// </summary>
		public string PreferredFollowUpTime
		{
			get{return this.preferredFollowUpTime;}
			set
			{
				this.preferredFollowUpTime = value;
				MarkDirty();
			}
		}
		
		public string[] ClassicClassification
		{
			get{return this.classicClassification;}
			set
			{
				this.classicClassification = value;
				MarkDirty();
			}
		}
		
		
		public string ClassificationOS
		{
			get{return this.classificationOS;}
			set
			{
				this.classificationOS = value;
				MarkDirty();
			}
		}
		
		public string ClassificationOSVersion
		{
			get{return this.classificationOSVersion;}
			set
			{
				this.classificationOSVersion = value;
				MarkDirty();
			}
		}
		
		public string ClassificationHardwareManufacturer
		{
			get {return this.classificationHardwareManufacturer;}
			set
			{
				this.classificationHardwareManufacturer = value;
				MarkDirty();
			}
		}
		
		public string ClassificationHardwareType
		{
			get{return this.classificationHardwareType;}
			set
			{
				this.classificationHardwareType = value;
				MarkDirty();
			}
		}
		public string ClassificationSystemType
		{
			get{return this.classificationSystemType;}
			set
			{
				this.classificationSystemType = value;
				MarkDirty();
			}
		}

		/// <summary>
		/// This array is not tied to the MultipleBusinessServices flag; each one is set on its own.
		/// </summary>
		public BusinessServiceSearchResult[] ClassificationBusinessService
		{
			get
			{
				return this.classificationBusinessService;				
			}
			set
			{	
				this.classificationBusinessService = value;
				MarkDirty();
			}
		}

		
		public string ClassificationSoftwareManufacturer
		{
			get
			{
				return this.classificationSoftwareManufacturer;
			}
			set
			{
				this.classificationSoftwareManufacturer = value;
				MarkDirty();
			}
		}
		
		
		public string ClassificationSoftwareType
		{
			get
			{
				return this.classificationSoftwareType;
			}
			set
			{
				this.classificationSoftwareType = value;
				MarkDirty();
			}
		}
		
		
		public string LegacyType
		{
			get
			{
				return this.legacyType;
			}
			set
			{
				this.legacyType = value;
				MarkDirty();
			}
		}
		
		public ReportProcessContact[] AdditionalContacts
		{
			get{return this.additionalContacts;}
			set
			{
				this.additionalContacts = value;
				MarkDirty();
			}
		}
		
		
		public ReportProcessReference[] AffectedEquipment
		{
			get{return this.affectedEquipment;}
			set
			{
				this.affectedEquipment = value;
				MarkDirty();
			}
		}
		
		
		public AssignmentTarget[] Assignments
		{
			get{return this.assignments;}
			set
			{
				this.assignments = value;
				MarkDirty();
			}
		}
		
		/// <summary>
		/// These describe the template itself and are separate from IncidentName and
		/// IncidentDescription; ToString shows the incident name, not this one.
		/// </summary>
		public string TemplateName
		{
			get{return this.templateName;}
			set
			{
				this.templateName = value;
				MarkDirty();
			}
		}
		
		public string TemplateDescription
		{
			get{return this.templateDescription;}
			set
			{
				this.templateDescription = value;
				MarkDirty();
			}
		}

		
		public ProcessListing[] RelatedProcesses
		{
			get
			{
				return this.relatedProcesses;
			}
			set
			{
				this.relatedProcesses = value;
				MarkDirty();
			}
		}
		#endregion
	}


	/// <summary>
	/// Because BaseIncidentTemplate is abstract, real templates are instances of subclasses, and
	/// the arrays created here can hold any of them.
	/// </summary>
	public class IncidentTemplateDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override Type DataType
		{
			get{return typeof(BaseIncidentTemplate);}
		}

		public override object CreateNew(bool array)
		{
			// Array.CreateInstance with length 0 gives an empty BaseIncidentTemplate[].
			if(array)
				return Array.CreateInstance(DataType, 0);
			else
				return System.Activator.CreateInstance(DataType);
		}

		/// <summary>
		/// Returns false for every type, so no type can be converted into a template through this
		/// handler.
		/// </summary>
		protected override bool CanConvertFrom(Type t)
		{
			return false;
 
		}
	}

}
