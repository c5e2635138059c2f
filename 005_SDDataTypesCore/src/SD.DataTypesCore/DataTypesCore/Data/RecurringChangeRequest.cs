/*
 * Persists the schedule of a recurring change request through the relational-mapping base class,
 * and supplies two data handlers. The schedule holds a process id, title, next start, end and
 * last-run dates, recurrence type, weekday and monthly pattern, owner email and five skip-step
 * flags. Most setters store the value and then call MarkDirty, while ChangeTitle, LastRunDate and
 * ScheduleChangeOwnerEmail only assign the field. RecurringChangeRequestDataTypeHandler builds
 * instances by reflection. RecurrenceTypeDataHandler is a single-value handler that also converts
 * strings into RecurrenceType values.
 */
using System;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data;

namespace SD.DataTypesCore.Data.Change
{
    [Serializable]
    [RelationalMappingTable]
    public class RecurringChangeRequest : AbstractRelationalMappingObject
    {
        [RelationalMappingField]
        private string changeRequestProcessID;
        [RelationalMappingField]
        private string changeTitle;
        [RelationalMappingField]
        private DateTime nextStartDate;
        /// <summary>
        /// All three dates read as DateTime.MinValue until assigned, since nothing here initializes
        /// them.
        /// </summary>
        [RelationalMappingField]
        private DateTime recurrenceEndDate;
		[RelationalMappingField]
		private DateTime lastRunDate;
        [RelationalMappingField]
        private RecurrenceType recurrenceType;
        [RelationalMappingField]
        private bool onRecurrenceSkipScheduling;
        [RelationalMappingField]
        private bool onRecurrenceSkipPlanning;
        [RelationalMappingField]
        private bool onRecurrenceSkipRiskAssessment;
        [RelationalMappingField]
        private bool onRecurrenceSkipCMApproval;
        [RelationalMappingField]
        private bool onRecurrenceSkipCABApproval;
        [RelationalMappingField]
        private string scheduleChangeOwnerEmail;
        /// <summary>
        /// Stored as one string; the class neither parses nor checks its contents.
        /// </summary>
        [RelationalMappingField]
        private string daysOfWeek;
        /// <summary>
        /// A plain int with no range check; its meaning is left to whatever reads it.
        /// </summary>
        [RelationalMappingField]
        private int monthlyPattern;

        public string ChangeRequestProcessID
        {
            get { return this.changeRequestProcessID; }
            set
            {
                this.changeRequestProcessID = value;
                MarkDirty();
            }
        }

        public string ChangeTitle
        {
            get { return this.changeTitle; }
            set { this.changeTitle = value; }
        }

        public string DaysOfWeek
        {
            get { return this.daysOfWeek; }
            set
            {
                this.daysOfWeek = value;
                MarkDirty();
            }
        }

        public int MonthlyPattern
        {
            get { return this.monthlyPattern; }
            set
            {
                this.monthlyPattern = value;
                MarkDirty();
            }
        }

        public DateTime NextStartDate
        {
            get { return this.nextStartDate; }
            set
            {
                this.nextStartDate = value;
                MarkDirty();
            }
        }

        public DateTime RecurrenceEndDate
        {
            get { return this.recurrenceEndDate; }
            set
            {
                this.recurrenceEndDate = value;
                MarkDirty();
            }
        }

        public RecurrenceType RecurrenceType
        {
            get { return this.recurrenceType; }
            set
            {
                this.recurrenceType = value;
                MarkDirty();
            }
        }

        public bool OnRecurrenceSkipScheduling
        {
            get { return onRecurrenceSkipScheduling; }
            set
            {
                this.onRecurrenceSkipScheduling = value;
                MarkDirty();
            }
        }

        public bool OnRecurrenceSkipPlanning
        {
            get { return onRecurrenceSkipPlanning; }
            set
            {
                onRecurrenceSkipPlanning = value;
                MarkDirty();
            }
        }

        public bool OnRecurrenceSkipRiskAssessment
        {
            get { return onRecurrenceSkipRiskAssessment; }
            set
            {
                onRecurrenceSkipRiskAssessment = value;
                MarkDirty();
            }
        }

        public bool OnRecurrenceSkipCMApproval
        {
            get { return onRecurrenceSkipCMApproval; }
            set
            {
                onRecurrenceSkipCMApproval = value;
                MarkDirty();
            }
        }

        public bool OnRecurrenceSkipCABApproval
        {
            get { return onRecurrenceSkipCABApproval; }
            set
            {
                onRecurrenceSkipCABApproval = value;
                MarkDirty();
            }
        }

        public DateTime LastRunDate
        {
            get { return this.lastRunDate; }
            set
            {
                this.lastRunDate = value;
            }
        }

        public string ScheduleChangeOwnerEmail
        {
            get { return this.scheduleChangeOwnerEmail; }
            set
            {
                this.scheduleChangeOwnerEmail = value;
            }
        }


        /// <summary>
        /// Returns null rather than a reasons array. No field is checked, including whether
        /// NextStartDate precedes RecurrenceEndDate.
        /// </summary>
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            return null;
        }
    }

    public class RecurringChangeRequestDataTypeHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(RecurringChangeRequest); }
        }

        /// <summary>
        /// Uses Array.CreateInstance and Activator.CreateInstance with DataType, giving either a
        /// zero-length RecurringChangeRequest[] or a fresh object from its implicit parameterless
        /// constructor.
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

    public class RecurrenceTypeDataHandler : AbstractSimpleDataHandler, ISingleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(RecurrenceType); }
        }

        /// <summary>
        /// The single value is Enum.GetValues(DataType).GetValue(0). GetValues sorts members by the
        /// unsigned magnitude of their underlying values, so this is the member with the smallest
        /// such value, not necessarily the one declared first.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(this.DataType, 0);
            }
            else
            {
                return Enum.GetValues(this.DataType).GetValue(0);
            }
        }

        /// <summary>
        /// Advertises string and RecurrenceType as acceptable inputs, matching the two branches in
        /// Convert.
        /// </summary>
        public override Type[] ConvertFromTypes()
        {
            Type[] array = new Type[2];
            array[0] = typeof(string);
            array[1] = typeof(RecurrenceType);
            return array;
        }

        /// <summary>
        /// Any value that is already an enum is returned unchanged. Anything else goes through
        /// ToString and Enum.Parse, which is case-sensitive and accepts a member name,
        /// comma-separated names or a numeric string. For example, "2" parses to the value 2
        /// whether or not a member has that value, while an unknown name throws ArgumentException.
        /// A null o throws NullReferenceException at GetType.
        /// </summary>
        public override object Convert(object o)
        {
            if (o.GetType().IsEnum) return o;
            return Enum.Parse(this.DataType, o.ToString());
        }
    }
}
