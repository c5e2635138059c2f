/*
 * Lets the workflow data system handle GetAllSoftwareTypesResult values, creating a new instance
 * or an empty array on request.
 */
using System;

using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.Data;

namespace SD.Components.NotificationServer7Reports
{
	  using LogicBase.Core;
	  
#pragma warning disable 1591


	public class GetAllSoftwareTypesResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		protected override bool CanConvertFrom(Type type)
		{
			// Uses Equals, so only this exact type is accepted, not derived types.
			if (type.Equals(typeof(GetAllSoftwareTypesResult))) return true;
			return false;
		}

		public override object CreateNew(bool array)
		{

			// An array request yields a zero-length array rather than null.
			if (array) return new GetAllSoftwareTypesResult[0];
			return new GetAllSoftwareTypesResult();
		}

		public override Type DataType
		{
			get { return typeof(GetAllSoftwareTypesResult); }
		}

#pragma warning restore 1591
	}
}
