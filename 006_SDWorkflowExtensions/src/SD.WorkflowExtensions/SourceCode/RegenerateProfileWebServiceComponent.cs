using LogicBase.Components.Ensemble;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble.Profile;
using LogicBase.Core.Utilities;
using LogicBase.Framework;

namespace SD.WorkflowExtensions.ProcessManager
{
    /// <summary>
    /// This class is used to generate a Web Service For a specified ProfileId.
    /// This will actually build a web service for the specified profile definition
    /// id. This component will use the configuration of the profile to generate
    /// a new web service.
    /// </summary>
    public class RegenerateProfileWebServiceComponent : AbstractSinglePathProfilesComponent
    {
        #region Profile

        private VariableOrValueDataType _profileDefinitionId;

        [VariableType(typeof(string))]
        public VariableOrValueDataType ProfileDefinitionId
        {
            get { return _profileDefinitionId; }
            set { _profileDefinitionId = value; }
        }

        #endregion Profile

        /// <summary>
        /// The local is named profileId, but it holds the profile definition ID passed to
        /// GenerateService along with the resolved session ID. A null setting throws here.
        /// </summary>
        public override void Run(IData data)
        {
            string profileId = ProfileDefinitionId.GetValue<string>(data);

            ProfileService service = GetProxy(data);
            service.GenerateService((string)SessionID.GetValue(data), profileId);
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            // The "profileid" key is kept as written and must match the one read in
            // ReadFromStream, or stored components lose their definition ID.
            info.AddValue("profileid", ProfileDefinitionId);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            ProfileDefinitionId = info.GetValue<VariableOrValueDataType>("profileid");
        }
    }
}
