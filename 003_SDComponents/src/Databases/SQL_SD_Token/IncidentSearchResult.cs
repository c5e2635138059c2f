/*
 * Holds one incident row (process, name, task, description, priority, source, tracking ID,
 * incident ID and linked change-ticket tracking ID) and the handler that lets the framework create
 * it. The DataRow constructor reads columns by name. The DataTableReader constructor reads by
 * position in the order of the static Fields array, which differs from the field declaration
 * order. Every DBNull becomes an empty string. BuildFromDataReader wraps the reader constructor,
 * and ProcessIDAndName joins the process ID and name with a space.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class IncidentSearchResult
    {

        private String process_id;
        private String incident_name;
        private String task_id;
        private String incident_description;
        private String priority;
        private String source;
        private String tracking_id;
        private String service_desk_incident_id;
        private String change_ticket_tracking_id;

        public IncidentSearchResult()
        { }

        /// <summary>
        /// The incident ID comes from the ServiceDeskIncidentManagement_id column, not from a
        /// column named like the field. All nine column names must exist in the row's table, or the
        /// indexer throws.
        /// </summary>
        public IncidentSearchResult(System.Data.DataRow row)
        {
            this.process_id = row["process_id"] == System.DBNull.Value ? String.Empty : (String)row["process_id"];
            this.incident_name = row["incident_name"] == System.DBNull.Value ? String.Empty : (String)row["incident_name"];
            this.task_id = row["task_id"] == System.DBNull.Value ? String.Empty : (String)row["task_id"];
            this.incident_description = row["incident_description"] == System.DBNull.Value ? String.Empty : (String)row["incident_description"];
            this.priority = row["priority"] == System.DBNull.Value ? String.Empty : (String)row["priority"];
            this.source = row["source"] == System.DBNull.Value ? String.Empty : (String)row["source"];
            this.tracking_id = row["tracking_id"] == System.DBNull.Value ? String.Empty : (String)row["tracking_id"];
            this.service_desk_incident_id = row["ServiceDeskIncidentManagement_id"] == System.DBNull.Value ? String.Empty : (String)row["ServiceDeskIncidentManagement_id"];
            this.change_ticket_tracking_id = row["change_ticket_tracking_id"] == System.DBNull.Value ? String.Empty : (String)row["change_ticket_tracking_id"];
        }
        /// <summary>
        /// Indexes follow Fields, not the declaration order: values[2] is the description,
        /// values[6] the incident ID and values[7] the task ID. Swapping entries in Fields without
        /// updating these indexes puts values into the wrong properties.
        /// </summary>
        public IncidentSearchResult(DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];

            reader.GetValues(values);

            this.process_id = values[0] == System.DBNull.Value ? String.Empty : (String)values[0];
            this.incident_name = values[1] == System.DBNull.Value ? String.Empty : (String)values[1];
            this.incident_description = values[2] == System.DBNull.Value ? String.Empty : (String)values[2];
            this.priority = values[3] == System.DBNull.Value ? String.Empty : (String)values[3];
            this.source = values[4] == System.DBNull.Value ? String.Empty : (String)values[4];
            this.tracking_id = values[5] == System.DBNull.Value ? String.Empty : (String)values[5];
            this.service_desk_incident_id = values[6] == System.DBNull.Value ? String.Empty : (String)values[6];
            this.task_id = values[7] == System.DBNull.Value ? String.Empty : (String)values[7];
            this.change_ticket_tracking_id = values[8] == System.DBNull.Value ? String.Empty : (String)values[8];
        }
        /// <summary>
        /// Builds from the reader's current row and does not advance it, so the caller calls Read
        /// before each use.
        /// </summary>
        public static IncidentSearchResult BuildFromDataReader(System.Data.DataTableReader reader)
        {
            IncidentSearchResult result = new IncidentSearchResult(reader);

            return result;
        }


        /// <summary>
        /// Plain concatenation: process "P1" and name "Disk full" give "P1 Disk full". With both
        /// fields empty the result is a single space, and a null field adds nothing because string
        /// concatenation treats null as empty.
        /// </summary>
        public string ProcessIDAndName
        {
            get { return process_id + " " + incident_name; }
        }

        public String Process_id
        {
            get { return process_id; }
            set { process_id = value; }
        }

        public String Incident_name
        {
            get { return incident_name; }
            set { incident_name = value; }
        }

        public String Change_ticket_tracking_id
        {
            get { return change_ticket_tracking_id; }
            set { change_ticket_tracking_id = value; }
        }

        public String Task_id
        {
            get { return task_id; }
            set { task_id = value; }
        }

        public String Incident_description
        {
            get { return incident_description; }
            set { incident_description = value; }
        }

        public String Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public String Source
        {
            get { return source; }
            set { source = value; }
        }

        public String Tracking_id
        {
            get { return tracking_id; }
            set { tracking_id = value; }
        }

        public String Service_desk_incident_id
        {
            get { return service_desk_incident_id; }
            set { service_desk_incident_id = value; }
        }

        /// <summary>
        /// The positional reader constructor depends on this order, so an entry here cannot be
        /// moved without changing that constructor's indexes.
        /// </summary>
        public static string[] Fields = new string[] { "process_id","incident_name","incident_description","priority","source","tracking_id","ServiceDeskIncidentManagement_id","task_id","change_ticket_tracking_id" };
    }



    public class IncidentSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array and false a blank instance whose nine fields are null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new IncidentSearchResult[0];
            else
                return new IncidentSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(IncidentSearchResult); }
        }
    }
}
