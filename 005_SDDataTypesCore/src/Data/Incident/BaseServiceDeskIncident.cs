/*
 * Holds one service desk incident as an object that the LogicBase relational mapper stores in the
 * "ServiceDeskIncidentManagement" table. Each attributed field becomes a column, and nearly every
 * property setter writes its field and then calls MarkDirty so the base class records the change.
 * The ten classification categories feed a merged text field, which is rebuilt whenever a category
 * is set and whenever that text is read or written. The two SLA state strings are copied from the
 * owned SLA object whenever it is present. BeforeSave reads OverallSlastate to refresh that copy
 * just before a save that runs with an execution context on the thread.
 */
using System;
using System.Text;
using LogicBase.Core.Data;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Incident
{
	[Serializable]	
	[LogicBase.Core.Messaging.Implementations.RelationalMappingTable("ServiceDeskIncidentManagement")]
	public abstract class BaseServiceDeskIncident : LogicBase.Core.Messaging.Implementations.AbstractRelationalMappingObject
	{
		#region Member vars.
		/// <summary>
		/// Every field carrying RelationalMappingField is persisted. Attributes given a column name
		/// and type override the default mapping, for example the nTEXT columns below.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string taskID;

		/// <summary>
		/// Tracking ID and session ID are the only fields with a declared index, so lookups by
		/// either of them are backed by the database.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		[LogicBase.Core.Messaging.Implementations.RelationalMappingFieldIndex("TrackingIDIndex", false)]
		private string trackingID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		[LogicBase.Core.Messaging.Implementations.RelationalMappingFieldIndex("SessionIDIndex", false)]
		private string sessionID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string processID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string routedAssignmentID;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string routedAssignmentName;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField]
		private SD.DataTypesCore.Data.Common.AssignmentType routedAssignmentType;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string incidentGrouping;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string incidentName;
		
		/// <summary>
		/// The description is stored in the column "incident_description" with type nTEXT, which
		/// allows free text longer than a normal string column.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField("incident_description", "nTEXT")]
		private string incidentDescription;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string submittedBy;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string priority;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string urgency;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string impact;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string source;

		/// <summary>
		/// The resolution text is also stored as nTEXT, in the column "resolutionText".
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField("resolutionText", "nTEXT")]
		private string resolutionText;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string problemTicketTrackingId;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string changeTicketTrackingId;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string reopenedIncidentID;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private bool createdAsAleadyResolved;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private System.DateTime preferredFollowUpDate;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private System.DateTime dateCreated;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string preferredFollowUpTime;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private System.DateTime requestNeededByDate;
		
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string postponeActionLinkGuid;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private bool resolvedOnFirstAttempt;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string closeCode;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private int escalationCount;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private	string owner;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private	string location;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private	string department;

		/// <summary>
		/// Escalation records are linked through the "process_id" key with the NEVER update policy,
		/// unlike the SLA, which uses ALWAYS. The field starts as an empty array so that readers
		/// get zero entries rather than null until a value is assigned.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingNonOwnedKeyRelationship("process_id", true, LogicBase.Core.Messaging.Implementations.RelationshipUpdatePolicy.NEVER)]
		private EscalationHistory[] escalationHistory = new EscalationHistory[0];		

		/// <summary>
		/// The SLA is an owned relationship keyed by "sla_id" with the ALWAYS update policy.
		/// Because it starts as a new SLA, the two SLA state properties read from it by default
		/// rather than from their stored strings.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingOwnedKeyRelationship("sla_id", true, LogicBase.Core.Messaging.Implementations.RelationshipUpdatePolicy.ALWAYS)]
		private SLA incidentSLA = new SLA();

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private bool followTheSun;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string resolvedByUserID;

		/// <summary>
		/// Cached text of the SLA's current-level compliance. It is overwritten from the SLA on
		/// every get and set while an SLA is attached.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string currentSlastate;

		/// <summary>
		/// Cached text of the SLA's overall compliance. It is refreshed the same way, and
		/// BeforeSave relies on it.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string overallSlastate;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationSoftwareType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string incidentType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationHardwareType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationHardwareManufacturer;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationSoftwareManufacturer;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationSubnet;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationSystemType;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationOS;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationOSVersion;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory01;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory02;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory03;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory04;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory05;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory06;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory07;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory08;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory09;

		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string classificationCategory10;

		/// <summary>
		/// Derived column built from the ten category fields by RebuildMergedClassificationText. It
		/// is stored so the combined value can be persisted alongside the parts.
		/// </summary>
		[LogicBase.Core.Messaging.Implementations.RelationalMappingField()]
		private string mergedClassificationText;
		#endregion

		/// <summary>
		/// A null name or priority concatenates as empty text. For example, name "Printer down" and
		/// priority "High" give "ServiceDesk Incident: Printer down (Priority: High)".
		/// </summary>
		public override string ToString()
		{
			return "ServiceDesk Incident: " + incidentName + " (Priority: " + priority + ")";
		}
		/// <summary>
		/// Returning null reports no invalid reasons, so this type adds no validation of its own.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}

		#region Public Data Access 
			
			/// <summary>
			/// The setters from here on assign the field and then call MarkDirty, so assigning even
			/// an unchanged value flags the object for saving.
			/// </summary>
			public string TaskID
			{
				get { return taskID; } 
				set	{ taskID = value; MarkDirty();	}
			}

			public string TrackingID
			{
				get { return trackingID; } 
				set	{ trackingID = value; MarkDirty();	}
			}

			public string SessionID
			{
				get { return sessionID; } 
				set	{ sessionID = value; MarkDirty();	}
			}

			public string ProcessID
			{
				get { return processID; } 
				set	{ processID = value; MarkDirty();	}
			}
			
			public string RoutedAssignmentID
			{
				get { return routedAssignmentID; } 
				set	{ routedAssignmentID= value; MarkDirty(); }
			}
			
			public string RoutedAssignmentName
			{
				get { return routedAssignmentName; } 
				set	{ routedAssignmentName= value; MarkDirty(); }
			}

			public SD.DataTypesCore.Data.Common.AssignmentType RoutedAssignmentType
			{
				get { return routedAssignmentType; } 
				set	{ routedAssignmentType = value; MarkDirty(); }
			}

			public System.DateTime RequestNeededByDate
			{
				get { return requestNeededByDate; } 
				set	{ requestNeededByDate = value; MarkDirty(); }
			}

			public System.DateTime DateCreated
			{
				get { return dateCreated; } 
				set	{ dateCreated = value; MarkDirty(); }
			}

			public bool ResolvedOnFirstAttempt
			{
				get { return resolvedOnFirstAttempt; } 
				set	{ resolvedOnFirstAttempt = value; MarkDirty(); }
			}

			public string IncidentName
			{
				get { return incidentName; } 
				set	{ incidentName = value; MarkDirty(); }
			}
			
			public string IncidentDescription
			{
				get { return incidentDescription; } 
				set	{ incidentDescription = value; MarkDirty(); }
			}


			public string SubmittedBy
			{
				get { return submittedBy; } 
				set	{ submittedBy = value;	}
			}

			public string Priority
			{
				get { return priority; } 
				set	{ priority = value; MarkDirty(); }
			}
			
			/// <summary>
			/// This property is backed by the incidentType field; its public name differs from the
			/// field name.
			/// </summary>
			public string Classification_Type
			{
				get { return incidentType; } 
				set	{ incidentType = value; MarkDirty(); }
			}

			public string Impact
			{
				get { return impact; } 
				set	{ impact = value; MarkDirty(); }
			}

			public string Urgency
			{
				get { return urgency; } 
				set	{ urgency = value; MarkDirty(); }
			}

			public string Source
			{
				get { return source; } 
				set	{ source = value; MarkDirty(); }
			}

			public string ResolutionText
			{
				get { return resolutionText; } 
				set	{ resolutionText = value;  MarkDirty();	}
			}

			public string ProblemTicketTrackingId
			{
				get { return problemTicketTrackingId; } 
				set	{ problemTicketTrackingId= value; MarkDirty();	}
			}

			public bool CreatedAsAleadyResolved
			{
				get { return createdAsAleadyResolved; } 
				set	{ createdAsAleadyResolved = value; MarkDirty();	}
			}

			
			public string ChangeTicketTrackingId
			{
				get { return changeTicketTrackingId;} 
				set	{ changeTicketTrackingId= value; MarkDirty();	}
			}

			public string ReopenedIncidentID
			{
				get{ return reopenedIncidentID;} 
				set	{ reopenedIncidentID = value; MarkDirty(); }
			}

			public System.DateTime PreferredFollowUpDate
			{
				get { return preferredFollowUpDate; } 
				set	{ preferredFollowUpDate = value; MarkDirty(); }
			}

			public string PreferredFollowUpTime
			{
				get { return preferredFollowUpTime; } 
				set	{ preferredFollowUpTime = value; MarkDirty(); }
			}

			public string PostponeActionLinkGuid
			{
				get { return postponeActionLinkGuid; } 
				set	{ postponeActionLinkGuid = value;	}
			}

			public string CloseCode
			{
				get { return closeCode; } 
				set	{ closeCode = value; MarkDirty(); }
			}

			public int Escalation_Count
			{
				get { return escalationCount; } 
				set	{ escalationCount = value; MarkDirty(); }
			}

			public string Owner
			{
				get { return owner; } 
				set	{ owner = value; MarkDirty(); }
			}

			public string Location
			{
				get { return location; } 
				set	{ location = value; MarkDirty(); }
			}

			public string Department
			{
				get { return department; } 
				set	{ department = value;	}
			}

			public string IncidentGrouping
			{
				get { return incidentGrouping; } 
				set	{ incidentGrouping= value; MarkDirty(); }
			}

		/// <summary>
		/// Assigning null replaces the empty-array default, so later readers may then see null.
		/// </summary>
		public EscalationHistory[] EscalationHistory
		{
			get {return escalationHistory;} 
			set {escalationHistory=value; MarkDirty();}
		}

		public SLA SLA
		{
			get {return incidentSLA;}
			set {incidentSLA=value; MarkDirty();}
		}

			public string Classification_Software_Type
			{
				get { return classificationSoftwareType; } 
				set	{ classificationSoftwareType = value; MarkDirty(); }
			}

			public string Classification_Hardware_Type
			{
				get { return classificationHardwareType; } 
				set	{ classificationHardwareType = value; MarkDirty(); }
			}

			public string Classification_Hardware_Manufacturer
			{
				get { return classificationHardwareManufacturer; } 
				set	{ classificationHardwareManufacturer = value; MarkDirty(); }
			}

			public string ClassificationSoftware_Manufacturer
			{
				get { return classificationSoftwareManufacturer; } 
				set	{ classificationSoftwareManufacturer = value; MarkDirty(); }
			}

			public string Classification_Subnet
			{
				get { return classificationSubnet; } 
				set	{ classificationSubnet = value; MarkDirty(); }
			}

			public string Classification_SystemType
			{
				get { return classificationSystemType; } 
				set	{ classificationSystemType = value; MarkDirty(); }
			}

			public string Classification_OS
			{
				get { return classificationOS; } 
				set	{ classificationOS = value; MarkDirty(); }
			}

			public string Classification_OS_Version
			{
				get { return classificationOSVersion; } 
				set	{ classificationOSVersion = value; MarkDirty(); }
			}

			/// <summary>
			/// Each category setter rebuilds the merged text before marking the object dirty, so
			/// mergedClassificationText never lags behind a category change made through these
			/// properties.
			/// </summary>
			public string Classification_Category_01
			{
				get { return classificationCategory01; } 
				set	{ classificationCategory01 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_02
			{
				get { return classificationCategory02; } 
				set	{ classificationCategory02 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_03
			{
				get { return classificationCategory03; } 
				set	{ classificationCategory03 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_04
			{
				get { return classificationCategory04; } 
				set	{ classificationCategory04 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_05
			{
				get { return classificationCategory05; } 
				set	{ classificationCategory05 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_06
			{
				get { return classificationCategory06; } 
				set	{ classificationCategory06 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_07
			{
				get { return classificationCategory07; } 
				set	{ classificationCategory07 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_08
			{
				get { return classificationCategory08; } 
				set	{ classificationCategory08 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_09
			{
				get { return classificationCategory09; } 
				set	{ classificationCategory09 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			public string Classification_Category_10
			{
				get { return classificationCategory10; } 
				set	{ classificationCategory10 = value;
					RebuildMergedClassificationText();
					MarkDirty(); }
			}

			/// <summary>
			/// The value is recomputed on every access, so it always reflects the current
			/// categories.
			/// </summary>
			public string MergedClassificationText
			{
				get
				{
					// Reading this property also calls MarkDirty, both here and inside the
					// rebuild, so a read alone flags the object as changed.
					RebuildMergedClassificationText();
					MarkDirty();
					return mergedClassificationText;
				}
				set
				{
					// The assigned value is not stored; the field is rebuilt from the categories
					// instead.
					RebuildMergedClassificationText();
					MarkDirty(); 
				}
			}

			public string ResolvedByUserID
			{
				get { return resolvedByUserID; } 
				set	{ resolvedByUserID = value; MarkDirty(); }
			}

			public bool FollowTheSun
			{
				get { return followTheSun; } 
				set	{ followTheSun = value; MarkDirty(); }
			}

			/// <summary>
			/// While an SLA is attached, both get and set replace the cached field with
			/// SLA.Compliance.ToString(). The stored string is returned unchanged only when SLA is
			/// null.
			/// </summary>
			public string OverallSlastate
			{
				get
				{
					if ( SLA != null )
					{
						this.overallSlastate = SLA.Compliance.ToString();
					}
					return (overallSlastate);
				}
				set
				{
					if ( SLA != null )
					{
						// With an SLA present the incoming value is ignored, so callers cannot
						// override the derived state.
						this.overallSlastate = SLA.Compliance.ToString();
					}
					else
					{
						// Only when there is no SLA does the assigned text become the stored
						// state.
						this.overallSlastate = value;
					}
					MarkDirty();
				}
			}

			/// <summary>
			/// Follows the same pattern as OverallSlastate, but uses the SLA's
			/// CurrentSLALevelCompliance.
			/// </summary>
			public string CurrentSlastate
			{
				get
				{
					if ( SLA != null )
					{
						this.currentSlastate = SLA.CurrentSLALevelCompliance.ToString();
					}
					return (this.currentSlastate);
				}
				set
				{
					if ( SLA != null )
					{
						this.currentSlastate = SLA.CurrentSLALevelCompliance.ToString();
					}
					else
					{
						this.currentSlastate = value;
					}
					MarkDirty();
				}
			}
	
		#endregion

			/// <summary>
			/// Marks the incident's SLA as satisfied and leaves every other field untouched. The
			/// incident must not be null, because its field is read without a check. An incident
			/// with no SLA is left as it is.
			/// </summary>
			public static void CloseIncident(BaseServiceDeskIncident incident)
			{
                if ( incident.incidentSLA != null )
                {
					// The flag is set on the SLA object directly, so the incident's own MarkDirty
					// is not called here.
					incident.incidentSLA.Satisfied=true;
                }
			}
		/// <summary>
		/// Builds the category text with " . " between non-empty values. For example, categories 01
		/// = "Hardware", 02 = null and 03 = "Printer" give "Hardware . Printer". If category 01 is
		/// empty and 02 = "X", the result is " . X", because only category 01 is appended without a
		/// leading separator.
		/// </summary>
		private void RebuildMergedClassificationText()
		{
			StringBuilder mergedText = new StringBuilder();
			if (!string.IsNullOrEmpty(classificationCategory01))
				mergedText.Append(classificationCategory01);
			AppendCategoryIfDataExists(mergedText, classificationCategory02);
			AppendCategoryIfDataExists(mergedText, classificationCategory03);
			AppendCategoryIfDataExists(mergedText, classificationCategory04);
			AppendCategoryIfDataExists(mergedText, classificationCategory05);
			AppendCategoryIfDataExists(mergedText, classificationCategory06);
			AppendCategoryIfDataExists(mergedText, classificationCategory07);
			AppendCategoryIfDataExists(mergedText, classificationCategory08);
			AppendCategoryIfDataExists(mergedText, classificationCategory09);
			AppendCategoryIfDataExists(mergedText, classificationCategory10);

			// Null or empty categories are skipped entirely, so all-empty categories produce an
			// empty string rather than null.
			mergedClassificationText = mergedText.ToString();
			MarkDirty();
		}
		/// <summary>
		/// Adds the separator and then the value only when the value is non-empty, which keeps
		/// consecutive separators out of the merged text.
		/// </summary>
		private void AppendCategoryIfDataExists(StringBuilder mergedText, string category)
		{
			if (!string.IsNullOrEmpty(category))
			{
				mergedText.Append(" . ");
				mergedText.Append(category);
			}
		}
		/// <summary>
		/// Runs the base pre-save work first, then refreshes the cached overall SLA state so the
		/// saved row matches the SLA.
		/// </summary>
		public override void BeforeSave()
		{
			base.BeforeSave();
			try 
			{
				// Called only to test whether the current thread has an execution context; the
				// result is discarded. An exception here means there is no context, and the
				// refresh is skipped.
				LogicBase.Core.ExecutionEngine.AbstractExecutionEngine.GetContextFromThread();
			} 
			catch(Exception) 
			{
				return;
			} 
			string oss;
			// Reading the property copies SLA.Compliance into overallSlastate and marks the object
			// dirty, and that side effect is the reason for the read. The local variable itself is
			// never used.
			oss = OverallSlastate;
		}
		}
 }
