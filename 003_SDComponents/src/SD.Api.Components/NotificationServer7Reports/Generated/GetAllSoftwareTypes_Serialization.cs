/*
 * Persists the component's settings through IStorable by writing every field under a fixed key. On
 * load, each key is read back only if present, so a field whose key is absent keeps its
 * initializer default. Both methods call the base implementation first. The key strings in
 * ReadFromStream and WriteToStream must stay identical, or a setting is silently lost on load.
 */
using System.Data;

using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.NotificationServer7Reports
{
	  using LogicBase.Core;
	  

#pragma warning disable 1591

	public partial class GetAllSoftwareTypes : IStorable
	{	

		/// <summary>
		/// Each key is checked with ContainsValue before reading; a missing key leaves the field at
		/// the value set by its initializer.
		/// </summary>
		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
			if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
			if (stream.ContainsValue("_GetAllSoftwareTypesResultVariableName")) _GetAllSoftwareTypesResultVariableName = stream.GetValue<string>("_GetAllSoftwareTypesResultVariableName");
			// This key has a leading underscore that the field name lacks; it must match the key
			// written in WriteToStream.
			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) {
				throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
			// The input fields are stored under keys made of the field name with one more leading
			// underscore.
			if (stream.ContainsValue("__ResourceType")) 
			{
				_ResourceType = stream.GetValue<VariableOrValueDataType>("__ResourceType");
			}
			if (stream.ContainsValue("__DataClassFilter")) 
			{
				_DataClassFilter = stream.GetValue<VariableOrValueDataType>("__DataClassFilter");
			}
			if (stream.ContainsValue("__SearchString")) 
			{
				_SearchString = stream.GetValue<VariableOrValueDataType>("__SearchString");
			}
			if (stream.ContainsValue("__MaxResults")) 
			{
				_MaxResults = stream.GetValue<VariableOrValueDataType>("__MaxResults");
			}
			if (stream.ContainsValue("__QueryTimeout")) 
			{
				_QueryTimeout = stream.GetValue<VariableOrValueDataType>("__QueryTimeout");
			}

		}

		/// <summary>
		/// Writes all ten fields every time, including values still at their defaults.
		/// </summary>
		void IStorable.WriteToStream(ObjectWriteStream stream)
		{
            base.WriteToStream(stream);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
			stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
			stream.AddValue("_GetAllSoftwareTypesResultVariableName", _GetAllSoftwareTypesResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
			stream.AddValue("__ResourceType", _ResourceType);
			stream.AddValue("__DataClassFilter", _DataClassFilter);
			stream.AddValue("__SearchString", _SearchString);
			stream.AddValue("__MaxResults", _MaxResults);
			stream.AddValue("__QueryTimeout", _QueryTimeout);

		}


#pragma warning restore 1591

	}
}
