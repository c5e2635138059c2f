/*
 * Registers AssetsbyOwnerResult with the workflow data layer: it accepts only that exact type,
 * reports it as its data type, and creates a blank instance or an empty array on request.
 */
using System;
using LogicBase.Core.Data;
namespace SD.Components.NotificationServerReports
{
    public class AssetsbyOwnerResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(AssetsbyOwnerResult))) return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
            if (array) return new AssetsbyOwnerResult[0];
            else return new AssetsbyOwnerResult();
        }

        public override Type DataType
        {
            get
            {
                return typeof(AssetsbyOwnerResult);
            }
        }
    }
}
