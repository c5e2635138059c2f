/*
 * Holds one blacklist row (ID, IP address, domain, creation time) read from a DataRow by column
 * name or from a DataTableReader by column position. It also supplies a data handler that creates
 * blank instances or empty arrays of the type. The static Fields list names the columns in the
 * order the reader constructor indexes them, so a query that selects Fields returns values at
 * positions 0 to 3. DBNull text becomes an empty string, and a DBNull creation time becomes the
 * current time.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class BlackListSearchResult
    {
        /// <summary>
        /// The column order here is what the positional reader constructor relies on: index 0 is
        /// the ID and index 3 the creation time. Reordering this array without changing that
        /// constructor assigns values to the wrong properties.
        /// </summary>
        private static String[] fields = new string[] 
        {"ServiceDeskBlackList_id", "IP_Address", "Domain","DateTime_Created"};

        private String serviceDeskBlackListID;
        private String iPAddress;
        private String domain;
        private DateTime dateTimeCreated;

        public static string[] Fields
        {
            get { return fields; }
        }
        public String ServiceDeskBlackListID
        {
            get { return serviceDeskBlackListID; }
            set { serviceDeskBlackListID = value; }
        }

        public string IPAddress
        {
            get { return iPAddress; }
            set { iPAddress = value; }
        }

        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        public DateTime DateTimeCreated
        {
            get { return dateTimeCreated; }
            set { dateTimeCreated = value; }
        }


        public BlackListSearchResult()
        {
            
        }
        public BlackListSearchResult(System.Data.DataRow row)
        {
            this.serviceDeskBlackListID = row["ServiceDeskBlackList_id"] == System.DBNull.Value ? string.Empty : (string)row["ServiceDeskBlackList_id"];
            this.iPAddress = row["IP_Address"] == System.DBNull.Value ? string.Empty : (string)row["IP_Address"];
            this.domain = row["Domain"] == System.DBNull.Value ? string.Empty : (string)row["Domain"];
            // A DBNull creation time is replaced by DateTime.Now when the object is built, so two
            // objects built from the same null row can hold different times.
            this.dateTimeCreated = row["DateTime_Created"] == System.DBNull.Value ? DateTime.Now : (DateTime)row["DateTime_Created"];
        }

        public BlackListSearchResult(System.Data.DataTableReader reader)
        {
            // The buffer is sized by the reader's column count, and values[3] is read
            // unconditionally. The reader must therefore be on a row with at least four columns,
            // or the indexing below throws IndexOutOfRangeException.
            object[] values = new object[reader.FieldCount];

            reader.GetValues(values);

            this.ServiceDeskBlackListID = values[0] == System.DBNull.Value ? String.Empty : (String)values[0];
            this.IPAddress = values[1] == System.DBNull.Value ? String.Empty : (String)values[1];
            this.Domain = values[2] == System.DBNull.Value ? String.Empty : (String)values[2];
            this.DateTimeCreated = values[3] == System.DBNull.Value ? DateTime.Now : (DateTime)values[3];
        }

        public static BlackListSearchResult BuildFromDataReader(System.Data.DataTableReader reader)
        {
            return new BlackListSearchResult(reader);
        }
        
 
    }





    public class BlackListSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array and false a blank instance whose strings are null and
        /// whose date is DateTime.MinValue; neither result is null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new BlackListSearchResult[0];
            else
                return new BlackListSearchResult();
        }

        public override Type DataType
        {
            get { return typeof(BlackListSearchResult); }
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
        }
}
