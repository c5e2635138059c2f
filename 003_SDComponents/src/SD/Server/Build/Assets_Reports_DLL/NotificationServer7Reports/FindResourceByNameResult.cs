/*
 * Holds one resource-lookup row in a serializable record: three Guids, descriptive strings such as
 * type, status, manufacturer, model, barcode, tag and name, and a last barcode scan time. It also
 * gives the workflow a data handler that names this record as its data type. The handler accepts
 * only this exact type and creates one empty record or an empty array. ToString dumps every public
 * property through reflection for logging.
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
	public class FindResourceByNameResult
	{

		/// <summary>
		/// The "Field" prefix on the three Guid properties matches the rule that a cleaned column
		/// name not starting with a letter gets "Field" in front: "_ResourceGuid" becomes
		/// "Field_ResourceGuid".
		/// </summary>
		private Guid m_Field_ResourceGuid;
		public Guid Field_ResourceGuid {
			get { return this.m_Field_ResourceGuid; }
			set { this.m_Field_ResourceGuid = value; }
		}
		private Guid m_Field_ResourceTypeGuid;
		public Guid Field_ResourceTypeGuid {
			get { return this.m_Field_ResourceTypeGuid; }
			set { this.m_Field_ResourceTypeGuid = value; }
		}
		private Guid m_Field_AssetStatusGuid;
		public Guid Field_AssetStatusGuid {
			get { return this.m_Field_AssetStatusGuid; }
			set { this.m_Field_AssetStatusGuid = value; }
		}
		private string m_AssetType;
		public string AssetType {
			get { return this.m_AssetType; }
			set { this.m_AssetType = value; }
		}
		private string m_Status;
		public string Status {
			get { return this.m_Status; }
			set { this.m_Status = value; }
		}
		private string m_Manufacturer;
		public string Manufacturer {
			get { return this.m_Manufacturer; }
			set { this.m_Manufacturer = value; }
		}
		private string m_Model;
		public string Model {
			get { return this.m_Model; }
			set { this.m_Model = value; }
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
		private string m_Barcode;
		public string Barcode {
			get { return this.m_Barcode; }
			set { this.m_Barcode = value; }
		}
		/// <summary>
		/// A value type, so an unset or unassigned scan time reads as DateTime.MinValue, not null.
		/// </summary>
		private DateTime m_LastBarcodeScan;
		public DateTime LastBarcodeScan {
			get { return this.m_LastBarcodeScan; }
			set { this.m_LastBarcodeScan = value; }
		}
		private string m_AssetTag;
		public string AssetTag {
			get { return this.m_AssetTag; }
			set { this.m_AssetTag = value; }
		}
		private string m_Name;
		public string Name {
			get { return this.m_Name; }
			set { this.m_Name = value; }
		}

		public FindResourceByNameResult()
		{

		}

		/// <summary>
		/// GetProperties has no fixed order, so line order can vary; null strings print as an empty
		/// value after "=".
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("FindResourceByNameResult : ").AppendLine();
			Type t = this.GetType();
			PropertyInfo p;
			foreach (PropertyInfo loopVariable in t.GetProperties()) {
				p = loopVariable;
				sb.AppendFormat("{0} = {1}", p.Name, p.GetValue(this, null)).AppendLine();
			}
			return sb.ToString();
		}
	}

	public class FindResourceByNameResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{

		protected override bool CanConvertFrom(Type type)
		{
			// Type.Equals demands the exact type; derived types are rejected.
			if (type.Equals(typeof(FindResourceByNameResult)))
				return true;
			return false;
		}

		public override object CreateNew(bool array)
		{
			if (array) {
				// The array case has length zero, so callers must replace it rather than fill
				// slots.
				FindResourceByNameResult[] arrayVar = new FindResourceByNameResult[0];
				return arrayVar;
			} else {
				FindResourceByNameResult result = new FindResourceByNameResult();
				return result;
			}
		}

		public override Type DataType {
			get { return typeof(FindResourceByNameResult); }
		}
	}
}
