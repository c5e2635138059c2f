/*
 * Marks the SLA object as a whole satisfied, through its AbstractSLAData base, rather than a
 * single level; the only path is Done, and exceptions are logged and rethrown.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.SLAComponents
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SatisfyOverallSLA : BaseSLAComponent
    {
        /// <summary>
        /// Hides the inherited DonePath with the same value, "Done".
        /// </summary>
        public const string DonePath = "Done";

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        public override string DoRun(SLA slaToEdit, IData data)
        {
            try
            {
                ((AbstractSLAData)slaToEdit).Satisfy();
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
