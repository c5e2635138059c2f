/*
 * Holds one problem-management row (ID, task, tracking ID, process, title, description, linked
 * change-ticket tracking ID) and provides a data handler for it. The DataRow constructor reads by
 * column name and maps every DBNull to an empty string. The DataTableReader constructor reads by
 * position in the order of the static Fields array. BuildFromDataReader constructs the object from
 * the reader's current row.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class ProblemSearchResult
    {
        private String serviceDeskProblemManagementId;
        private String taskId;
        private String trackingId;
        private String processId;
        private String title;
        private String description;
        private String change_ticket_tracking_id;


        public String ServiceDeskProblemManagementId
        {
            get { return serviceDeskProblemManagementId; }
            set { serviceDeskProblemManagementId = value; }
        }

        public String TaskId
        {
            get { return taskId; }
            set { taskId = value; }
        }

        public String TrackingId
        {
            get { return trackingId; }
            set { trackingId = value; }
        }

        public String Change_ticket_tracking_id
        {
            get { return change_ticket_tracking_id; }
            set { change_ticket_tracking_id = value; }
        }

        public string ProcessId
        {
            get { return processId; }
            set { processId = value; }
        }


        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }


        public ProblemSearchResult()
        { }

        /// <summary>
        /// Most assignments go through the public properties, but the change-ticket ID is written
        /// to its field directly. Both routes give the same result because the setters only store
        /// the value. All seven named columns must exist in the table.
        /// </summary>
        public ProblemSearchResult(System.Data.DataRow row)
        {
            this.ServiceDeskProblemManagementId = row["ServiceDeskProblemManagement_id"] == System.DBNull.Value ? String.Empty : (String)row["ServiceDeskProblemManagement_id"];
            this.TaskId = row["task_id"] == System.DBNull.Value ? String.Empty : (String)row["task_id"];
            this.TrackingId = row["tracking_id"] == System.DBNull.Value ? String.Empty : (String)row["tracking_id"];
            this.ProcessId = row["process_id"] == System.DBNull.Value ? String.Empty : (String)row["process_id"];
            this.Title = row["title"] == System.DBNull.Value ? String.Empty : (String)row["title"];
            this.Description = row["description"] == System.DBNull.Value ? String.Empty : (String)row["description"];
            this.change_ticket_tracking_id = row["change_ticket_tracking_id"] == System.DBNull.Value ? String.Empty : (String)row["change_ticket_tracking_id"];
        }
        /// <summary>
        /// values[i] lines up with Fields[i]: index 2 is tracking_id, index 3 process_id and index
        /// 6 change_ticket_tracking_id. The reader must be on a row with at least seven columns.
        /// </summary>
        public ProblemSearchResult(DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];

            reader.GetValues(values);

            this.ServiceDeskProblemManagementId = (String)values[0];
            this.TaskId = values[1] == System.DBNull.Value ? String.Empty : (String)values[1];
            this.TrackingId = values[2] == System.DBNull.Value ? String.Empty : (String)values[2];
            this.ProcessId = values[3] == System.DBNull.Value ? String.Empty : (String)values[3];
            this.Title = values[4] == System.DBNull.Value ? String.Empty : (String)values[4];
            this.Description = values[5] == System.DBNull.Value ? String.Empty : (String)values[5];
            this.change_ticket_tracking_id = values[6] == System.DBNull.Value ? String.Empty : (String)values[6];
        }

        /// <summary>
        /// Neither GetValues nor the constructor advances the reader, so the caller must call Read
        /// before each row.
        /// </summary>
        public static ProblemSearchResult BuildFromDataReader(System.Data.DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];

            reader.GetValues(values);
            ProblemSearchResult result = new ProblemSearchResult(reader);
            return result;
        }

        /// <summary>
        /// The reader constructor indexes by this order, so a change here must be made there too.
        /// </summary>
        public static string[] Fields = new string[] { "ServiceDeskProblemManagement_id","task_id","tracking_id","process_id", "title", "description","change_ticket_tracking_id" };
    }



    public class ProblemSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array and false a blank instance whose seven fields are null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ProblemSearchResult[0];
            else
                return new ProblemSearchResult();
        }

        public override Type DataType
        {
            get { return typeof(ProblemSearchResult); }
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }

}
