/*
 * Holds one asset row (name, type, tag, location, serial and system numbers, resource Guid) in a
 * serializable record, and gives the workflow a data handler for it. The handler names the record
 * as its data type, accepts only that exact type and creates either one empty record or an empty
 * array. The AssetsByLocation component fills these records by reflection, matching each report
 * column to a property after cleaning its name.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using System.Web.Services.Protocols;
using System.Data;
using Alvovio.Workflow.Core;
using SD.Components.NotificationServer7Reports;

namespace SD.Components.NotificationServer7Reports
{
	[Serializable]
	public class AssetsByLocationResult
	{

		private string m_AssetName;
		public string AssetName {
			get { return this.m_AssetName; }
			set { this.m_AssetName = value; }
		}
		/// <summary>
		/// A column named "_ResourceGuid" lands here: GetDotNetName keeps the underscore and, as
		/// '_' is not a letter, prefixes "Field". A DBNull cell becomes string.Empty, which cannot
		/// be set on a Guid, so the value stays Guid.Empty and the failure is logged or thrown.
		/// </summary>
		private Guid m_Field_ResourceGuid;
		public Guid Field_ResourceGuid {
			get { return this.m_Field_ResourceGuid; }
			set { this.m_Field_ResourceGuid = value; }
		}
		private string m_AssetType;
		public string AssetType {
			get { return this.m_AssetType; }
			set { this.m_AssetType = value; }
		}
		private string m_AssetTag;
		public string AssetTag {
			get { return this.m_AssetTag; }
			set { this.m_AssetTag = value; }
		}
		private string m_Location;
		public string Location {
			get { return this.m_Location; }
			set { this.m_Location = value; }
		}
		private string m_SerialNumber;
		public string SerialNumber {
			get { return this.m_SerialNumber; }
			set { this.m_SerialNumber = value; }
		}
		private string m_SystemNumber;
		public string SystemNumber {
			get { return this.m_SystemNumber; }
			set { this.m_SystemNumber = value; }
		}

		public AssetsByLocationResult()
		{

		}

		public override string ToString()
		{
			// Each public property goes on its own "Name = value" line; a null string prints as
			// empty, and reflection gives no fixed property order.
			StringBuilder sb = new StringBuilder("AssetsByLocationResult : ").AppendLine();
			Type t = this.GetType();
			PropertyInfo p;
			foreach (PropertyInfo loopVariable in t.GetProperties()) {
				p = loopVariable;
				sb.AppendFormat("{0} = {1}", p.Name, p.GetValue(this, null)).AppendLine();
			}
			return sb.ToString();
		}
	}

	public class AssetsByLocationResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{

		protected override bool CanConvertFrom(Type type)
		{
			// Uses Type.Equals, so a subclass of the record is rejected.
			if (type.Equals(typeof(AssetsByLocationResult)))
				return true;
			return false;
		}

		public override object CreateNew(bool array)
		{
			if (array) {
				// The array case starts at length zero; callers replace it rather than fill it.
				AssetsByLocationResult[] arrayVar = new AssetsByLocationResult[0];
				return arrayVar;
			} else {
				AssetsByLocationResult result = new AssetsByLocationResult();
				return result;
			}
		}

		public override Type DataType {
			get { return typeof(AssetsByLocationResult); }
		}
	}
}
