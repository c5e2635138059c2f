/*
 * Holds configuration-item details as seven string fields tagged for relational mapping, each
 * exposed through a plain property with no checks. Each property is also tagged for inclusion in
 * the reflection-built ToString text. Validation produces nothing. The paired handler lets the
 * data framework create an instance or an empty array of the type and turns away conversion from
 * any other type.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using System.Data;
using LogicBase.Core.Data;
using LogicBase.Core;

namespace Brareza.ServiceDesk.Data
{
	#region CIDetails

	[ Serializable ]
	[ RelationalMappingTable ]
	[ CustomToString ]
	public class CIDetails :
	AbstractRelationalMappingObject
	{
		#region Fields

		/// <summary>
		/// All seven fields start null and stay null until assigned. ToString then prints them with
		/// an empty value, for example "HardwareType: ".
		/// </summary>
		[ RelationalMappingField ]
		private string _softwareType;

		[ RelationalMappingField ]
		private string _hardwareType;

		[ RelationalMappingField ]
		private string _manufacturerName;

		[ RelationalMappingField ]
		private string _softwareManufacturer;

		[ RelationalMappingField ]
		private string _operatingSystem;

		[ RelationalMappingField ]
		private string _operatingSystemVersion;

		[ RelationalMappingField ]
		private string _businessService;

		#endregion

		#region Methods
		/// <summary>
		/// Writes "Type: CIDetails" and then one "Name: value" line for each public property tagged
		/// IncludeInToString. The name comes from GetType, so a subclass shows its own name. Line
		/// order follows GetProperties, not the declaration order here.
		/// </summary>
		public override string ToString()
		{
			Type t = this.GetType();
			if ( t.GetCustomAttributes( typeof( CustomToStringAttribute ), true ).Length > 0 )
			{
				string message = "Type: " + t.Name;
				foreach ( PropertyInfo prop in t.GetProperties())
				{
					if ( prop.GetCustomAttributes( typeof( IncludeInToStringAttribute ), true ).Length > 0 )
					{
						message = message + System.Environment.NewLine + prop.Name + ": "+ prop.GetValue( this, null);
					}
				}
				return message;
			}
			return base.ToString();
		}
		/// <summary>
		/// Returns null rather than an array, so no InvalidReason entries come from this type.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			return null;
		}

        [ IncludeInToString ]
        public string SoftwareType
        {
            get { return _softwareType;}
            set { _softwareType = value;}
        }

        [ IncludeInToString ]
        public string HardwareType
        {
            get { return _hardwareType;}
            set { _hardwareType = value;}
        }

        [ IncludeInToString ]
        public string ManufacturerName
        {
            get { return _manufacturerName;}
            set { _manufacturerName = value;}
        }

        [ IncludeInToString ]
        public string SoftwareManufacturer
        {
            get { return _softwareManufacturer;}
            set { _softwareManufacturer = value;}
        }

        [ IncludeInToString ]
        public string OperatingSystem
        {
            get { return _operatingSystem;}
            set { _operatingSystem = value;}
        }

        [ IncludeInToString ]
        public string OperatingSystemVersion
        {
            get { return _operatingSystemVersion;}
            set { _operatingSystemVersion = value;}
        }

        [ IncludeInToString ]
        public string BusinessService
        {
            get { return _businessService;}
            set { _businessService = value;}
        }

		#endregion

	} //End of Data Class.
	#endregion

	#region CIDetailsDataHandler

	/// <summary>
	/// CreateNew(true) gives a zero-length CIDetails array, and CreateNew(false) uses Activator,
	/// which needs a public parameterless constructor. CanConvertFrom rejects every source type.
	/// </summary>
	public class CIDetailsDataHandler : AbstractDataHandler
	{
		public override Type DataType
		{
			get
			{
				return typeof( CIDetails );
			}
		}

		public override object CreateNew( bool array )
		{
			if ( array )
			{
                return Array.CreateInstance(DataType, 0);
			}
			else
				return Activator.CreateInstance( DataType );
		}

		protected override bool CanConvertFrom( Type t )
		{
			return false;
		}
	}
	#endregion

} // End of namespace
