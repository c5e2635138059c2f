/*
 * A workflow component that collects the comments of one ticket into a single string. Run reads
 * the ticket number, queries the helpdesk web service for the comment column of the matching
 * workitem rows (highest version first) and joins them. Each comment is followed by the delimiter
 * when one is filled in, and by a line break otherwise. The result is stored in the data under the
 * name held in Result; on any exception the error is logged and that entry gets an empty
 * WorkItemDataType array instead. ReadFromStream and WriteToStream persist the three settings, and
 * GetAddedData declares Result as a string output.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web.Mail;

using Alvovio.ProcessManager.WebServiceProxies.WorkItemWS;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;

using Alvovio.Workflow.Components_ServiceDesk.Designers;
using Alvovio.Workflow.Core;
using System.Collections.Generic;

namespace Alvovio.Workflow.Components.ServiceDesk
{
    /// <summary>
    /// The component is hidden unless the named ServiceDesk version is registered, and its Inputs
    /// and Outputs categories are joined on one Configuration page.
    /// </summary>
    [HideIfNSVersionNotRegistered(Alvovio.Workflow.Core.Version.ServiceDesk70MP5)]

    [PropertyPageJoinAttribute("Configuration", new string[] { "Inputs", "Outputs" })]
    public class GetTicketHistoryByIdComponent : AbstractBrarezaComponent, ISinglePathDataAdded
    {
        // Required: the validation rule rejects an empty ticket ID.
        private VariableOrValueDataType ticketID = new VariableOrValueDataType(typeof(string));
        [Category("Inputs")]
        [VariableOrValueNotEmptyRuleAttribute]
        [VariableType(typeof(string))]
        public VariableOrValueDataType TicketID
        {
            get { return ticketID; }
            set { ticketID = value; }
        }

        // Optional: an empty delimiter makes Run separate comments with line breaks.
        private VariableOrValueDataType delimiter = new VariableOrValueDataType(typeof(string));
        [Category("Inputs")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType Delimiter
        {
            get { return delimiter; }
            set { delimiter = value; }
        }

        // Output
        private string result = "ticket_by_id";
            
        // The name of the data entry Run writes, which defaults to "ticket_by_id".
        [StringNotEmptyRuleAttribute]
        [VariableType(typeof(string), false, New = true)]
        [Category("Outputs")]        
        [Editor(typeof(VariableTypeEditor), typeof(string))]
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        public override void Run(IData data)
        {
            try
            {
                Alvovio.Workflow.Core.HelpdeskWS.WebService helpdeskWS = (Alvovio.Workflow.Core.HelpdeskWS.WebService)GetWebService(Alvovio.Workflow.Core.Constants.HelpdeskWS, data);
                string ticket_Id = (string)ticketID.GetValue(data);
                StringBuilder summary = new StringBuilder();
                // Single quotes are doubled so that a quote in the ticket number stays inside the
                // SQL literal, and a null number becomes an empty string.
                string sql = string.Format("select comment from workitem where number = '{0}' order by version desc", (ticket_Id ?? string.Empty).Replace("'", "''"));
                        
                //Query to get comments of the Ticket
                if(IsDebugEnabled)
                    LogDebug(data, "executing query: " + sql);
                DataSet ds = helpdeskWS.ExecuteQuery(sql,1000000);

                foreach (DataTable workItem in ds.Tables)
                {
                    foreach (DataRow row in workItem.Rows)
                    {
                        // The delimiter is checked on every row and also follows the last comment.
                        // For example, comments "b" and "a" with "|" give "b|a|", and with no
                        // delimiter they give "b", a newline, "a", a newline. A null comment adds
                        // only the separator.
                        if (this.Delimiter != null && this.Delimiter.IsFilledIn())
                        {
                            summary.Append(row["comment"] as string);
                            summary.Append((string)delimiter.GetValue(data));
                        }

                        else
                            summary.AppendLine(row["comment"] as string);
                    }
                }
                data[result] = summary.ToString();
            }
            catch (Exception e)
            {
                if (IsErrorEnabled)
                    LogError(data, "Exception at Run method with message :" + e.Message);
                // On failure the output entry holds an empty WorkItemDataType array rather than
                // text.
                data[result] = new List<WorkItemDataType>().ToArray();
            }
        }

        // Adds no checks of its own and returns only the reasons from the base validation.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            // run base validation
            InvalidReason[] baseReasons = base.RunValidation();
            if (baseReasons != null && baseReasons.Length > 0)
                reasons.AddRange(baseReasons);


            return reasons.GetInvalidReasons();
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            //input

            ticketID = (VariableOrValueDataType)stream.GetValue("_ticketID", typeof(VariableOrValueDataType));

            // A stream with no _delimiter entry keeps the field's initial value, whereas _ticketID
            // and result are read unconditionally.
            if (stream.ContainsValue("_delimiter"))
            {
                delimiter = (VariableOrValueDataType)stream.GetValue("_delimiter", typeof(VariableOrValueDataType));
            }

            // Output 
            result = stream.GetString("result");
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            // The keys must match those read in ReadFromStream.
            base.WriteToStream(stream);

            //input
            stream.AddValue("_ticketID", ticketID);
            stream.AddValue("_delimiter", delimiter);


            // Output
            stream.AddValue("result", result);  
        }

        #region ISinglePathDataAdded Members

        public DataDefinition[] GetAddedData()
        {
            // Declares one string entry under the Result name so that later workflow steps can see
            // it.
            DataDefinition[] dd = new DataDefinition[1];
            dd[0] = new DataDefinition(this.Result, typeof(string), false);
            return dd;
        }

        #endregion
    }
}
