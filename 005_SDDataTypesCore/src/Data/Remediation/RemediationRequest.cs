/*
 * Maps a remediation request to the RemediationRequest table as a concrete object. Plain private
 * fields hold the data, and the mapping attributes sit on the public properties, each naming its
 * column explicitly. Every setter stores the value and calls MarkDirty.
 * RemediationRequestDataHandler names this type, creates a new instance or an empty typed array on
 * demand, and declines conversion from other types.
 */
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Remediation
{
    using System;

    [Serializable]
    [RelationalMappingTable("RemediationRequest")]
    public class RemediationRequest : AbstractRelationalMappingObject
    {
        /// <summary>
        /// These backing fields carry no attributes; the column mapping is on the properties below,
        /// the reverse of the field-level mapping in BaseReleasePlan.
        /// </summary>
        private string incidentProcessId;
        private string incidentWorkflowTrackingId;
        private string submittingContact;
        private string submittingSystem;
        private string externalReferenceId;
        private string urlToCallback;
        private string callbackMethod;
        /// <summary>
        /// Holds DateTime.MinValue until DateReceived is assigned.
        /// </summary>
        private DateTime dateReceived;
        


        [RelationalMappingField("IncidentProcessId")]
        public string IncidentProcessId
        {
            get { return incidentProcessId; }
            set { incidentProcessId = value; MarkDirty();}
        }

        [RelationalMappingField("IncidentWorkflowTrackingId")]
        public string IncidentWorkflowTrackingId
        {
            get { return incidentWorkflowTrackingId; }
            set { incidentWorkflowTrackingId = value; MarkDirty(); }
        }

        [RelationalMappingField("SubmittingContact")]        
        public string SubmittingContact
        {
            get { return submittingContact; }
            set { submittingContact = value; MarkDirty(); }
        }

        [RelationalMappingField("SubmittingSystem")]        
        public string SubmittingSystem
        {
            get { return submittingSystem; }
            set { submittingSystem = value; MarkDirty(); }
        }

        [RelationalMappingField("ExternalReferenceId")]        
        public string ExternalReferenceId
        {
            get { return externalReferenceId; }
            set { externalReferenceId = value; MarkDirty(); }
        }

        [RelationalMappingField("UrlToCallback")]        
        public string UrlToCallback
        {
            get { return urlToCallback; }
            set { urlToCallback = value; MarkDirty(); }
        }

        [RelationalMappingField("CallbackMethod")]        
        public string CallbackMethod
        {
            get { return callbackMethod; }
            set { callbackMethod = value; MarkDirty();}
        }

        [RelationalMappingField("DateReceived")]        
        public DateTime DateReceived
        {
            get { return dateReceived; }
            set { dateReceived = value; MarkDirty();}
        }

        /// <summary>
        /// Starts as true, so a newly constructed request reports IsActive as true until it is set
        /// otherwise; the initializer does not call MarkDirty.
        /// </summary>
        bool isActive = true;
        [RelationalMappingField("IsActive")]
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; MarkDirty(); }
        }

        /// <summary>
        /// Returns an empty array, so callers always get a non-null result that holds no reasons.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return new InvalidReason[0];
        }
    }

    public class RemediationRequestDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(RemediationRequest); }
        }

        public override Object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            else
            {
                // The class is concrete and has an implicit parameterless constructor, so this
                // returns a fresh RemediationRequest with default field values and IsActive set to
                // true.
                return Activator.CreateInstance(DataType);
            }

        }

        /// <summary>
        /// Returns false for any type, so this handler offers no conversion into
        /// RemediationRequest.
        /// </summary>
        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }

    }

}
