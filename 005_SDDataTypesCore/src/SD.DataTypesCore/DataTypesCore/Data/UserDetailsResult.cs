/*
 * Carries a user's details as serializable objects: identity, account flags, directory login,
 * name, organization fields, addresses and phone numbers. It registers data handlers for
 * UserDetailsResult, UserAddress, UserPhoneNumber and UserSearchResult. UserDetailsResult and
 * UserPhoneNumber are plain property bags with no validation or change tracking, and a user's
 * phone numbers hang off the PhoneNumbers array. Every handler has the same shape: DataType names
 * the type, CreateNew returns a zero-length array or a new instance, and CanConvertFrom refuses
 * every type.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.UserMan;

namespace SD.DataTypesCore.Data.Common
{
    /// <summary>
    /// Runtime serialization stores the private field names, including _isVIP and _email, so
    /// renaming any field here changes the serialized form.
    /// </summary>
    [Serializable]
    public class UserDetailsResult
    {
        private string userName;
        private string displayName;
        private string userUniqueId;
        private string userSource;
        private bool _isVIP;
        private string _email;
        /// <summary>
        /// The account flags default to false and ExpirationDate defaults to DateTime.MinValue.
        /// Nothing here links ExpirationDate to AccountExpires, so each is set independently.
        /// </summary>
        private bool accountExpires;
        private bool accountIsDisabled;
        private bool blankPasswordAllowed;
        private string aDLoginName;
        private string aDDomain;
        private string firstName;
        private string lastName;
        private DateTime expirationDate;
        private string officeLocation;
        private string organizationDepartment;
        private string organizationTitle;
        private string organizationUnit;
        private string employeeID;
        /// <summary>
        /// Both arrays start null and are returned by reference. A caller iterating them must allow
        /// for null, and it sees later element changes made by any holder.
        /// </summary>
        private UserAddress[] addresses;
        private UserPhoneNumber[] phoneNumbers;

        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public string UserUniqueId
        {
            get { return this.userUniqueId; }
            set { this.userUniqueId = value; }
        }
        public string UserSource
        {
            get { return this.userSource; }
            set { this.userSource = value; }
        }

        /// <summary>
        /// isVIP and email have lower-case property names. Reflection lookups by name are
        /// case-sensitive by default, so they must use these names exactly as spelled.
        /// </summary>
        public bool isVIP
        {
            get { return this._isVIP; }
            set { this._isVIP = value; }
        }

        public string email
        {
            get { return this._email; }
            set { this._email = value; }
        }

        public bool AccountExpires
        {
            get { return this.accountExpires; }
            set { this.accountExpires = value; }
        }

        public bool AccountIsDisabled
        {
            get { return this.accountIsDisabled; }
            set { this.accountIsDisabled = value; }
        }

        public bool BlankPasswordAllowed
        {
            get { return this.blankPasswordAllowed; }
            set { this.blankPasswordAllowed = value; }
        }

        /// <summary>
        /// The directory login and domain are kept as two separate strings; no combined form is
        /// built here.
        /// </summary>
        public string ADLoginName
        {
            get { return this.aDLoginName; }
            set { this.aDLoginName = value; }
        }

        public string ADDomain
        {
            get { return this.aDDomain; }
            set { this.aDDomain = value; }
        }

        public string FirstName
        {
            get { return this.firstName; }
            set { this.firstName = value; }
        }

        public string LastName
        {
            get { return this.lastName; }
            set { this.lastName = value; }
        }

        public DateTime ExpirationDate
        {
            get { return this.expirationDate; }
            set { this.expirationDate = value; }
        }

        public string OfficeLocation
        {
            get { return this.officeLocation; }
            set { this.officeLocation = value; }
        }

        public string OrganizationDepartment
        {
            get { return this.organizationDepartment; }
            set { this.organizationDepartment = value; }
        }

        public string OrganizationTitle
        {
            get { return this.organizationTitle; }
            set { this.organizationTitle = value; }
        }

        public string OrganizationUnit
        {
            get { return this.organizationUnit; }
            set { this.organizationUnit = value; }
        }

        public string EmployeeID
        {
            get { return this.employeeID; }
            set { this.employeeID = value; }
        }

        public UserAddress[] Addresses
        {
            get { return this.addresses; }
            set { this.addresses = value; }
        }

        public UserPhoneNumber[] PhoneNumbers
        {
            get { return this.phoneNumbers; }
            set { this.phoneNumbers = value; }
        }
    }

    public class UserDetailsResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            if (array)
            {
                // Returns new UserDetailsResult[0] when asked for an array. Otherwise it returns a
                // new object with null strings, false flags and null arrays.
                return new UserDetailsResult[0];
            }
            return new UserDetailsResult();
        }

        /// <summary>
        /// Returning false for every type means this handler takes no values of other types for
        /// conversion.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(UserDetailsResult); }
        }
    }

    public class UserAddressDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Serves UserAddress, the element type of UserDetailsResult.Addresses, in the same way: an
        /// empty array or a new instance.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new UserAddress[0];
            }
            return new UserAddress();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(UserAddress); }
        }
    }

    [Serializable]
    public class UserPhoneNumber
    {
        /// <summary>
        /// UserID is a separate string; nothing here checks that it matches the owning user's
        /// UserUniqueId.
        /// </summary>
        private string userPhoneNumberID;
        private string userID;
        private string phoneNumber;
        private bool canReceiveSMS;
        /// <summary>
        /// Holds the zero value of UserPhoneType until set.
        /// </summary>
        private UserPhoneType phoneType;

        public string UserPhoneNumberID
        {
            get { return userPhoneNumberID; }
            set { userPhoneNumberID = value; }
        }

        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        public bool CanReceiveSMS
        {
            get { return canReceiveSMS; }
            set { canReceiveSMS = value; }
        }

        public UserPhoneType PhoneType
        {
            get { return phoneType; }
            set { phoneType = value; }
        }
    }

    public class UserPhoneNumberDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Serves the element type of UserDetailsResult.PhoneNumbers. It returns new
        /// UserPhoneNumber[0] for arrays, and otherwise a number with null strings, CanReceiveSMS
        /// false and the zero PhoneType.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new UserPhoneNumber[0];
            }
            return new UserPhoneNumber();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(UserPhoneNumber); }
        }
    }

    public class UserSearchResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// Serves UserSearchResult, building either new UserSearchResult[0] or a new instance.
        /// CanConvertFrom below returns false for every type.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
            {
                return new UserSearchResult[0];
            }
            return new UserSearchResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(UserSearchResult); }
        }
    }

}
