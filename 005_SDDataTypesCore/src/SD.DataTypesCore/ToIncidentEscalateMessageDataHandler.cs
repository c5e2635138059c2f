/*
 * Packs escalation data into a serializable class of plain properties: an array of assignment
 * targets, three flags, a new SLA name, a note and an email address. None of the setters check the
 * values or relate them to one another, so any combination can be sent. A handler exposes the type
 * to the LogicBase data layer, creating a blank message or an empty array, and reports no type as
 * convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToIncidentEscalateMessage
    {
        /// <summary>
        /// Starts as null rather than an empty array. The setter keeps the caller's array
        /// reference, so later changes to that array show through the message.
        /// </summary>
        private AssignmentTarget[] newAssignments;

        private bool satisfyPreviousSLA;

        private bool addNewAssignmentsToExistingAssignments;

        private string newSLAName;

        private string escalationNote;

        private string escalatedByEmailAddress;

        /// <summary>
        /// Like the other two bools, this defaults to false, so a message built by CreateNew leaves
        /// this option off unless it is set.
        /// </summary>
        private bool removeCurrentPermissions;

        public AssignmentTarget[] NewAssignments
        {
            get
            {
                return this.newAssignments;
            }
            set
            {
                this.newAssignments = value;
            }
        }

        public bool SatisfyPreviousSLA
        {
            get
            {
                return this.satisfyPreviousSLA;
            }
            set
            {
                this.satisfyPreviousSLA = value;
            }
        }

        public string NewSLAName
        {
            get
            {
                return this.newSLAName;
            }
            set
            {
                this.newSLAName = value;
            }
        }

        public string EscalationNote
        {
            get
            {
                return this.escalationNote;
            }
            set
            {
                this.escalationNote = value;
            }
        }

        public string EscalatedByEmailAddress
        {
            get
            {
                return this.escalatedByEmailAddress;
            }
            set
            {
                this.escalatedByEmailAddress = value;
            }
        }


        public bool AddNewAssignmentsToExistingAssignments
        {
            get
            {
                return this.addNewAssignmentsToExistingAssignments;
            }
            set
            {
                this.addNewAssignmentsToExistingAssignments = value;
            }
        }

        public bool RemoveCurrentPermissions
        {
            get
            {
                return this.removeCurrentPermissions;
            }
            set
            {
                this.removeCurrentPermissions = value;
            }
        }
    }

    public class ToIncidentEscalateMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// False returns a message whose array is null and whose three flags are false.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentEscalateMessage[0];
            else
                return new ToIncidentEscalateMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToIncidentEscalateMessage); }
        }

        /// <summary>
        /// Returns false for any type passed in.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
