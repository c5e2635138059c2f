/*
 * Registers a new SQL-backed message exchange in the local exchange configuration while a workflow
 * runs. Run resolves the exchange name and the database connection string from the process data.
 * It then reads the configuration message stored under "LBQ_Local_Defaults" in the configuration
 * exchange and adds a SqlExchangeConfiguration built from those two values to that message's
 * payload. Finally it writes the message back. Both inputs are saved under their own stream keys,
 * so WriteToStream and ReadFromStream must keep the same key strings.
 */
using Alvovio.Workflow.Runtime.Services.Common;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using LogicBase.Components.Default;
using SD.Data.Definitions;
using LogicBase.Components.Utility.Logging;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Messaging;
using LogicBase.Core.Licensing.New.Attributes;
using Alvovio.SymQ;

namespace SD.Components.ExchangeComponents.PMSync
{
    [ServiceContext("ServiceDesk")]
    public class CreateADSyncMessageExchange : AbstractSinglePathProcessComponent
    {
        VariableOrValueDataType adToPMSyncExchangeName;
        VariableOrValueDataType dbConnectionString;

        [VariableType(typeof(string))]
        public VariableOrValueDataType DbConnectionString
        {
            get
            {
                return dbConnectionString;
            }
            set
            {
                this.dbConnectionString = value;
            }
        }

        [VariableType(typeof(string))]
        public VariableOrValueDataType AdToPMSyncExchangeName
        {
            get
            {
                return adToPMSyncExchangeName;
            }
            set
            {
                this.adToPMSyncExchangeName = value;
            }
        }
        

        public override void Run(IData data)
        {
            string dbConnectionValue = (string)dbConnectionString.GetValue(data);
            string adPMSyncExchange = (string)adToPMSyncExchangeName.GetValue(data);
            IMessageExchange mxConfig = MessageExchangeFactory.GetExchange(SymQConstants.Q_CONFIG);
            // If no defaults message exists, Run ends without adding anything and without raising
            // an error.
            Message mConfig = mxConfig.Get("LBQ_Local_Defaults");
            if (mConfig != null)
            {
                ExchangeConfiguration ecconfig = (ExchangeConfiguration)mConfig.PayLoad;
                // The new exchange uses compound key generation. The two boolean flags are passed
                // through to SqlExchangeConfiguration as given.
                ecconfig.AddExchangeConfiguration(new SqlExchangeConfiguration(adPMSyncExchange, false, true, KeyGenerationStrategy.COMPOUND_KEY, dbConnectionValue));
                mConfig.PayLoad = ecconfig;
                // Put writes the updated message back to the configuration exchange so that the
                // added entry is stored there.
                mxConfig.Put(mConfig);
            }
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("dbConnectionString", dbConnectionString);
            // The key "adToPMExchangeName" differs from the field name, and ReadFromStream reads
            // exactly this key.
            info.AddValue("adToPMExchangeName", adToPMSyncExchangeName);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            dbConnectionString = info.GetValue<VariableOrValueDataType>("dbConnectionString");
            adToPMSyncExchangeName = info.GetValue<VariableOrValueDataType>("adToPMExchangeName");
        }
        
    }
}
