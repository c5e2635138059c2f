/*
 * Calls a routing web service to work out assignment targets for a service desk incident, and
 * stores the returned AssignmentTarget array in a process variable. The properties hold the
 * incident, URL, timeout, optional security token and output name, and every setter asks for
 * validation again; RunValidation then checks the incident against its usage mode. WriteToStream
 * and ReadFromStream persist the same fields under matching keys, and GetAddedData declares the
 * output variable. At run time Run resolves each input against the current IData, configures a
 * proxy and calls it, then writes the result, tolerates a null one, or throws.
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
using Brareza.ServiceDesk.Data;
using SD.Components.ServiceDeskRoutingRules;
using LogicBase.Components.Default.Security;
using SD.DataTypesCore.Data.Common;

namespace SD.Components.ServiceCalls
{
    [Serializable]
    [ComponentCategory("Servicedesk.Data.Incidents")]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [BrarezaPublisher()]
    [ServiceContext("ServiceDesk")]
    [PropertyPageOrder(new String[] { "Configuration", "Advanced", "Settings" })]    
    public class DetermineAssignmentComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {

        public DetermineAssignmentComponent()
        {
            // The default endpoint is filled in only inside the designer, so an instance created
            // outside design mode starts with an empty Url until the setter or ReadFromStream
            // supplies one.
            if (DesignMode.IsInDesignMode)
            {            
                this.Url.DefaultValue = "http://servicedesk.example/SD.RoutingRules/Routing.asmx";                
            }
        }

        #region Properties
        // Defaults to the literal 10000, which Run unboxes as an int and hands straight to the
        // proxy's Timeout.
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
                // Each setter stores the value and then calls IsValid(true), so validity is
                // checked again on every change; the other setters follow the same pattern.
                IsValid(true);
            }
        }

        // Drives both validation and Run: Ignored hides the Incident input and sends null to the
        // service, Required makes an empty Incident an error, and AsDeclared reports it with the
        // extra 0 argument.
        private WebParamUsageType _usage_Input_Incident = WebParamUsageType.AsDeclared;
        [Category("input params")]
        [DisplayName("Incident")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_Incident
        {
            get { return _usage_Input_Incident; }
            set
            {
                _usage_Input_Incident = value;
                IsValid(true);
            }
        }
        
        private VariableOrValueDataType _Incident = new VariableOrValueDataType(typeof(ServiceDeskIncident));
        [Category("inputs")]
        [HideIfValueIs("Usage_Input_Incident", WebParamUsageType.Ignored)]
        [VariableType(typeof(ServiceDeskIncident), false, false)]
        public VariableOrValueDataType Incident
        {
            get { return _Incident; }
            set 
            { 
                _Incident = value;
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

        // When false, a null reply from the service makes Run throw; the value is also passed as
        // the last DataDefinition argument in GetAddedData.
        private bool _canReturnNull = false;
        [PropertyIndex(0)]
        [Category("outputs")]        
        public bool CanReturnNull
        {
            get { return _canReturnNull; }
            set
            {
                _canReturnNull = value;
                IsValid(true);                
            }
        }

        // Names the variable that Run writes into; an empty name makes GetAddedData declare
        // nothing.
        private string _Result = "DetermineAssignmentComponentResult";
        [VariableType(typeof(AssignmentTarget), true, true)]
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

            // Example: with Incident left empty and usage Required the list gets one 'must be
            // filled in' reason, with AsDeclared it gets 'is empty', and with Ignored it stays
            // empty and no reasons are returned.
            if (!_Incident.IsFilledIn())
            {
                if (_usage_Input_Incident == WebParamUsageType.Required)
                    list.Add(new InvalidReason(this, "'Incident' must be filled in", "Incident"));
                else if (_usage_Input_Incident == WebParamUsageType.AsDeclared)
                    list.Add(new InvalidReason(this, "'Incident' is empty", 0, "Incident"));
            }

            return list.GetInvalidReasons();
        }

        #region streaming
        // The key strings must match those in ReadFromStream; if one is renamed, that field's
        // value is lost when loading.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_Incident", _usage_Input_Incident);
            stream.AddValue("_Incident", _Incident);
            stream.AddValue("_securityToken", _securityToken);
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // Keys checked with ContainsValue are optional: when a stream lacks them the field
            // keeps its initializer, so _canReturnNull stays false and the usage stays AsDeclared,
            // whereas _Url, _Timeout and _Result are read without such a check.
            if (stream.ContainsValue("_canReturnNull"))
                _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));

            if (stream.ContainsValue("_usage_Input_Incident"))
            {
                _usage_Input_Incident = (WebParamUsageType)stream.GetValue("_usage_Input_Incident", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_Incident"))
            {
                _Incident = (VariableOrValueDataType)stream.GetValue("_Incident", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)(stream.GetValue("_securityToken", typeof(VariableOrValueDataType)));
        }
        #endregion
       
        #region ISinglePathDataAdded Members

        public DataDefinition[] GetAddedData()
        {
            System.Collections.Generic.List<DataDefinition> defenitions = new System.Collections.Generic.List<DataDefinition>();
            // Declares the output only when Result names a variable; null or empty yields an empty
            // array.
            if (Result != null && Result != String.Empty)
            {
                defenitions.Add(new DataDefinition(Result, typeof(AssignmentTarget), true, CanReturnNull));
            }
            return defenitions.ToArray();
        }

        

        public override void Run(IData data)
        {

            try
            {
                // Incident is resolved before the usage check, so it is read from data even when
                // the value is then discarded for Ignored.
                ServiceDeskIncident i_incident = (ServiceDeskIncident)Incident.GetValue(data);
                if (Usage_Input_Incident == WebParamUsageType.Ignored)
                {
                    if (typeof(ServiceDeskIncident).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    
                    i_incident = null;
                }
                else
                {
                    if (IsDebugEnabled)
                    {
                        if (i_incident != null)
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(ServiceDeskIncident), i_incident));
                        else
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(ServiceDeskIncident)));
                    }
                }

		        string url = (string)Url.GetValue(data);

                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + url);
                }

			    // The cast unboxes the stored value and throws InvalidCastException if the
			    // variable holds anything but an int; the catch below logs and rethrows it.
			    int timeout = (int) Timeout.GetValue(data);

                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + timeout.ToString());
                }

                ProxySecurityToken sectoken = null;
                // An unfilled token leaves sectoken null, and that null is passed to ProxyFactory
                // as is.
                if (_securityToken.IsFilledIn())
                {
                    sectoken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                Routing proxy = (Routing)ProxyFactory.GetProxy(typeof(Routing), sectoken);
                proxy.Url = url;
			    proxy.Timeout = timeout;

			AssignmentTarget[] result = proxy.DetermineAssignment(i_incident);
                if (result != null)
                {
                    data[Result] = result;
                }
                else
                {
                    // With CanReturnNull true, a null reply leaves data[Result] untouched;
                    // otherwise the error is logged here and again by the catch block, which
                    // rethrows it.
                    if (!CanReturnNull)
                    {
                        Exception ex = new Exception("Null return is not allowed");
                        if (IsErrorEnabled)
                            LogError(data, ex);
                        throw ex;
                    }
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
                // The bare throw rethrows the original exception with its stack trace, after
                // logging only its message.
                throw;
            }
        }
        #endregion
    }
}
