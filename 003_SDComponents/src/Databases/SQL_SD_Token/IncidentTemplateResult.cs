/*
 * Represents one stored incident template (ID, name, user, description) together with a data
 * handler for the workflow framework. It can be built from a DataRow by column name or from a
 * DataTableReader by positions 0 to 3, which follow the order of the static fields array. Either
 * way, DBNull values become empty strings. The parameterless constructor leaves all four fields
 * null.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class IncidentTemplateResult
    {
        private string serviceDeskIncidentTemplate_id;
        private string templateName;
        private string templateUser;
        private string templateDescription;

        /// <summary>
        /// The public field and the Fields property return the same array. The reader constructor's
        /// positions follow its order: ID, name, user, description.
        /// </summary>
        public static string[] fields = new string[]{"ServiceDeskIncidentTemplate_id","template_name","template_user","template_description"};

        public static string[] Fields
        {
            get { return fields; }
        }
        
        public IncidentTemplateResult()
        {

        }

        /// <summary>
        /// All four columns, with these exact lower-case names, must exist in the row's table, or
        /// the indexer throws.
        /// </summary>
        public IncidentTemplateResult(System.Data.DataRow row)
        {
            this.serviceDeskIncidentTemplate_id = row["ServiceDeskIncidentTemplate_id"] == System.DBNull.Value ? string.Empty : (string)row["ServiceDeskIncidentTemplate_id"];
            this.templateName = row["template_name"] == System.DBNull.Value ? string.Empty : (string)row["template_name"];
            this.templateUser = row["template_user"] == System.DBNull.Value ? string.Empty : (string)row["template_user"];
            this.templateDescription = row["template_description"] == System.DBNull.Value ? string.Empty : (string)row["template_description"];
        }

        /// <summary>
        /// The reader must be on a row with at least four columns, since values[3] is read
        /// unconditionally.
        /// </summary>
        public IncidentTemplateResult(System.Data.DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);
            this.serviceDeskIncidentTemplate_id = values[0] == System.DBNull.Value ? string.Empty : (string)values[0];
            this.templateName = values[1] == System.DBNull.Value ? string.Empty : (string)values[1];
            this.templateUser = values[2] == System.DBNull.Value ? string.Empty : (string)values[2];
            this.templateDescription = values[3] == System.DBNull.Value ? string.Empty : (string)values[3];
        }

        public String ServiceDeskIncidentTemplate_id
        {
            get { return serviceDeskIncidentTemplate_id; }
            set { serviceDeskIncidentTemplate_id = value; }
        }

        public string TemplateUser
        {
            get { return templateUser; }
            set { templateUser = value; }
        }

        public string TemplateName
        {
            get { return templateName; }
            set { templateName = value; }
        }

        public string TemplateDescription
        {
            get { return templateDescription; }
            set { templateDescription = value; }
        }

}

    public class IncidentTemplateResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array and false a blank template with null fields; neither
        /// result is null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new IncidentTemplateResult[0];
            else
                return new IncidentTemplateResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(IncidentTemplateResult); }
        }

    }
    
}
