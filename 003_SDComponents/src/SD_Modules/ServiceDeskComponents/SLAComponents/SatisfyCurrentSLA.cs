/*
 * Marks the SLA level that is currently in effect as satisfied. The level comes from GetCurrentSLA
 * on the SLA that the base Run supplies. If no level is found, the component logs an error and
 * still leaves on Done, so the flow never branches on this outcome. Any exception is logged
 * through LogDebug and rethrown.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.SLAComponents
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SatisfyCurrentSLA : BaseSLAComponent
    {
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {

            base.ReadFromStream(stream);
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        public override string DoRun(SLA slaToEdit, IData data)
        {
            try
            {

                // The cast throws InvalidCastException for an SLA that is not an
                // AbstractSLADataWithSLALevels; the catch below logs it and rethrows it.
                SLAData currentSLA = AbstractSLADataWithSLALevels.GetCurrentSLA((AbstractSLADataWithSLALevels)slaToEdit);
                if (currentSLA != null)
                {
                    ((AbstractSLAData)currentSLA).Satisfy();
                }
                else
                {
                    this.log.LogError(this, "Could not find a 'Current' SLA, so SATISFY not set on any SLA.");
                }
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
