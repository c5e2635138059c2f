/*
 * Maps one row of the ServiceDeskCategoryMapping table, which pairs a category name with a group
 * name. A data handler alongside it creates instances or empty arrays of the type and accepts no
 * conversions.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.RoutingRules
{
    [Serializable]
    [RelationalMappingTable("ServiceDeskCategoryMapping")]
    public class CategoryMappingORM : AbstractRelationalMappingObject
    {
        string categoryName;

        [RelationalMappingField("CategoryName")]
        public string CategoryName
        {
            get { return categoryName; }
            // The setters here only store the value and do not call MarkDirty, unlike the release
            // and remediation types.
            set { categoryName = value; }
        }


        string groupName;

        [RelationalMappingField("GroupName")]
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        protected override InvalidReason[] RunValidation()
        {
            // Always reports no validation reasons, so no value, including a null name, ever
            // yields a reason.
            return new InvalidReason[0];
        }
    }

    public class CategoryMappingORMDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(CategoryMappingORM); }
        }

        public override Object CreateNew(bool array)
        {
            if (array)
            {
                return Array.CreateInstance(DataType, 0);
            }
            return Activator.CreateInstance(DataType);
        }

        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }
    }
}
