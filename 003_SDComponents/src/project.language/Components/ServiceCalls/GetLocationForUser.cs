/*
 * Looks up a user's business location through the ServiceDeskDataServices web service proxy and
 * stores the result in the process data. Settings live in VariableOrValueDataType fields (URL,
 * timeout, user id, user email, security token), and every property setter calls IsValid(true)
 * after storing its value. RunValidation requires at least one of user id or email. WriteToStream
 * and ReadFromStream persist the fields under keys equal to their field names. At run time, Run
 * resolves each setting against the data, calls GetLocationforUser and writes the result under the
 * name in Result, which GetAddedData declares as an output variable.
 */
using LogicBase.Framework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using System.Security.Cryptography.X509Certificates;
using LogicBase.Core.Licensing.New.Attributes;
using SD.Components.ServiceDeskDataServices;
using SD.DataTypesCore.Data;
using SD.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Components.Default.Security;
using SD.DataTypesCore.Data.Common;

namespace SD.Components.ServiceCalls
{
    [Serializable]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.DataServices")]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    public class GetLocationForUser:AbstractSinglePathProcessComponent
    {
        // Returns no reasons unless both user id and user email are missing. A field counts as
        // given only when it is non-null and IsFilledIn. For example, an empty id with a filled-in
        // email passes. The single reason is tied to the "UserID" property.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            if ((_userId == null || !_userId.IsFilledIn())
                && (_userEmail == null || !_userEmail.IsFilledIn()))
            {
                reasons.Add(new InvalidReason(this, "You must specify either user email or user id to search.", "UserID"));
            }

            return reasons.GetInvalidReasons();
        }



        #region Properties


        // Resolved to an int in Run and assigned to proxy.Timeout. The default value is 10000, and
        // the not-empty rule rejects a blank setting.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        /// <summary>
        /// Timeout
        /// </summary>
        /// <example>10000</example>
        [VariableOrValueNotEmptyRule()]
        [Category("Others")]
        [VariableType(typeof(int), false, false)]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value; IsValid(true); }
        }
        // Optional on its own: when it is not filled in, Run sends null for the id, so the service
        // must work from the email.
        private VariableOrValueDataType _userId = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// User ID
        /// </summary>
        [Category("inputs")]
        [VariableType(typeof(string), false, false)]
        public VariableOrValueDataType UserID
        {
            get { return _userId; }
            set
            {
                _userId = value; IsValid(true);
            }
        }
        // Optional on its own: when it is not filled in, Run sends null for the email.
        private VariableOrValueDataType _userEmail = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// User Email Address
        /// </summary>
        [Category("inputs")]
        [VariableType(typeof(string), false, false)]
        public VariableOrValueDataType UserEmail
        {
            get { return _userEmail; }
            set
            {
                _userEmail = value; IsValid(true);
            }
        }

        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// URL
        /// </summary>
        [Category("relative url")]
        [VariableType(typeof(string), false, false)]

        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set { _Url = value; IsValid(true); }
        }

        // When it is not filled in, Run passes a null token to ProxyFactory.GetProxy.
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        [VariableType(typeof(ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }



        // Decides what Run does when the service returns null: if false, Run throws; if true, the
        // output variable is left unwritten. It is also passed as the nullable flag of the output
        // declared in GetAddedData.
        private bool _canReturnNull = false;
        /// <summary>
        /// Can return null
        /// </summary>
        [PropertyIndex(0)]
        [Category("outputs")]
        public bool CanReturnNull
        {
            get { return _canReturnNull; }
            set { this._canReturnNull = value; IsValid(true); }
        }

        // Name of the process variable that receives the BusinessLocationSearchResult, defaulting
        // to "LocationForUserResult". An empty name makes GetAddedData declare nothing.
        private string _Result = "LocationForUserResult";
        /// <summary>
        /// Result
        /// </summary>
        [VariableType(typeof(BusinessLocationSearchResult), false, true)]
        [Category("outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [StringNotEmptyRule()]
        public string Result
        {
            get { return _Result; }
            set { _Result = value; IsValid(true); }
        }



        #endregion


        // The base state is written first, and ReadFromStream reads it back first in the same
        // order. The keys here must match the keys read back there.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);

            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", this._Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_userId", _userId);
            stream.AddValue("_userEmail", _userEmail);
            stream.AddValue("_securityToken", _securityToken);
        }
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // _Url, _Timeout and _Result above are read unconditionally. The remaining keys are
            // read only when present, so a stream lacking them keeps the field initializer
            // defaults (false, empty string settings).
            if (stream.ContainsValue("_canReturnNull"))
                _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));

            if (stream.ContainsValue("_userEmail"))
            {
                _userEmail = (VariableOrValueDataType)stream.GetValue("_userEmail", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_userId"))
            {
                _userId = (VariableOrValueDataType)stream.GetValue("_userId", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }
        // Produces at most one definition: the Result variable typed as
        // BusinessLocationSearchResult. With a null or empty Result it returns an empty array.
        public DataDefinition[] GetAddedData()
        {

            List<DataDefinition> dataDefs = new List<DataDefinition>();

            if (Result != null && Result != "")
            {
                dataDefs.Add(new DataDefinition(Result, typeof(BusinessLocationSearchResult), false, this.CanReturnNull));
            }

            return dataDefs.ToArray();
        }
        public override void Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                // Stays null unless the setting is filled in; the same rule applies to userEmail
                // below.
                string userId = null;
                if (_userId != null && _userId.IsFilledIn())
                {
                    userId = (string)_userId.GetValue(data);
                }

                string userEmail = null;
                if (_userEmail != null && _userEmail.IsFilledIn())
                {
                    userEmail = (string)_userEmail.GetValue(data);
                }

                string url = (string)Url.GetValue(data);
                if (IsDebugEnabled) { LogDebug(data, "Url = " + url); }

                // The cast assumes the resolved value is a boxed int, which the VariableType
                // attribute on Timeout declares.
                int timeout = (int)Timeout.GetValue(data);
                if (IsDebugEnabled) { LogDebug(data, "Timeout = " + timeout); }



                ProxySecurityToken securityToken = null;
                if (_securityToken.IsFilledIn())
                {
                    securityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }
                // The proxy is obtained with the token first, then its Url and Timeout are set
                // before the call, so every request uses the configured endpoint and limit.
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
                proxy.Url = url;
                proxy.Timeout = timeout;



                BusinessLocationSearchResult result = proxy.GetLocationforUser(userId, userEmail);

                // A null result with CanReturnNull true leaves data[Result] untouched. In that
                // case, later steps see whatever value the variable already held, or no value at
                // all.
                if (result != null)
                {
                    data[Result] = result;
                }
                else if (!CanReturnNull)
                {
                    // Logged here, then caught by the handler below, which logs its message a
                    // second time before rethrowing.
                    var ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) LogError(data, ex);
                    throw ex;
                }

                if (IsDebugEnabled) { LogDebug(data, "done!"); }
            }
            catch (Exception ex)
            {
                if (IsErrorEnabled) { LogError(data, "Exception at Run method with message :" + ex.Message); }
                // A bare throw rethrows the same exception object after logging, so callers see
                // the original exception and its stack trace.
                throw;
            }
        }

    }
}
