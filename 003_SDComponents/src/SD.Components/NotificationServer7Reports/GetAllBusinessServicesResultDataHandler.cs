/*
 * Lets the data framework recognise and create GetAllBusinessServicesResult values, either as one
 * empty instance or as a zero-length array.
 */
using System;
using LogicBase.Core.Data;


namespace SD.Components.NotificationServer7Reports
{
    public class GetAllBusinessServicesResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            // Uses Equals on the Type, so a subclass of GetAllBusinessServicesResult is not
            // accepted.
            if (type.Equals(typeof(GetAllBusinessServicesResult)))
                return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
			if (array)
				return new GetAllBusinessServicesResult[0];
            return new GetAllBusinessServicesResult();
        }

        public override Type DataType
        {
            get { return typeof(GetAllBusinessServicesResult); }
        }
    }


}
