/*
 * Models one routing rule: an ID, an order number, a category and a location, and one string each
 * for the low, minor, normal, high, urgent, emergency and VIP columns. The DataRow constructor
 * looks columns up by name. The DataTableReader constructor reads them by position in the order of
 * the static fields array. In both, DBNull becomes an empty string, or 0 for the order number.
 * GetRoutingRules selects exactly these Fields from ServiceDeskRoutingRules and builds one
 * instance per returned DataRow. The handler lets the framework create instances and arrays of
 * this type.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class GetRoutingRulesResult
    {

        private string serviceDeskRoutingRulesId;
        private int orderNumber;
        private string category;
        private string location;
        private string low;
        private string minor;
        private string normal;
        private string high;
        private string urgent;
        private string emergency;
        private string vIP;

        /// <summary>
        /// The public field and the Fields property expose the same array. GetRoutingRules copies
        /// it into its select list, so editing or reordering an entry changes the queried columns.
        /// Any such change must be matched by the column names in the DataRow constructor and the
        /// indexes in the reader constructor.
        /// </summary>
        public static string[] fields = new string[]{"ServiceDeskRoutingRules_id","OrderNumber","CategoryName","Location","LowPriory","MinorPriory","NormalPriory","HighPriory","UrgentPriory"
        ,"EmergencyPriory","VIPPriory"};

        public static string[] Fields
        {
            get { return fields; }
        }
        
        public GetRoutingRulesResult()
        {

        }

        /// <summary>
        /// GetRoutingRules calls this for every row of its query result. Every named column must
        /// exist in the table, with these exact spellings including "Priory", or the indexer
        /// throws.
        /// </summary>
        public GetRoutingRulesResult(System.Data.DataRow row)
        {
            this.serviceDeskRoutingRulesId = row["ServiceDeskRoutingRules_id"] == System.DBNull.Value ? string.Empty : (string)row["ServiceDeskRoutingRules_id"];
            // The cast unboxes, so OrderNumber must come back as a 32-bit int. A DBNull order
            // becomes 0, which cannot be told apart from a rule explicitly numbered 0.
            this.orderNumber = row["OrderNumber"] == System.DBNull.Value ? 0 : (int)row["OrderNumber"];
            this.category = row["CategoryName"] == System.DBNull.Value ? string.Empty : (string)row["CategoryName"];
            this.location = row["Location"] == System.DBNull.Value ? string.Empty : (string)row["Location"];
            this.low = row["LowPriory"] == System.DBNull.Value ? string.Empty : (string)row["LowPriory"];
            this.minor = row["MinorPriory"] == System.DBNull.Value ? string.Empty : (string)row["MinorPriory"];
            this.normal = row["NormalPriory"] == System.DBNull.Value ? string.Empty : (string)row["NormalPriory"];
            this.high = row["HighPriory"] == System.DBNull.Value ? string.Empty : (string)row["HighPriory"];
            this.urgent = row["UrgentPriory"] == System.DBNull.Value ? string.Empty : (string)row["UrgentPriory"];
            this.emergency = row["EmergencyPriory"] == System.DBNull.Value ? string.Empty : (string)row["EmergencyPriory"];
            this.vIP = row["VIPPriory"] == System.DBNull.Value ? string.Empty : (string)row["VIPPriory"];


        }

        /// <summary>
        /// Positional twin of the DataRow constructor: index 0 is the ID, 1 the order number, 2 the
        /// category and 10 the VIP column. The reader must already be on a row with at least eleven
        /// columns.
        /// </summary>
        public GetRoutingRulesResult(System.Data.DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);
            this.serviceDeskRoutingRulesId = values[0] == System.DBNull.Value ? string.Empty : (string)values[0];
            this.orderNumber = values[1] == System.DBNull.Value ? 0 : (int)values[1];
            this.category = values[2] == System.DBNull.Value ? string.Empty : (string)values[2];
            this.location = values[3] == System.DBNull.Value ? string.Empty : (string)values[3];
            this.low = values[4] == System.DBNull.Value ? string.Empty : (string)values[4];
            this.minor = values[5] == System.DBNull.Value ? string.Empty : (string)values[5];
            this.normal = values[6] == System.DBNull.Value ? string.Empty : (string)values[6];
            this.high = values[7] == System.DBNull.Value ? string.Empty : (string)values[7];
            this.urgent = values[8] == System.DBNull.Value ? string.Empty : (string)values[8];
            this.emergency = values[9] == System.DBNull.Value ? string.Empty : (string)values[9];
            this.vIP = values[10] == System.DBNull.Value ? string.Empty : (string)values[10];
            
        }

        public String ServiceDeskRoutingRulesId
        {
            get {  return  serviceDeskRoutingRulesId;}
            set { serviceDeskRoutingRulesId = value; }
        }

        public int OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Low
        {
            get { return low; }
            set { low = value; }
        }

        public string Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        public string Normal
        {
            get { return normal; }
            set { normal = value; }
        }

        public string High
        {
            get { return high; }
            set { high = value; }
        }

        public string Urgent
        {
            get { return urgent; }
            set { urgent = value; }
        }

        public string Emergency
        {
            get { return emergency; }
            set { emergency = value; }
        }

        public string VIP
        {
            get { return vIP; }
            set { vIP = value; }
        }


    }

    public class GetRoutingRulesResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array and false a blank rule with null strings and order number
        /// 0.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new GetRoutingRulesResult[0];
            else
                return new GetRoutingRulesResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(GetRoutingRulesResult); }
        }
}
}
