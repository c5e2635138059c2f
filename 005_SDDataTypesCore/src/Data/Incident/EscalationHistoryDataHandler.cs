/*
 * Supplies the data layer with new EscalationHistory instances or empty arrays of them, and
 * declines to convert from any other type.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core;
namespace SD.DataTypesCore.Data.Incident
{
	public class EscalationHistoryDataHandler :  AbstractDataHandler
	{
		public override object CreateNew(bool array)
		{
			// Passing true yields a zero-length EscalationHistory array; passing false yields a
			// new, unsaved instance.
			if(array)
				return new EscalationHistory [] {};
			else
				return new EscalationHistory();
		}

		protected override bool CanConvertFrom(System.Type type)
		{
			return false;
		}
		public override System.Type DataType
		{
			get
			{
				return typeof(EscalationHistory);
			}
		}
	}
}
