using System;
using System.Collections.Generic;
using System.ComponentModel;

using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using DataTypes = LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Settings;
using LogicBase.Core;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;
using LogicBase.Core.PropertySheets;

namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Stores one SubTaskTemplate through the message exchange and reports Success or Failure.
    /// </summary>
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Subtasks")]
    public class SaveSubTaskTemplates : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        #region Constants
        private const string PATH_SUCCESS = "Success";
        private const string PATH_FAILURE = "Failure";
        #endregion

        private DataTypes.VariableOrValueDataType _exchangeConnectionString = new DataTypes.VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        /// <summary>
        /// Holds either a variable or a value that must resolve to a SubTaskTemplate.
        /// </summary>
        private DataTypes.VariableOrValueDataType _subTaskToStore = new DataTypes.VariableOrValueDataType(typeof(SubTaskTemplate));

        #region Properties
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

        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(SubTaskTemplate))]
        [Category("Inputs")]
        [PropertyIndex(0)]
        public DataTypes.VariableOrValueDataType SubTaskTemplateToStore
        {
            get
            {
                return _subTaskToStore;
            }
            set
            {
                _subTaskToStore = value;
                IsValid(true);
            }
        }
        #endregion

        /// <summary>
        /// Runs the Action Component.
        /// </summary>
        /// <param name="data">The Data.</param>
        /// <returns>The Component Path.</returns>
        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queries = new List<ExchangeAttributeQuery>();
            string connectionString = (string)ExchangeConnectionString.GetValue(data);
            // The exchange is obtained before the template is checked, so an unusable connection
            // string fails even when no template is given.
            IMessageExchange exchange = MessageExchangeFactory.GetExchange(connectionString);
            // The cast throws if the value resolves to something other than a SubTaskTemplate;
            // null passes through to the check below.
            SubTaskTemplate subtask = (SubTaskTemplate)_subTaskToStore.GetValue(data);


            if (subtask != null)
            {
                Message messagePut = new Message(subtask);
                // Put returns the id of the stored item; a null or empty id is treated as a failed
                // save.
                string itemId = exchange.Put(messagePut);

                if (string.IsNullOrEmpty(itemId))
                {
                    log.LogError(this, "Could not save SubTaskTemplate, an error occured.");
                    return PATH_FAILURE;
                }
            }
            else
            {
                // A null template is logged and routed to Failure without calling Put.
                log.LogError(this, "You cannot save an empty SubTaskTemplate.");
                return PATH_FAILURE;
            }

            // Success is reached only after Put returned a non-empty id.
            return PATH_SUCCESS;
        }

        /// <summary>
        /// Creates and returns the DataDefinition objects associated with the paths returned
        /// from the Run.
        /// </summary>
        /// <param name="path">The path to add data on.</param>
        /// <returns>An array of DataDefinitions.</returns>
        public DataDefinition[] GetAddedData(string path)
        {
            // No variables are added on either path; the id returned by Put is not exposed.
            return new DataDefinition[] { };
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
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> customReasons = new List<InvalidReason>(reasons);


            return customReasons.ToArray();
        }

        /// <summary>
        /// Get Connection Paths
        /// </summary>
        /// <returns>A String array of the paths</returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { PATH_SUCCESS, PATH_FAILURE };
        }

        /// <summary>
        /// Read from a stream
        /// </summary>
        /// <param name="info">Object read stream</param>
        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            _exchangeConnectionString = info.GetValue<DataTypes.VariableOrValueDataType>("_exchangeConnectionString");
            // The key differs from the field name; it must match the key written in WriteToStream
            // or saved components lose the template setting.
            _subTaskToStore = info.GetValue<DataTypes.VariableOrValueDataType>("_subTaskTemplateToStore");
        }

        /// <summary>
        /// Write to a Stream.
        /// </summary>
        /// <param name="info">Object write stream</param>
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_subTaskTemplateToStore", _subTaskToStore);
        }
    }
}
