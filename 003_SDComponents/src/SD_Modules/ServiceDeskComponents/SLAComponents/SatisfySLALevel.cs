/*
 * Satisfies one named level of the SLA. The level name is either a literal or a variable
 * reference, and it is resolved against the process data only when DoRun runs. The name is saved
 * under the stream key "_newSLAName". Errors from resolving the name or from SatisfyLevel are
 * logged and rethrown, so the only path returned is Done.
 */
using System;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.SLAComponents
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SatisfySLALevel : BaseSLAComponent
    {
        public const string DonePath = "Done";

        /// <summary>
        /// Starts as an empty value typed as string, until it is set in the designer or loaded from
        /// the stream.
        /// </summary>
        private VariableOrValueDataType levelName = new VariableOrValueDataType(typeof(string));
        [Category("input"), VariableOrValueNotEmptyRule(), VariableType(typeof(string))]
        public VariableOrValueDataType LevelName
        {
            get
            {
                return this.levelName;
            }
            set
            {
                this.levelName = value;
                IsValid(true);
            }
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_newSLAName", levelName);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // Read without a ContainsValue check, unlike the SLA name that the base class reads.
            levelName = stream.GetValue<VariableOrValueDataType>("_newSLAName");
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        public override string DoRun(SLA slaToEdit, IData data)
        {
            try
            {

                // This local hides the field of the same name; this.levelName is the configured
                // input, and the local is its resolved string.
                String levelName = this.levelName.GetValue<String>(data);
                slaToEdit.SatisfyLevel(levelName);
                return DonePath;
            }
            catch (Exception ex)
            {
                LogDebug(data, ex.Message);
                throw;
            }
        }
    }
}
