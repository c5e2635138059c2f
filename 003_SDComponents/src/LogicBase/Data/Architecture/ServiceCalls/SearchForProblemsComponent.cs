/*
 * Sends a search text to a SearchProblems operation on a ServiceDeskDataServices proxy and stores
 * the returned ProblemSearchResult array in the flow data under a configurable name. Properties
 * edited in the designer hold the search input and its usage mode, the URL, timeout, optional
 * security token and output settings; in design mode the constructor also gives the URL a preset
 * default. RunValidation checks the search input against its usage mode. WriteToStream and
 * ReadFromStream persist seven fields under matching keys. Run resolves those settings against the
 * IData passed in, calls the service, and fails on a null result unless CanReturnNull allows it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace SD.Components.ServiceCalls
{
    using LogicBase.Components.Default.Security;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Data.TypeEditors;
    using LogicBase.Core.Licensing.New.Attributes;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Utilities;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Framework;
    using SD.Components.DB;

    /// <summary>
    /// The property Category names below match entries in these PropertyPageJoin lists: "inputs"
    /// and "outputs" fall under "Configuration", and "input params" under "Params Usage".
    /// </summary>
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" }), PropertyPageJoin("Directory Service", new string[] { "Session" }), PropertyPageJoin("Advanced", new string[] { "Others" }), PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" }), PropertyPageJoin("Params Usage", new string[] { "input params", "output params" }), PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" }), ComponentCategory("ServiceDesk.Data.DataServices"), ServiceContext("ServiceDesk"), BrarezaPublisher, Serializable] 
    public class SearchForProblemsComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded, ISinglePathComponent, IOrchestrationComponent, IValidWithNofication, IValid
    {
        // Timeout source, seeded with 10000 by the constructor. Run unboxes it to int, so the
        // value must resolve to a boxed int.
        private VariableOrValueDataType _Timeout;
        // Usage mode of the search text. Required and NullByDefault affect RunValidation; NotUsed
        // makes Run send null instead of the resolved text.
        private WebParamUsageType _usage_Input_SearchText;
        private VariableOrValueDataType _SearchText;
        private VariableOrValueDataType _Url;
        // Optional token source. Run reads it only when it is filled in, and otherwise hands
        // GetProxy a null token.
        private VariableOrValueDataType _securityToken;
        // Chooses between throwing and silently writing nothing when SearchProblems returns null.
        // Also the last argument to the DataDefinition in GetAddedData.
        private bool _canReturnNull;
        // Name of the data entry that receives the result array. A null or empty name makes
        // GetAddedData declare no output.
        private string _Result;

        // These defaults remain for any optional key that ReadFromStream does not find, such as
        // the usage mode staying NullByDefault.
        public SearchForProblemsComponent()
        {
            this._Timeout = new VariableOrValueDataType(typeof(int), 10000);
            this._usage_Input_SearchText = WebParamUsageType.NullByDefault;
            this._SearchText = new VariableOrValueDataType(typeof(string));
            this._Url = new VariableOrValueDataType(typeof(string));
            this._securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
            this._canReturnNull = false;
            this._Result = "SearchProblemsComponentResult";
            // Goes through the Url getter, so _Url must already be assigned by the line above.
            // Outside design mode no default URL is set here.
            if (DesignMode.IsInDesignMode)
            {
                this.Url.DefaultValue = "http://localhost/SD.DataServices/ServiceDeskDataServices.asmx";
            }
        }

        [Category("Others"), VariableOrValueNotEmptyRule, VariableType(typeof(int), false, false)]
        public VariableOrValueDataType Timeout
        {
            get
            {
                return this._Timeout;
            }
            set
            {
                this._Timeout = value;
                // The setter assigns before calling base.IsValid(true), so the check sees the new
                // value. All setters here keep that order.
                base.IsValid(true);
            }
        }

        [Category("input params"), DisplayName("SearchText"), PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_SearchText
        {
            get
            {
                return this._usage_Input_SearchText;
            }
            set
            {
                this._usage_Input_SearchText = value;
                base.IsValid(true);
            }
        }

        // HideIfValueIs refers to Usage_Input_SearchText by name as a string, so the two must be
        // renamed together.
        [Category("inputs"), VariableType(typeof(string), false, false), HideIfValueIs("Usage_Input_SearchText", WebParamUsageType.NotUsed)]
        public VariableOrValueDataType SearchText
        {
            get
            {
                return this._SearchText;
            }
            set
            {
                this._SearchText = value;
                base.IsValid(true);
            }
        }

        // Marked with VariableOrValueNotEmptyRule, like Timeout, because Run always resolves and
        // casts both. The token, which Run reads only when filled in, has no such rule.
        [Category("relative url"), VariableType(typeof(string), false, false), VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Url
        {
            get
            {
                return this._Url;
            }
            set
            {
                this._Url = value;
                base.IsValid(true);
            }
        }

        [Category("Security"), VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get
            {
                return this._securityToken;
            }
            set
            {
                this._securityToken = value;
                base.IsValid(true);
            }
        }

        [PropertyIndex(0), Category("outputs")]
        public bool CanReturnNull
        {
            get
            {
                return this._canReturnNull;
            }
            set
            {
                this._canReturnNull = value;
                base.IsValid(true);
            }
        }

        // The first flag is true here, as is the matching DataDefinition argument in GetAddedData,
        // and Run stores a ProblemSearchResult array under this name; keep the three in step.
        [Category("outputs"), StringNotEmptyRule, VariableType(typeof(ProblemSearchResult), true, true), Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
                base.IsValid(true);
            }
        }

        // Trace: with the search text filled in, no reasons are returned. With it empty, Required
        // returns a single "must be filled in" reason at once; NullByDefault adds an "is empty"
        // reason at BreakLevel.System; NotUsed adds nothing.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList list = new InvalidReasonsList();
            bool flag = this._SearchText.IsFilledIn();
            if (!flag)
            {
                flag = this._usage_Input_SearchText != WebParamUsageType.Required;
                if (!flag)
                {
                    list.Add(new InvalidReason(this, "'SearchText' must be filled in", new string[] { "SearchText" }));
                    return list.GetInvalidReasons();
                }
                flag = this._usage_Input_SearchText != WebParamUsageType.NullByDefault;
                if (!flag)
                {
                    list.Add(new InvalidReason(this, "'SearchText' is empty", BreakLevel.System, new string[] { "SearchText" }));
                }
            }
            return list.GetInvalidReasons();
        }

        // Base state goes first, then one AddValue per field. Each key string must match the one
        // ReadFromStream asks for, or that field will not be restored.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", this._Url);
            stream.AddValue("_Timeout", this._Timeout);
            stream.AddValue("_canReturnNull", this._canReturnNull);
            stream.AddValue("_Result", this._Result);
            stream.AddValue("_usage_Input_SearchText", this._usage_Input_SearchText);
            stream.AddValue("_SearchText", this._SearchText);
            stream.AddValue("_securityToken", this._securityToken);
        }

        // Mirrors WriteToStream. _Url, _Timeout and _Result are read without a presence check;
        // _canReturnNull, the usage mode, _SearchText and _securityToken are read only if present,
        // otherwise keeping their constructor values.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            this._Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            bool flag = !stream.ContainsValue("_canReturnNull");
            if (!flag)
            {
                this._canReturnNull = stream.GetBoolean("_canReturnNull");
            }
            this._Result = (string)stream.GetValue("_Result", typeof(string));
            flag = !stream.ContainsValue("_usage_Input_SearchText");
            if (!flag)
            {
                this._usage_Input_SearchText = (WebParamUsageType)stream.GetValue("_usage_Input_SearchText", typeof(WebParamUsageType));
            }
            flag = !stream.ContainsValue("_SearchText");
            if (!flag)
            {
                this._SearchText = (VariableOrValueDataType)stream.GetValue("_SearchText", typeof(VariableOrValueDataType));
            }
            flag = !stream.ContainsValue("_securityToken");
            if (!flag)
            {
                this._securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
            }
        }

        // Tells the designer which variable Run adds: the name in Result, typed
        // ProblemSearchResult. An unset name gives an empty array.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> definitions = new List<DataDefinition>();
            if ((this.Result != null) && (this.Result != ""))
            {
                definitions.Add(new DataDefinition(this.Result, typeof(ProblemSearchResult), true, this.CanReturnNull));
            }
            return definitions.ToArray();
        }

        // Order of work: resolve the search text, URL, timeout and optional token from data;
        // create and configure the proxy; call SearchProblems; store or reject the result. The
        // catch block logs any failure and rethrows it unchanged with throw.
        public override void Run(IData data)
        {
            object webParamValue;
            try
            {
                webParamValue = null;
                // Resolved in every mode, before the usage check. The cast accepts null but throws
                // for a non-string value.
                string searchText = (string)this.SearchText.GetValue(data);
                if (this._usage_Input_SearchText != WebParamUsageType.NotUsed)
                {
                    if (base.IsDebugEnabled)
                    {
                        // Null gets its own message because string.Format renders a null argument
                        // as empty text, which would look the same as an empty search string.
                        if (searchText != null)
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SearchText", typeof(string), searchText));
                        }
                        else
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SearchText", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                    {
                        throw new Exception("ValueType webparam cannot be ignored");
                    }
                    // webParamValue is still null at this point, so in NotUsed mode the service is
                    // always called with a null search text.
                    searchText = (string)webParamValue;
                }
                string url = (string)this.Url.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "Url = " + url);
                }
                // The cast unboxes: a boxed int such as 10000 passes, while null or another type
                // throws and is handled by the catch block.
                int timeout = (int)this.Timeout.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "Timeout = " + timeout.ToString());
                }
                ProxySecurityToken securityToken = null;
                if (this._securityToken.IsFilledIn())
                {
                    securityToken = (ProxySecurityToken)this._securityToken.GetValue(data);
                }
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
                // Set on the proxy after GetProxy returns and before SearchProblems, so the call
                // uses the URL and timeout resolved for this run.
                proxy.Url = url;
                proxy.Timeout = timeout;
                ProblemSearchResult[] problemSearchResultArray = proxy.SearchProblems(searchText);
                // A non-null array, even an empty one, is written under the Result name. Null with
                // CanReturnNull true leaves the data as it was.
                if (problemSearchResultArray != null)
                {
                    data[this.Result] = problemSearchResultArray;
                }
                else
                {
                    if (!this.CanReturnNull)
                    {
                        Exception ex = new Exception("Null return is not allowed");
                        if (base.IsErrorEnabled)
                        {
                            base.LogError(data, ex);
                        }
                        // With error logging on, this exception is logged once here and once more
                        // in the catch block below.
                        throw ex;
                    }
                }
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "done!");
                }
            }
            catch (Exception ex)
            {
                // Logs only the message text, then rethrows with throw so callers see the original
                // exception and stack trace.
                if (base.IsErrorEnabled)
                {
                    base.LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
    }
}
