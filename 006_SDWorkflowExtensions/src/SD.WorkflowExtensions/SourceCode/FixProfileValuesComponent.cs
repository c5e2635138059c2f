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
    /// This component is used to fix the profile values after the 
    /// update occurs. Essentially need to do this so the value in SQL
    /// is the same as the one in the variables.
    /// </summary>
    public class FixProfileValuesComponent : AbstractSinglePathProfilesComponent
    {
        #region Profile

        private VariableOrValueDataType _profileId;

        [VariableType(typeof(string))]
        public VariableOrValueDataType ProfileId
        {
            get { return _profileId; }
            set { _profileId = value; }
        }

        #endregion Profile

        /// <summary>
        /// Resolves the profile ID and the session ID from the current data and asks the profile
        /// service to fix that profile's values. A null ProfileId setting throws here.
        /// </summary>
        public override void Run(IData data)
        {
            string profileId = ProfileId.GetValue<string>(data);

            ProfileService service = GetProxy(data);
            service.FixProfileValues((string)SessionID.GetValue(data), profileId);
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            // The "profileid" key must match the one read in ReadFromStream.
            info.AddValue("profileid", ProfileId);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            ProfileId = info.GetValue<VariableOrValueDataType>("profileid");
        }
    }
}
