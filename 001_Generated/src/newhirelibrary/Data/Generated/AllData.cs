/*
 * Holds a new hire's employee record as a plain set of settable properties, and ties it to the
 * LogicBase data framework through a handler. The record class overrides ToString to list every
 * property that carries IncludeInToStringAttribute, which here is all of them, by reflection. The
 * handler names the record type and builds either a blank record or an empty array of records on
 * request. It also reports that no other type converts into the record. Neither type checks or
 * validates the values it stores.
 */
namespace Generated.NewHireLib {
    using System;
    using LogicBase.Core.Data;
    using LogicBase.Framework;


    /// <summary>
    /// Serializable lets the record be serialized with its fields, and CustomToString is the
    /// class-level marker that ToString checks before it builds its property listing.
    /// </summary>
    [Serializable()]
    [CustomToString()]
    public class EmployeeInformation {
        
        /// <summary>
        /// String fields start as null, so an unset value reads back as null and shows as empty
        /// text in ToString.
        /// </summary>
        private string _department;
        
        private string _empID;
        
        private string _empType;
        
        private string _firstName;
        
        private string _lastName;
        
        private string _officeLocation;
        
        private string _officePhone;
        
        private string _previousLastName;
        
        private string _personalStreetAddress;
        
        private string _personalCity;
        
        private string _personalState;
        
        private string _personalZip;
        
        private string _personalPhone;
        
        private string _personalEmail;
        
        /// <summary>
        /// As a non-nullable decimal, the salary defaults to 0, so a record whose salary was never
        /// set looks the same as one set to zero.
        /// </summary>
        private decimal _negotiatedSalary;
        
        private string _socialSecurityNumber;
        
        /// <summary>
        /// Nullable, so a start date not yet chosen stays null instead of defaulting to
        /// DateTime.MinValue.
        /// </summary>
        private System.Nullable<DateTime> _plannedStartDate;
        
        private string _supervisor;
        
        private string _title;
        
        private string _supervisorEmail;
        
        private string _personalCountry;
        
        private string _otherNegotiatedTerms;
        
        #region ToString
        
        /// <summary>
        /// Works from the runtime type given by GetType, so once the listing branch runs, a
        /// subclass's own marked public properties are listed as well.
        /// </summary>
        public override string ToString() {
            Type t = this.GetType();
            // The class-level marker picks the format: with it the reflective listing is built,
            // and without it the method falls back to the base behaviour.
            object[] objectArray = t.GetCustomAttributes(typeof(CustomToStringAttribute), true);
            if ((objectArray.Length > 0)) {
                string formattedString = ("Type: " + t.Name);
                // Lines come out in the order of the array GetProperties returns, which need not
                // match the declaration order below.
                System.Reflection.PropertyInfo[] pis = t.GetProperties();
                for (int i = 0; (i < pis.Length); i++) {
                    System.Reflection.PropertyInfo pi = pis[i];
                    if ((pi.GetCustomAttributes(typeof(IncludeInToStringAttribute), true).Length > 0)) {
                        // Each marked property adds a line of the form "Name: value", and a null
                        // value concatenates as empty text. The decimal and date are formatted
                        // with the current culture. For example, a record with only EmpID set to
                        // "42" yields "Type: EmployeeInformation", then lines such as "EmpID: 42",
                        // "FirstName: " and "NegotiatedSalary: 0".
                        formattedString = (formattedString + (Environment.NewLine + (pi.Name + (": " + pi.GetValue(this, null)))));
                    }
                }
                return formattedString;
            }
            // Reached only when no CustomToString marker is found, giving Object's default, the
            // full type name.
            return base.ToString();
        }
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Each property below is a plain accessor over its backing field with no checks. Each one
        /// carries this marker, so every value, salary and social security number included, appears
        /// in ToString output.
        /// </summary>
        [IncludeInToStringAttribute()]
        public string Department {
            get {
                return this._department;
            }
            set {
                this._department = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string EmpID {
            get {
                return this._empID;
            }
            set {
                this._empID = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string EmpType {
            get {
                return this._empType;
            }
            set {
                this._empType = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string FirstName {
            get {
                return this._firstName;
            }
            set {
                this._firstName = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string LastName {
            get {
                return this._lastName;
            }
            set {
                this._lastName = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string OfficeLocation {
            get {
                return this._officeLocation;
            }
            set {
                this._officeLocation = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string OfficePhone {
            get {
                return this._officePhone;
            }
            set {
                this._officePhone = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PreviousLastName {
            get {
                return this._previousLastName;
            }
            set {
                this._previousLastName = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalStreetAddress {
            get {
                return this._personalStreetAddress;
            }
            set {
                this._personalStreetAddress = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalCity {
            get {
                return this._personalCity;
            }
            set {
                this._personalCity = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalState {
            get {
                return this._personalState;
            }
            set {
                this._personalState = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalZip {
            get {
                return this._personalZip;
            }
            set {
                this._personalZip = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalPhone {
            get {
                return this._personalPhone;
            }
            set {
                this._personalPhone = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalEmail {
            get {
                return this._personalEmail;
            }
            set {
                this._personalEmail = value;
            }
        }
        
        /// <summary>
        /// Accepts any decimal, negatives included, and ToString prints it after "NegotiatedSalary:
        /// " in culture-specific format.
        /// </summary>
        [IncludeInToStringAttribute()]
        public decimal NegotiatedSalary {
            get {
                return this._negotiatedSalary;
            }
            set {
                this._negotiatedSalary = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string SocialSecurityNumber {
            get {
                return this._socialSecurityNumber;
            }
            set {
                this._socialSecurityNumber = value;
            }
        }
        
        /// <summary>
        /// A null value prints as "PlannedStartDate: " with nothing after it.
        /// </summary>
        [IncludeInToStringAttribute()]
        public System.Nullable<DateTime> PlannedStartDate {
            get {
                return this._plannedStartDate;
            }
            set {
                this._plannedStartDate = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string Supervisor {
            get {
                return this._supervisor;
            }
            set {
                this._supervisor = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string Title {
            get {
                return this._title;
            }
            set {
                this._title = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string SupervisorEmail {
            get {
                return this._supervisorEmail;
            }
            set {
                this._supervisorEmail = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string PersonalCountry {
            get {
                return this._personalCountry;
            }
            set {
                this._personalCountry = value;
            }
        }
        
        [IncludeInToStringAttribute()]
        public string OtherNegotiatedTerms {
            get {
                return this._otherNegotiatedTerms;
            }
            set {
                this._otherNegotiatedTerms = value;
            }
        }
        #endregion
    }
    
    /// <summary>
    /// Tells the framework which type it manages and how to create blank instances of it. It
    /// implements IMultipleValueDataHandler, and CreateNew covers both the single-record and the
    /// array case.
    /// </summary>
    public class EmployeeInformationDataHandler : AbstractDataHandler, IMultipleValueDataHandler {
        
        /// <summary>
        /// The other members build from this property, so changing the type here changes what
        /// CreateNew returns.
        /// </summary>
        public override Type DataType {
            get {
                return typeof(EmployeeInformation);
            }
        }
        
        /// <summary>
        /// With array set to true the result is a zero-length EmployeeInformation array. Otherwise
        /// it is a new record with its strings null, its salary 0 and its start date null.
        /// </summary>
        public override object CreateNew(bool array) {
            if (array) {
                return System.Array.CreateInstance(this.DataType, 0);
            }
            else {
                // Activator.CreateInstance needs a public parameterless constructor, and
                // EmployeeInformation declares no constructor, so its default one is used.
                return Activator.CreateInstance(this.DataType);
            }
        }
        
        /// <summary>
        /// Returns false for every type, so this handler reports that no other type can be
        /// converted into an EmployeeInformation.
        /// </summary>
        protected override bool CanConvertFrom(Type t) {
            return false;
        }
    }
}
