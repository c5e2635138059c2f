/*
 * Searches for assets by name through a service desk data web service and stores the returned
 * ReportProcessReference array in a process variable. The properties hold the asset name, URL,
 * timeout, optional security token and output name, and each setter asks for validation again;
 * RunValidation requires only the asset name. WriteToStream and ReadFromStream persist these
 * fields under matching keys, GetAddedData declares the output variable, and Run resolves the
 * inputs against the current IData, configures a proxy and calls it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets.ValuesAndVisibilities;
using LogicBase.Core.XMLSerializers;
using LogicBase.Framework;
using SD.Components.ServiceDeskDataServices;
using LogicBase.Components.Default.Security;


namespace SD.Components.ServiceCalls
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.DataServices")]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [PropertyPageJoin("Directory Service", new String[] { "Session" })]
    [ServiceContext("ServiceDesk")]
    [PropertyPageOrder(new String[] { "Configuration", "Advanced", "Settings" })]
    public class SearchAssetsByName : AbstractSinglePathProcessComponent, IStorable, ISinglePathDataAdded
    {
        // No default URL is set here, so Url starts empty until the designer or ReadFromStream
        // supplies one.
        public SearchAssetsByName()
        {
        }

        #region Properties

        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        [Category("Others")]
        [VariableType(typeof(int), false, false)]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set 
            { 
                _Timeout = value;
                IsValid(true);
            }
        }

        // Passed to the service unchanged; RunValidation reports an error when it is not filled
        // in, but Run itself does not check it.
        private VariableOrValueDataType _assetName = new VariableOrValueDataType(typeof(string));
        [VariableType(typeof(string), false, false)]
        [Category("inputs")]        
        public VariableOrValueDataType AssetName
        {
            get { return _assetName; }
            set 
            { 
                _assetName = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof (string));
        [VariableType(typeof (string), false, false)]
        [VariableOrValueNotEmptyRule()]
        [Category("relative url")]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        [Category("Security")]
        [VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }
        
        // Default output name; GetAddedData always passes true as the last DataDefinition
        // argument, because this component has no CanReturnNull setting.
        private string _Result = "AssetsFound";
        [VariableType(typeof(ReportProcessReference), true, true)]
        [Category("outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [StringNotEmptyRule()]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }
        #endregion

        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList list = new InvalidReasonsList();

            // Example: an empty AssetName yields a single reason pointing at the AssetName
            // property, and a filled one yields none.
            if (!_assetName.IsFilledIn())
            {
                list.Add(new InvalidReason(this, "'AssetName' must be filled in", "AssetName"));
            }
            return list.GetInvalidReasons();
        }
        
        #region streaming
        // These keys must match the ones read in ReadFromStream, or the values are lost when
        // loading.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_assetName", _assetName);
            stream.AddValue("_securityToken", _securityToken);
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            _Result = (string)stream.GetValue("_Result", typeof(string));
            // Only _assetName and _securityToken are optional when loading; a stream without them
            // keeps the initial empty values, while _Url, _Timeout and _Result are always read.
            if (stream.ContainsValue("_assetName"))
            {
                _assetName = (VariableOrValueDataType)stream.GetValue("_assetName", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)(stream.GetValue("_securityToken", typeof(VariableOrValueDataType)));
        }
        #endregion

            
        #region ISinglePathDataAdded Members

        public DataDefinition[] GetAddedData()
        {
            System.Collections.Generic.List<DataDefinition> defenitions = new System.Collections.Generic.List<DataDefinition>();
            // A null or empty Result gives an empty array and no declared output.
            if (Result != null && Result != String.Empty)
            {
                defenitions.Add(new DataDefinition(Result, typeof(ReportProcessReference), true, true));
            }
            return defenitions.ToArray();
        }

        public override void Run(IData data)
        {

            try
            {
                string i_assetname = (string)AssetName.GetValue(data);
                string url = (string)Url.GetValue(data);

                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + url);
                }

			    // The cast unboxes the stored value and throws InvalidCastException unless the
			    // variable holds an int; the catch below logs and rethrows it.
			    int timeout = (int) Timeout.GetValue(data);

                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + timeout.ToString());
                }

                ProxySecurityToken sectoken = null;
                // An unfilled token leaves sectoken null, and that null goes to ProxyFactory as
                // is.
                if (_securityToken.IsFilledIn())
                {
                    sectoken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                ServiceDeskDataServices.ServiceDeskDataServices proxy = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), sectoken);
                // Url and Timeout are set on the proxy before the call, so SearchAssetsByName uses
                // the configured endpoint and limit.
                proxy.Url = url;
			    proxy.Timeout = timeout;

                ReportProcessReference[] result = proxy.SearchAssetsByName(i_assetname);
                // A null reply is not treated as an error: data[Result] is left as it was, so
                // later steps may find no value or an earlier one.
                if (result != null)
                {
                    data[Result] = result;
                }

                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception exc)
            {
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + exc.Message);
                }
                // The bare throw keeps the original exception and stack trace; only its message
                // was logged.
                throw;
            }
        }
        #endregion
    } 
}
