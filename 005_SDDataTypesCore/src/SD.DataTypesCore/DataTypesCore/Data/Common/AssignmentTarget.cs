/*
 * Describes the target of an assignment: an id, a name, a display name and an AssignmentType. It
 * supplies data handlers for both the class and the enum. The AssignmentTarget handler builds
 * blank objects or empty arrays. The enum handler does the same, except that its single value is a
 * fixed member, and neither handler converts from other types.
 */
using System;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Common
{
    [Serializable]
    public class AssignmentTarget
    {
        private string targetId;
        private string targetName;
        private string displayName;
        /// <summary>
        /// Until set, this holds the enum's zero value, which need not be User, the default that
        /// CreateNew hands out below.
        /// </summary>
        private AssignmentType assignmentType;

        public string TargetId
        {
            get { return this.targetId; }
            set { this.targetId = value; }
        }

        public string TargetName
        {
            get { return this.targetName; }
            set { this.targetName = value; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public AssignmentType AssignmentType
        {
            get { return this.assignmentType; }
            set { this.assignmentType = value; }
        }
    }

    public class AssignmentTargetDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array) return new AssignmentTarget[0];
            return new AssignmentTarget();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(AssignmentTarget); }
        }
    }

    public class AssignmentTypeDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array) return new AssignmentType[0];
            // Returns the boxed enum value User as the single-value default, not a newly built
            // object.
            return AssignmentType.User;
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(AssignmentType); }
        }
    }
}
