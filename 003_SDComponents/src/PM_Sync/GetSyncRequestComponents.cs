/*
 * Components that read pending sync messages back out of a message exchange, chosen through the
 * inherited Exchange property. GetSyncMessasgeCount asks the exchange how many messages of the
 * selected DataType it holds and stores that number as a long under Result. GetSyncMessasges
 * queries messages whose DataTypeOfPayload attribute equals the selected type's full name and
 * optionally trims the result to MaxCount. It copies the matching payloads into a typed array
 * stored under Result and can remove each copied message from the exchange. Each class saves its
 * settings under its own keys after the base class's.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using System.ComponentModel;
using LogicBase.Core.PropertySheets;
using LogicBase.Components.Default;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Components.Utility.Logging;
using SD.DataTypesCore.Data.ADSync;

namespace SD.Components.ExchangeComponents.PMSync
{
    /// <summary>
    /// Empty abstract base that groups the reading components under the shared exchange handling.
    /// </summary>
    public abstract class GetSyncRequestComponents : BaseSyncRequestComponent
    {
    }

    public class GetSyncMessasgeCount : GetSyncRequestComponents, ISinglePathDataAdded
    {
        Type _dataType = null;
        /// <summary>
        /// Holds the name of the process variable that receives the count, not the count itself.
        /// </summary>
        string _nameResult = null;

        #region properties

        [PropertyIndex(1)]
        [Category("Definition")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(LogicBase.Core.Data.TypeEditors.TypeListTypeConverter))]
        [NullValueRule]
        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        [VariableType(typeof(long), false, true)]
        public string Result
        {
            get { return _nameResult; }
            set { _nameResult = value; }
        }

        #endregion

        #region Component Overrides

        public override void Run(IData data)
        {
            IMessageExchange exchange = GetExchange(data);
            // The exchange does the counting, using only the payload type to select messages.
            long count = exchange.GetCount(DataType);
            data[_nameResult] = count;
        }

        #endregion

        #region Read/Write Methods

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_dataType", this._dataType);
            info.AddValue("_result", this._nameResult);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this._dataType = info.GetValue<Type>("_dataType");
            // Read with GetString to match the string that WriteToStream stores under "_result".
            this._nameResult = info.GetString("_result");
        }

        #endregion
        #region ISinglePathDataAdded Members

        /// <summary>
        /// Declares one long variable under the Result name so that later components can bind to
        /// the count.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            return new DataDefinition[] { new DataDefinition(_nameResult, typeof(long)) };
        }

        #endregion
    }

    public class GetSyncMessasges : GetSyncRequestComponents, ISinglePathDataAdded
    {
        private static Log MYLOG = new Log("GetSyncMessages");

        Type _dataType = null;
        VariableOrValueDataType maxCount;
        string resultName = null;
        /// <summary>
        /// When true, Run removes from the exchange each message whose payload it copied.
        /// </summary>
        bool popMessages = false;

        #region accessors

        [PropertyIndex(1)]
        [Category("Definition")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(LogicBase.Core.Data.TypeEditors.TypeListTypeConverter))]
        [NullValueRule]
        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        [VariableType(typeof(int))]
        public VariableOrValueDataType MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }

        [VariableType("DataType", true)]
        public string Result
        {
            get { return resultName; }
            set { resultName = value; }
        }

        public bool PopMessages
        {
            get { return popMessages; }
            set { popMessages = value; }
        }
        #endregion

        public override void Run(IData data)
        {
            IMessageExchange exchange = GetExchange(data);

            // Filters on the DataTypeOfPayload attribute. A message matches only if that attribute
            // holds the type's FullName, namespace included.
            ExchangeAttributeQuery[] queries = new ExchangeAttributeQuery[] { new ExchangeAttributeQuery(new ExchangeAttribute("DataTypeOfPayload", DataType.FullName), MessageQueryAttributeQueryType.EQUALS) };

            // All matching messages are returned here, and MaxCount is applied afterwards by
            // trimming this array.
            Message[] returnedMessages = exchange.Get(queries, MessageQueryType.FIRST_N_ByID);

            // A null MaxCount, or a value of zero or less, leaves the result untrimmed. Example:
            // with 12 messages, MaxCount 5 keeps the first five, while MaxCount 20 keeps all 12.
            if (maxCount != null)
            {
                int max = Convert.ToInt32(maxCount.GetValue(data));
                if (max > 0 && returnedMessages.Length > max)
                {
                    Array.Resize(ref returnedMessages, max);
                }
            }

            // The array uses the configured element type and has one slot per message, so indexes
            // match returnedMessages. A slot stays null when its message or payload is missing or
            // has another type.
            Array valueArray = Array.CreateInstance(DataType, returnedMessages.Length);

            for (int i = 0; i < returnedMessages.Length; i++)
            {
                // The type match is exact. A payload whose type is a subclass of DataType is
                // skipped, so it is neither copied nor removed.
                if (returnedMessages[i] != null && returnedMessages[i].PayLoad != null && returnedMessages[i].PayLoad.GetType() == DataType)
                {
                    MYLOG.LogDebug(this, string.Format("Adding message payload to array MID={0}", returnedMessages[i].ID));
                    valueArray.SetValue(returnedMessages[i].PayLoad, i);
                    // Only the removal is guarded. A failed removal is logged and the loop
                    // continues, leaving the payload in the result and the message in the
                    // exchange.
                    try
                    {
                        //can we remove the message
                        if (popMessages)
                        {
                            MYLOG.LogDebug(this, string.Format("Popping message out of Exchange"));
                            exchange.Remove(returnedMessages[i].ID);
                        }
                    }
                    catch (Exception e)
                    {
                        MYLOG.LogError(this, e, "Failed to add message payload to array or pop message");
                    }
                }
            }
            // The array is stored even when it is empty, so the Result variable exists after every
            // successful run.
            data[resultName] = valueArray;
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_dataType", this._dataType);
            info.AddValue("_maxCount", maxCount);
            info.AddValue("_popMessages", popMessages);
            info.AddValue("_resultName", resultName);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this._dataType = info.GetValue<Type>("_dataType");
            maxCount = info.GetValue<VariableOrValueDataType>("_maxCount");
            popMessages = info.GetBoolean("_popMessages");
            resultName = info.GetString("_resultName");
        }

        #region ISinglePathDataAdded Members

        /// <summary>
        /// Declares the result as an array of the configured DataType, matching the array that Run
        /// builds.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            return new DataDefinition[] { new DataDefinition(resultName, _dataType, true) };
        }

        #endregion
    }
}
