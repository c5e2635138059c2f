/*
 * A workflow component in the service desk upgrade category that carries one setting, a message
 * exchange connection string. The setting is editable in the designer under Input and reruns
 * validation when changed. It is saved and loaded under the single stream key
 * exchangeConnectionString.
 */
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging;
using LogicBase.Components.ActiveDirectory;
using LogicBase.Core.Integration.DirectoryBrowser;
using Brareza.ServiceDesk.Helpers;
using LogicBase.Components.Email;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.ExchangeComponents
{
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Upgrade")]
    public class FixMappedAdGroupsComponent : AbstractSinglePathProcessComponent
    {
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        #region properties
        [Category("Input")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }
        #endregion

        public override void Run(IData data)
        {
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // The key must match the one written in WriteToStream below.
            _exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
        }
    }
}
