/*
 * Registers GetAllLocationsResult with the data framework so components can declare variables of
 * this type and of arrays of it.
 */
using System;
using LogicBase.Core.Data;


namespace SD.Components.NotificationServer7Reports
{
    public class GetAllLocationsResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(GetAllLocationsResult)))
                return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
			// For an array request it returns a zero-length array, not null.
			if (array)
				return new GetAllLocationsResult[0];
            return new GetAllLocationsResult();
        }

        public override Type DataType
        {
            get { return typeof(GetAllLocationsResult); }
        }
    }


}
