/*
 * Lets the workflow data layer handle FindResourceByNameResult, the type FindResourceByName
 * stores: it accepts only that exact type and creates a blank instance, or an empty array when
 * array is true.
 */
using System;
using LogicBase.Core.Data;

namespace SD.Components.NotificationServerReports
{

    public class FindResourceByNameResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(FindResourceByNameResult))) return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
            if (array) return new FindResourceByNameResult[0];
            else return new FindResourceByNameResult();
        }

        public override Type DataType
        {
            get
            {
                return typeof(FindResourceByNameResult);
            }
        }
    }
}
