/*
 * Maps release-plan rows to an abstract object: each private field carries a relational mapping
 * attribute and is exposed by a property whose setter stores the value and then calls MarkDirty.
 * Concrete subclasses supply the instance, and the class itself adds only a validation hook that
 * reports no reasons. BaseReleasePlanDataHandler pairs with it. The handler names BaseReleasePlan
 * as its data type, creates empty typed arrays on request and declines conversion from any other
 * type.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Release
{
    /// <summary>
    /// Acts as an interface to the ServiceDeskReleaseManagement table in the database.
    /// This abstract class mimics the structure of the database
    /// table to provide the bridge between the rest of the code and the database table.
    /// </summary>
    [Serializable]
    [RelationalMappingTable("ServiceDeskReleaseManagement")]
    public abstract class BaseReleasePlan : AbstractRelationalMappingObject
    {
        /// <summary>
        /// The attribute sits on the private field, not the public property, and here it is bare;
        /// the mapping in this class is declared at field level throughout.
        /// </summary>
        [RelationalMappingField]
        private string releasePlanName;
        public string ReleasePlanName
        {
            get { return releasePlanName; }
            // Every setter in this class follows this pattern: assign, then call MarkDirty, with
            // no check whether the value changed, so assigning the same string again still calls
            // MarkDirty.
            set
            {
                releasePlanName = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Ticket number and tracking ID are plain strings, and the setters make no format, length
        /// or null check.
        /// </summary>
        [RelationalMappingField]
        private string ticketNumber;
        public string TicketNumber
        {
            get { return ticketNumber; }
            set
            {
                ticketNumber = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string trackingID;
        public string TrackingID
        {
            get { return trackingID; }
            set
            {
                trackingID = value;
                MarkDirty();
            }

        }

        /// <summary>
        /// Unlike the bare attributes, this one passes the name "Description" and the type string
        /// "nTEXT". Reason, ConsequenceOfNotImpelementing and ResourceAssesment do the same, while
        /// ContinuityImpactAndContingency and ReleaseDependencies use the bare form.
        /// </summary>
        [RelationalMappingField("Description", "nTEXT")]
        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                MarkDirty();
            }

        }

        [RelationalMappingField]
        private string processID;
        public string ProcessID
        {
            get { return processID; }
            set
            {
                processID = value;
                MarkDirty();
            }

        }

        [RelationalMappingField]
        private string releaseType;
        public string ReleaseType
        {
            get { return releaseType; }
            set
            {
                releaseType = value;
                MarkDirty();
            }
        }

        [RelationalMappingField("Reason", "nTEXT")]
        private string reason;
        public string Reason
        {
            get { return reason; }
            set
            {
                reason = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string sessionID;
        public string SessionID
        {
            get { return sessionID; }
            set
            {
                sessionID = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// DateTime is a value type, so this field and the other four date fields hold
        /// DateTime.MinValue until they are set, and are never null.
        /// </summary>
        [RelationalMappingField]
        private System.DateTime releaseScheduledStartDate;
        public System.DateTime ReleaseScheduledStartDate
        {
            get { return releaseScheduledStartDate; }
            set
            {
                releaseScheduledStartDate = value;
                MarkDirty();
            }
        }
        [RelationalMappingField]
        private System.DateTime releaseScheduledEndDate;
        public System.DateTime ReleaseScheduledEndDate
        {
            get
            {
                return releaseScheduledEndDate;

            }
            set
            {
                releaseScheduledEndDate = value;
                MarkDirty();
            }
            
        }
        [RelationalMappingField]
        private System.DateTime releaseActualStartDate;
        public System.DateTime ReleaseActualStartDate
        {
            get { return releaseActualStartDate; }
            set
            {
                releaseActualStartDate = value;
                MarkDirty();
            }
        }
        [RelationalMappingField]
        private System.DateTime releaseActualEndDate;
        public System.DateTime ReleaseActualEndDate
        {
            get { return releaseActualEndDate; }
            set
            {
                releaseActualEndDate = value;
                MarkDirty();
            }
            
        }
        [RelationalMappingField]
        private System.DateTime reviewDate;
        public System.DateTime ReviewDate
        {
            get { return reviewDate; }
            set
            {
                reviewDate = value;
                MarkDirty();
            }
        }
        /// <summary>
        /// This is a plain int, so an unset risk assessment reads as 0, and the setter accepts any
        /// value without a range check.
        /// </summary>
        [RelationalMappingField]
        private int riskAssessment;
        public int RiskAssessment
        {
            get
            {
                return riskAssessment;
            }
            set
            {
                riskAssessment = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string continuityImpactAndContingency;
        public string ContinuityImpactAndContingency
        {
            get { return continuityImpactAndContingency; }
            set
            {
                continuityImpactAndContingency = value;
                MarkDirty();
            }

        }

        /// <summary>
        /// The string passed here repeats the field's spelling exactly. Renaming the field or the
        /// property leaves this string as it is.
        /// </summary>
        [RelationalMappingField("ConsequenceOfNotImpelementing", "nTEXT")]
        private string consequenceOfNotImpelementing;
        public string ConsequenceOfNotImpelementing
        {
            get { return consequenceOfNotImpelementing; }
            set
            {
                consequenceOfNotImpelementing = value;
                MarkDirty();
            }
        }

        [RelationalMappingField("ResourceAssesment", "nTEXT")]
        private string resourceAssesment;
        public string ResourceAssesment
        {
            get { return resourceAssesment; }
            set
            {
                resourceAssesment = value;
                MarkDirty();
            }
        }

        [RelationalMappingField]
        private string releaseDependencies;
        public string ReleaseDependencies
        {
            get { return releaseDependencies; }
            set
            {
                releaseDependencies = value;
                MarkDirty();
            }

        }

        /// <summary>
        /// Reports no validation problems by returning null rather than the empty array that the
        /// other mapped classes here return, so any code reading the result gets null, not an empty
        /// list.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return null;
        }
    }

    /// <summary>
    /// A Type Handler for Converting from database.
    /// </summary>
    public class BaseReleasePlanDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Tells the data layer which type this handler serves; CreateNew builds its result from
        /// this value.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(BaseReleasePlan); }
        }

        public override Object CreateNew(bool array)
        {
            // When array is true the result is a zero-length array typed by DataType; for example,
            // CreateNew(true) gives a BaseReleasePlan[] whose Length is 0.
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            else
            {
                return Activator.CreateInstance(DataType);
            }

        }

        /// <summary>
        /// Returns false for every type t, so this handler takes part in no conversion from other
        /// types.
        /// </summary>
        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }

    }



}
