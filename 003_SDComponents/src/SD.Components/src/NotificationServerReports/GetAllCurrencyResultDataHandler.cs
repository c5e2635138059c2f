/*
 * Makes GetAllCurrencyResult usable as workflow data: the handler accepts only that exact type and
 * creates either an empty array or a new instance.
 */
using System;
using LogicBase.Core.Data;

namespace SD.Components.NotificationServerReports
{
	public class GetAllCurrencyResultDataHandler: AbstractDataHandler, IMultipleValueDataHandler
	{

		protected override bool CanConvertFrom(Type type)
        {
			// Compares types exactly, so subclasses of GetAllCurrencyResult are not accepted.
			if (type.Equals(typeof(GetAllCurrencyResult))) return true;
            return false;
        }

		public override object CreateNew(bool array)
		{
			if (array) return new GetAllCurrencyResult[0];
			return new GetAllCurrencyResult();
		}

		public override Type DataType
		{
			get { return typeof(GetAllCurrencyResult); }
		}
	}
}
