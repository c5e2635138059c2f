/*
 * Fetches SubTaskTemplate objects from a message exchange and stores them as an array in a named
 * result variable. The connection string and the result variable name are design-time properties,
 * saved and loaded through the stream methods under matching keys. Run keeps only payloads whose
 * runtime type is exactly SubTaskTemplate and throws if any payload is null. It writes the
 * variable and returns "Found" when at least one template is kept. Otherwise it returns "Not
 * Found" and leaves the variable untouched. GetAddedData declares the array variable only for the
 * Found path, which matches the one case in which Run writes it.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using DataTypes = LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.ServiceContextInformation.Data.Implementations;
using LogicBase.Core.Settings;
using LogicBase.Core;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.ExchangeComponents
{
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Subtasks")]
    public class GetSubTaskTemplates : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// Run returns one of these two strings, and GetConnectionPaths lists the same pair.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";
        /// <summary>
        /// Holds either a fixed string or a variable reference; Run resolves it against the run's
        /// data and casts the result to string.
        /// </summary>
        private DataTypes.VariableOrValueDataType _exchangeConnectionString = new DataTypes.VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        private string _resultVariable;


        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [Category("Inputs")]
        [PropertyIndex(0)]
        public DataTypes.VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return _exchangeConnectionString;
            }
            set
            {
                _exchangeConnectionString = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Names the variable that receives the SubTaskTemplate array on the Found path; when it is
        /// empty, GetAddedData declares nothing.
        /// </summary>
        [VariableType(typeof(SubTaskTemplate), true, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [Category("Outputs")]
        public string ResultVariable
        {
            get
            {
                return _resultVariable;
            }
            set
            {
                _resultVariable = value;
                IsValid(true);
            }
        }


        #region Override Methods
        /// <summary>
        /// Runs the Action Component.
        /// </summary>
        /// <param name="data">The Data.</param>
        /// <returns>The Component Path.</returns>
        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queries = new List<ExchangeAttributeQuery>();
            // The connection string is resolved again on each run, so a variable-bound value can
            // point each run at a different exchange.
            string connectionString = (string)ExchangeConnectionString.GetValue(data);
            IMessageExchange exchange = MessageExchangeFactory.GetExchange(connectionString);

            Message[] messages = exchange.Get(typeof(SubTaskTemplate), 500);
            ArrayList objGetList = new ArrayList();

            foreach (Message message in messages)
            {
                Object resultObject = message.PayLoad;

                // A single null payload aborts the whole run with an exception instead of being
                // skipped, so no path is returned.
                if (resultObject == null)
                    throw new Exception("Result Message PayLoad is Null");

                // This is an exact type comparison, so instances of types derived from
                // SubTaskTemplate are dropped, where an "is" check would have kept them.
                if (resultObject.GetType().Equals(typeof(SubTaskTemplate)))
                    objGetList.Add(resultObject);

            }

            if (objGetList.Count > 0)
            {
                // ToArray with the element type produces a typed SubTaskTemplate[] that matches
                // the array DataDefinition; for example, two kept messages give an array of length
                // 2.
                data[ResultVariable] = objGetList.ToArray(typeof(SubTaskTemplate));
                return OBJECT_EXISTS_PATH;
            }
            else
                return OBJECT_DOES_NOT_EXISTS_PATH;

        }
        public DataDefinition[] GetAddedData(string path)
        {
            // The variable is declared only on the Found path and only when a name is set, which
            // mirrors the conditions under which Run writes it.
            if (path != null && path == OBJECT_EXISTS_PATH && !String.IsNullOrEmpty(ResultVariable))
                return new DataDefinition[] { new DataDefinition(ResultVariable, typeof(SubTaskTemplate), true) };
            else
                return new DataDefinition[0];
        }
        /// <summary>
        /// Validates the current component. The base function calls the validate
        /// attributes to check the component against the attribute types. You must 
        /// also check any custom properties from the component here.
        /// </summary>
        /// <returns>
        /// An array of InvalidReason objects describing why the 
        /// component is not valid or an empty array if there are no errors.
        /// </returns>
        protected override InvalidReason[] RunValidation()
        {
            // No component-specific checks are added; the base reasons are copied into a new array
            // and returned unchanged.
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> customReasons = new List<InvalidReason>(reasons);


            return customReasons.ToArray();
        }
        #endregion

        #region Write Read Functions
        /// <summary>
        /// Get Connection Paths
        /// </summary>
        /// <returns>A String array of the paths</returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        /// <summary>
        /// Read from a stream
        /// </summary>
        /// <param name="info">Object read stream</param>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // The keys must match those written by WriteToStream, and base state is read first, in
            // the same order it is written.
            base.ReadFromStream(info);
            _exchangeConnectionString = info.GetValue<DataTypes.VariableOrValueDataType>("_exchangeConnectionString");
            _resultVariable = info.GetString("_resultVariable");
        }

        /// <summary>
        /// Write to a Stream.
        /// </summary>
        /// <param name="info">Object write stream</param>
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            // These keys differ from the ones DeleteRoutingRules uses for the same property,
            // because each component reads back only its own keys.
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
        }
        #endregion
    }
}
