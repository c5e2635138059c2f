/*
 * Maps a change participant, with a name, an email address and roles, to the
 * ServiceDeskChangeParticipant table through the relational-mapping base class. It also provides
 * handlers for ChangeParticipant and ParticipantRole. Each property setter stores the value and
 * then calls MarkDirty, even when the new value equals the old one. The handlers create instances
 * by reflection from DataType.
 */
using System;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    [Serializable]
	[RelationalMappingTable("ServiceDeskChangeParticipant")]
    public class ChangeParticipant : AbstractRelationalMappingObject
    {
        [RelationalMappingField]
        private string participantName;
        [RelationalMappingField]
        private string emailAddress;
        /// <summary>
        /// Setting Roles records the new array reference. Replacing an element inside the existing
        /// array bypasses the setter, so MarkDirty is not called for that change.
        /// </summary>
        [RelationalMappingField]
        private ParticipantRole[] roles;

        public string EmailAddress
        {
            get { return this.emailAddress; }
            set
            {
                this.emailAddress = value;
                MarkDirty();
            }
        }

        public string ParticipantName
        {
            get { return this.participantName; }
            set
            {
                this.participantName = value;
                MarkDirty();
            }
        }

        public ParticipantRole[] Roles
        {
            get { return this.roles; }
            set
            {
                this.roles = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Returns null instead of an array of reasons; no field is checked.
        /// </summary>
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            return null;
        }

    }

    public class BaseChangeParticipantDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(ChangeParticipant); }
        }

        /// <summary>
        /// Array.CreateInstance(DataType, 0) gives a zero-length ChangeParticipant[].
        /// Activator.CreateInstance needs a public parameterless constructor on DataType and throws
        /// MissingMethodException for a type without one.
        /// </summary>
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

    public class BaseChangeParticipantRoleDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(ParticipantRole); }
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
