/*
 * Maps one routing rule row: an order number, a category, a location, and one string for each
 * priority level from Low to VIP. The properties carry the column attributes, and their setters
 * assign without calling MarkDirty. RoutingRulesDataHandler reports RoutingRulesORM as its type,
 * builds instances or empty arrays of it, and refuses conversion from other types.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.RoutingRules
{
    [Serializable]
    [RelationalMappingTable("ServiceDeskRoutingRules")]
    public class RoutingRulesORM : AbstractRelationalMappingObject
    {
        /// <summary>
        /// This is an int, so a rule that is never given an order reads as 0, and no uniqueness or
        /// range check is made here.
        /// </summary>
        private int orderNumber;

        [RelationalMappingField("OrderNumber")]
        public int OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }

        private string category;
        /// <summary>
        /// The property is named Category but maps to the column "CategoryName", the same column
        /// name that CategoryMappingORM uses for its CategoryName.
        /// </summary>
        [RelationalMappingField("CategoryName")]
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        private string location;
        [RelationalMappingField("Location")]
        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        private string low;
        /// <summary>
        /// The column names for the priority fields end in "Priory" as written, while the property
        /// names drop that suffix, so the mapping rests on these strings and not on the property
        /// names.
        /// </summary>
        [RelationalMappingField("LowPriory")]
        public string Low
        {
            get { return low; }
            set { low = value; }
        }

        private string minor;
        [RelationalMappingField("MinorPriory")]
        public string Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        private string normal;
        [RelationalMappingField("NormalPriory")]
        public string Normal
        {
            get { return normal; }
            set { normal = value; }
        }

        private string high;
        [RelationalMappingField("HighPriory")]
        public string High
        {
            get { return high; }
            set { high = value; }
        }

        private string urgent;
        [RelationalMappingField("UrgentPriory")]
        public string Urgent
        {
            get { return urgent; }
            set { urgent = value; }
        }

        private string emergency;
        [RelationalMappingField("EmergencyPriory")]
        public string Emergency
        {
            get { return emergency; }
            set { emergency = value; }
        }

        private string vIP;
        [RelationalMappingField("VIPPriory")]
        public string VIP
        {
            get { return vIP; }
            set { vIP = value; }
        }

        /// <summary>
        /// Returns an empty array for every rule, so no field is checked, not even OrderNumber.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return new InvalidReason[0];
        }
    }

    public class RoutingRulesDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(RoutingRulesORM); }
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
