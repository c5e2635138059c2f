/*
 * Represents one category-to-group mapping row and supplies a data handler that creates blank
 * instances or empty arrays of it. The DataRow constructor looks up each column by name and turns
 * DBNull into an empty string. The DataTableReader constructor reads by position instead. Fields
 * lists the three mapping column names.
 */
using System;
using System.Data;
using LogicBase.Core.Data;

namespace SD.Components.DB
{
    [Serializable]
    public class CategoryMappingResult
    {
        private String serviceDeskCategoryMapping_id;
        private String categoryName;
        private String groupName;

        public CategoryMappingResult()
        {

        }
        /// <summary>
        /// Every named column must exist in the row's table, or the indexer throws. Only DBNull
        /// values are replaced, always with string.Empty.
        /// </summary>
        public CategoryMappingResult(System.Data.DataRow row)
        {
            this.serviceDeskCategoryMapping_id = row["ServiceDeskCategoryMapping_id"] == System.DBNull.Value ? string.Empty : (string)row["ServiceDeskCategoryMapping_id"];
            this.categoryName = row["CategoryName"] == System.DBNull.Value ? string.Empty : (string)row["CategoryName"];
            this.groupName = row["GroupName"] == System.DBNull.Value ? string.Empty : (string)row["GroupName"];
        }

        public CategoryMappingResult(System.Data.DataTableReader reader)
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);

            this.categoryName = (String)values[0];
            this.groupName = (String)values[1];
            
        }

        public String ServiceDeskCategoryMapping_id
        {
            get { return serviceDeskCategoryMapping_id; }
            set { serviceDeskCategoryMapping_id = value; }
        }

        public String CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public String GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public static string[] Fields = new string[] { "ServiceDeskCategoryMapping_id", "CategoryName", "GroupName" };
    }


   public class CategoryMappingResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// true gives a zero-length array; false gives a new instance whose three fields are still
        /// null, because the parameterless constructor sets nothing.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new CategoryMappingResult[0];
            else
                return new CategoryMappingResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(CategoryMappingResult); }
        }
}
}
