/*
 * Calls the remote GetAllArticleCategories operation through a proxy and stores the returned
 * BlogCategory array in a process variable. Design-time properties hold where each input comes
 * from (a variable or a fixed value), and RunValidation, WriteToStream/ReadFromStream and
 * GetAddedData all work from the same private fields. At run time, Run resolves sessionID, Url,
 * Timeout and an optional security token against the process data. It then builds the proxy, makes
 * the call and writes the result under the variable name held in Result. GetAddedData declares
 * that same name with the BlogCategory type, so the two must stay in step.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using Core = LogicBase.Core;
using Framework = LogicBase.Framework;

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Component that does a proxy call to the GetAllArticleCategories web service call
    /// </summary>
    [Serializable]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageJoin("Directory Service", "Session")]
    [ComponentCategory("Process Manager.Blogman")]
    public class GetAllBlogCategoriesComponent : LogicBase.Core.AbstractSinglePathProcessComponent, LogicBase.Core.ISinglePathDataAdded
    {
        #region privates
        
        /// <summary>
        /// Timeout value handed to proxy.Timeout in Run; defaults to 10000 and may be bound to an
        /// Int32 variable instead of a fixed value.
        /// </summary>
        private Core.Data.DataTypes.VariableOrValueDataType _Timeout = new Core.Data.DataTypes.VariableOrValueDataType(typeof(int), 10000);

        /// <summary>
        /// Chooses how sessionID is supplied, Variable by default; when Ignored, Run sends null to
        /// the service and RunValidation raises nothing for an empty sessionID.
        /// </summary>
        private Framework.WebParamUsageType _usage_Input_sessionID = Framework.WebParamUsageType.Variable;
        private Core.Data.DataTypes.VariableOrValueDataType _sessionID = new Core.Data.DataTypes.VariableOrValueDataType(typeof(string));

        /// <summary>
        /// Address assigned to proxy.Url before the call; the VariableOrValueNotEmptyRule on the
        /// Url property requires it to be set.
        /// </summary>
        private Core.Data.DataTypes.VariableOrValueDataType _Url = new Core.Data.DataTypes.VariableOrValueDataType(typeof(string));

        /// <summary>
        /// Optional ProxySecurityToken; Run resolves it only when IsFilledIn() is true and
        /// otherwise passes null to ProxyFactory.GetProxy.
        /// </summary>
        private Core.Data.DataTypes.VariableOrValueDataType _securityToken = new Core.Data.DataTypes.VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));

        /// <summary>
        /// When false, a null array from the service makes Run throw; when true, Run leaves the
        /// Result variable unwritten and finishes normally.
        /// </summary>
        private bool _canReturnNull = false;

        /// <summary>
        /// Name of the process variable that receives the category array; Run writes data[Result]
        /// and GetAddedData declares the same name, so renaming it changes both.
        /// </summary>
        private string _Result = @"GetAllBlogCategoriesComponentResult";
        
        #endregion privates

        #region properties
        
        [Category("Others")]
        [LogicBase.Core.VariableType(typeof(Int32), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public Core.Data.DataTypes.VariableOrValueDataType Timeout
        {
            get
            {
                return _Timeout;
            }
            set
            {
                _Timeout = value;
                // Called after the field is assigned so IsValid works on the new value; every
                // setter in this class follows the same order.
                IsValid(true);
            }
        }

        /// <summary>
        /// Tells where the WebParam sessionID comes from. Hide if ignored.
        /// </summary>
        [Category("input params")]
        [PropertyEditor(typeof(Core.Utilities.PropertySheets.RadioButtonGroup))]
        [DisplayName("sessionID")]
        public Framework.WebParamUsageType Usage_Input_sessionID
        {
            get
            {
                return _usage_Input_sessionID;
            }
            set
            {
                _usage_Input_sessionID = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// WebParam sessionID.
        /// </summary>
        [Category("inputs")]
        [LogicBase.Core.VariableType(typeof(string), false, false)]
        [HideIfValueIs("Usage_Input_sessionID", Framework.WebParamUsageType.Ignored)]
        public Core.Data.DataTypes.VariableOrValueDataType sessionID
        {
            get
            {
                return _sessionID;
            }
            set
            {
                _sessionID = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// url to call
        /// </summary>
        [Category("relative url")]
        [LogicBase.Core.VariableType(typeof(string), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
        public Core.Data.DataTypes.VariableOrValueDataType Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }

        [Category("Security")]
        [LogicBase.Core.VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken))]
        public Core.Data.DataTypes.VariableOrValueDataType SecurityToken
        {
            get
            {
                return _securityToken;
            }
            set
            {
                _securityToken = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Read by GetAddedData when declaring the output and by Run when the service returns null.
        /// </summary>
        [PropertyIndex(0)]
        [Category("outputs")]
        public bool CanReturnNull
        {
            get
            {
                return _canReturnNull;
            }
            set
            {
                _canReturnNull = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// StringNotEmptyRule keeps a name present here, and GetAddedData also skips a null or
        /// empty name, so no output is declared in that case.
        /// </summary>
        [Category("outputs")]
        [Framework.StringNotEmptyRule]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [LogicBase.Core.VariableType(typeof(LogicBase.Core.Ensemble.ArticlesMan.BlogCategory),true, true)]
        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Checks only sessionID. An empty sessionID gives a plain reason when usage is
        /// NotVariable, a Break-level reason when usage is Variable, and nothing when usage is
        /// Ignored. Example: usage Variable with nothing bound yields "'sessionID' is empty" at
        /// BreakLevel.Break.
        /// </summary>
        protected override Framework.InvalidReason[] RunValidation()
        {
            Framework.InvalidReasonsList invalidReasons = new Framework.InvalidReasonsList();
            if (!_sessionID.IsFilledIn())
            {
                if (_usage_Input_sessionID == Framework.WebParamUsageType.NotVariable)
                {
                    invalidReasons.Add(new Framework.InvalidReason(this, "'sessionID' must be filled in", "sessionID"));
                }
                else if (_usage_Input_sessionID == Framework.WebParamUsageType.Variable)
                {
                    invalidReasons.Add(new Framework.InvalidReason(this, "'sessionID' is empty", Framework.BreakLevel.Break, "sessionID"));
                }
            }

            return invalidReasons.GetInvalidReasons();
        }

        /// <summary>
        /// Persists each configurable field under a string key; ReadFromStream asks for the same
        /// key strings, so renaming a key here stops saved components from loading that field.
        /// </summary>
        public override void WriteToStream(Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_sessionID", _usage_Input_sessionID);
            stream.AddValue("_sessionID", _sessionID);
            
            stream.AddValue("_securityToken", _securityToken);
        }
		
        public override void ReadFromStream(Framework.ObjectReadStream stream)
        {
            // _Url, _Timeout and _Result are read without a ContainsValue check, so the stream is
            // expected to hold them.
            base.ReadFromStream(stream);
            _Url = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_Url", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            _Timeout = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_Timeout", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            // The remaining keys are optional: when a key is absent the field keeps its
            // initializer value, e.g. _canReturnNull stays false and the sessionID usage stays
            // Variable.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));
            if (stream.ContainsValue("_usage_Input_sessionID"))
            {
                _usage_Input_sessionID = (Framework.WebParamUsageType)stream.GetValue("_usage_Input_sessionID", typeof(Framework.WebParamUsageType));
            }
            if (stream.ContainsValue("_sessionID"))
            {
                _sessionID = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_sessionID", typeof(Core.Data.DataTypes.VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken")) _securityToken = (Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_securityToken", typeof(Core.Data.DataTypes.VariableOrValueDataType));
        }
		
		#region ISinglePathDataAdded Members

        /// <summary>
        /// Declares the output variable with the BlogCategory type and the CanReturnNull flag; when
        /// Result is null or empty the returned array is empty and no output is declared.
        /// </summary>
        public Core.Data.DataDefinition[] GetAddedData()
        {
            System.Collections.Generic.List<Core.Data.DataDefinition> result = new System.Collections.Generic.List<LogicBase.Core.Data.DataDefinition>();
            if (Result != null && Result != "")
            {
                result.Add(new Core.Data.DataDefinition(Result, typeof(Core.Ensemble.ArticlesMan.BlogCategory), true, CanReturnNull));
            }
            return result.ToArray();
        }
		#endregion ISinglePathDataAdded Members
        #endregion methods

        /// <summary>
        /// Any exception in the body, including the null-return one raised below, reaches the catch
        /// block, which logs it and rethrows with throw; so the original stack trace is kept.
        /// </summary>
        public override void Run(Core.Data.IData data)
        {
            try
            {
                //** Input ** 
                object sessionID = (String)this.sessionID.GetValue(data);
                // sessionID has already been resolved from data; only for Ignored usage is it
                // replaced by null below, and debug logging happens only for the other usages.
                if (_usage_Input_sessionID != Framework.WebParamUsageType.Ignored)
                {
                    if (IsDebugEnabled)
                    {
                        if (sessionID != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "sessionID", typeof(System.String), sessionID));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "sessionID", typeof(System.String)));
                        }
                    }
                }
                else
                {
                    // A value type has no null to send, so ignoring such a parameter is refused;
                    // for this string parameter null is substituted.
                    if (typeof(string).IsValueType) throw new System.Exception("ValueType webparam cannot be ignored");
                    sessionID = (String)null;
                }
                
                //** Input ** 
                string Url = (string)this.Url.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Url = " + Url);
				
                //** Input
                int Timeout  = (int)this.Timeout.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Timeout = " + Timeout);
                
                LogicBase.Components.Default.Security.ProxySecurityToken securityToken = null;
                // An unset token is not resolved; securityToken then stays null when handed to
                // GetProxy.
                if (_securityToken.IsFilledIn())
                {
                    securityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);
                }

                //** Body	
                LogicBase.Core.Ensemble.ArticlesMan.Articles proxy = (LogicBase.Core.Ensemble.ArticlesMan.Articles)
                    LogicBase.Core.Utilities.ProxyFactory.GetProxy(typeof(LogicBase.Core.Ensemble.ArticlesMan.Articles), securityToken);
                
                // Url and Timeout are applied to the proxy before the call so they govern this
                // request.
                proxy.Url = Url;
                
                proxy.Timeout = Timeout;
                
                //** Result (handling)
                 LogicBase.Core.Ensemble.ArticlesMan.BlogCategory[] result = proxy.GetAllArticleCategories(
                     (System.String)sessionID
                     );
                
                // Three outcomes: a non-null array is stored under the Result name; null with
                // CanReturnNull true writes nothing; null with CanReturnNull false logs and throws
                // "Null return is not allowed".
                if (result != null) {
                    data[Result] = result;
                }
                else if (!CanReturnNull)
                {
                    Exception nullReturnExc = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) LogError(data, nullReturnExc);
                    throw nullReturnExc;
                }
                
                if (IsDebugEnabled) LogDebug(data, "done!");
                
            }
            catch (Exception ex)
            {
                // The error message is logged here even when the null-return case already logged
                // it above, then the exception is rethrown unchanged.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
    }
}
