/*
 * Carries one change-request row and provides a data handler for it. The populating constructor
 * copies the current row of a DataTableReader into an object array and assigns each property by
 * position. The reader's columns must therefore come in the order of the static fields array,
 * which has seventeen names. DBNull text becomes an empty string, DBNull numbers become 0, the two
 * dates become the current time and the two flags become false. BuildFromDataReader is a static
 * per-row factory that wraps that constructor.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class ChangeRequestSearchResult
    {
        /// <summary>
        /// Positions in this array match the indexes used by the reader constructor. For example,
        /// index 8 (release_sequence) feeds Sequence and index 12 (estimated_duration_in_seconds)
        /// feeds EstimatedDuration. Reordering the array means updating those indexes too.
        /// </summary>
        private static String[] fields = new string[] 
        {"ServiceDeskChangeManagement_id", "tracking_id", "task_idof_implementation_action","change_title","change_description","urgency","priority","source","release_sequence","needed_by_date","scheduled_date","process_id","estimated_duration_in_seconds","schedule_entry_id","session_id","is_open_for_voting","change_done"};

        private String changeRequestId;
        private String changeTrackingId;
        private String title;
        private String description;
        private DateTime neededBy;
        private DateTime scheduledDate;
        private String source;
        private String urgency;
        private String implementationActionTaskId;
        private String processId;
        private Int64 estimatedDuration;
        private String scheduleEntryId;
        private String sessionId;
        private bool isOpenForVoting;
        private bool changeDone;

        /// <summary>
        /// Starts at 0, and it is also set to 0 when the release_sequence column is DBNull, so a
        /// missing sequence and an explicit 0 cannot be told apart.
        /// </summary>
        private int sequence = 0;
      

        public static string[] Fields
        {
            get { return fields; }
        }
        public String Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public DateTime NeededBy
        {
            get { return neededBy; }
            set { neededBy = value; }
        }
        public string Source
        {
            get { return source; }
            set { source = value; }
        }
        public string Urgency
        {
            get { return urgency; }
            set { urgency = value; }
        }
        public String ChangeRequestId
        {
            get { return changeRequestId; }
            set { changeRequestId = value; }
        }

        public string ImplementationActionTaskId
        {
            get { return implementationActionTaskId; }
            set { implementationActionTaskId = value; }
        }

        public int Sequence
        {
            get { return sequence; }
            set {sequence = value; }
        }
        public string ChangeTrackingId
        {
            get { return changeTrackingId; }
            set { changeTrackingId = value; }
        }
        public DateTime ScheduledDate
        {
            get { return scheduledDate; }
            set { scheduledDate = value;}
        }

        public string ProcessId
        {
            get { return processId; }
            set { processId = value; }
        }

        public long EstimatedDuration
        {
            get { return estimatedDuration; }
            set { estimatedDuration = value; }
        }
        public string ScheduleEntryId
        {
            get { return scheduleEntryId; }
            set { scheduleEntryId = value; }
        }
        public string SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        public bool IsOpenForVoting
        {
            get { return isOpenForVoting; }
            set { isOpenForVoting = value; }
        }

        public bool ChangeDone
        {
            get { return changeDone; }
            set { changeDone = value; }
        }

  

        public ChangeRequestSearchResult()
        {
        
        }
        /// <summary>
        /// The reader must already be positioned on a row. GetValues fills only as many slots as
        /// there are columns, and the code reads up to index 16, so fewer than seventeen columns
        /// throws.
        /// </summary>
        public ChangeRequestSearchResult(System.Data.DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];

            reader.GetValues(values);

            this.ChangeRequestId = (String)values[0];
            this.ChangeTrackingId = values[1] == System.DBNull.Value ? String.Empty : (String)values[1];
            this.ImplementationActionTaskId = values[2] == System.DBNull.Value ? String.Empty : (String)values[2];
            this.Title = values[3] == System.DBNull.Value ? String.Empty : (String)values[3];
            this.Description = values[4] == System.DBNull.Value ? string.Empty : (string)values[4];
            this.Urgency = values[5] == System.DBNull.Value ? string.Empty : (string)values[5];
            this.Source = values[7] == System.DBNull.Value ? string.Empty : (string)values[7];
            // An (int) cast on a boxed value unboxes exactly, so release_sequence must arrive as a
            // 32-bit int. A boxed long or short would throw InvalidCastException.
            this.Sequence = values[8] == System.DBNull.Value ? 0 : (int)values[8];
            // DBNull dates fall back to DateTime.Now, so an unset needed-by or scheduled date
            // reads as the moment the object was built rather than as empty.
            this.NeededBy = values[9] == System.DBNull.Value ? DateTime.Now : (DateTime)values[9];
            this.ScheduledDate = values[10] == System.DBNull.Value ? DateTime.Now : (DateTime)values[10];
            this.ProcessId = values[11] == System.DBNull.Value ? String.Empty : (String)values[11];
            this.EstimatedDuration = values[12] == System.DBNull.Value ? 0 : (int)values[12];
            this.ScheduleEntryId = values[13] == System.DBNull.Value ? string.Empty : (string)values[13];
            this.SessionId = values[14] == System.DBNull.Value ? string.Empty : (string)values[14];
            // The flags go through ToString and bool.Parse. A boxed bool round-trips through its
            // own "True"/"False" text, but a value that renders as "1" or "0" makes Parse throw
            // FormatException.
            this.IsOpenForVoting = values[15] == System.DBNull.Value ? false : bool.Parse(values[15].ToString());
            this.ChangeDone = values[16] == System.DBNull.Value ? false : bool.Parse(values[16].ToString());
      
        }

        /// <summary>
        /// Reads the reader's current row without advancing it, so the caller controls Read and
        /// calls this once per row.
        /// </summary>
        public static ChangeRequestSearchResult BuildFromDataReader(System.Data.DataTableReader reader)
        {
            return new ChangeRequestSearchResult(reader);
        }

        
 
    }





    public class ChangeRequestSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array. false gives a blank instance with null strings, false
        /// flags, zero numbers and DateTime.MinValue dates.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ChangeRequestSearchResult[0];
            else
                return new ChangeRequestSearchResult();
        }

        public override Type DataType
        {
            get { return typeof(ChangeRequestSearchResult); }
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
        }
}
