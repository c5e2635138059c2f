/*
 * Base for workflow components that change an SLA object kept in the process data. The SLA
 * property holds only the name of the data entry, not the SLA itself. Run looks the SLA up under
 * that name, passes it to the subclass's DoRun, stores it back under the same name and returns
 * whatever path DoRun chose. The name is saved and loaded under the stream key "_slaName", and
 * validation rejects an empty name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing.Design;
using LogicBase.Core;
using LogicBase.Core.Util;
using LogicBase.Framework;

namespace SD.Components.SLAComponents
{
    /// <summary>
    /// Summary description for BaseSLAComponent
    /// </summary>
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public abstract class BaseSLAComponent : LogicBase.Core.AbstractMultiPathProcessComponent
    {
        public const string DonePath = "Done";

        /// <summary>
        /// Name of the data entry that holds the SLA; it is null on a new instance until it is set
        /// or loaded.
        /// </summary>
        private string _sla = null;

        [VariableType(typeof(SD.DataTypesCore.Data.Incident.SLA), false, false), Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor)), Category("input")]
        public string SLA
        {
            get
            {
                return _sla;
            }
            set
            {
                _sla = value;
            }
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_slaName", _sla);
        }

        public override string Run(LogicBase.Core.Data.IData data)
        {
            // The cast throws InvalidCastException if the entry holds something other than an SLA,
            // and DoRun does not run.
            SD.DataTypesCore.Data.Incident.SLA slaToEdit = (SD.DataTypesCore.Data.Incident.SLA)data[SLA];
            string result = DoRun(slaToEdit, data);
            // Reached only if DoRun returns normally; an exception from DoRun skips this
            // write-back.
            data[SLA] = slaToEdit;
            return result;
        }

        public abstract string DoRun(SD.DataTypesCore.Data.Incident.SLA slaToEdit, LogicBase.Core.Data.IData data);

        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            List<LogicBase.Framework.InvalidReason> result = new List<LogicBase.Framework.InvalidReason>();
            result.AddRange(base.RunValidation());
            if (string.IsNullOrEmpty(_sla)) result.Add(new LogicBase.Framework.InvalidReason(this, "You must specify an SLA to operate on", LogicBase.Framework.BreakLevel.ValidComponent, "SLA"));
            return result.ToArray();
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // When the stream has no "_slaName" entry, _sla keeps its current value instead of
            // being reset.
            if (stream.ContainsValue("_slaName"))
            {
                _sla = stream.GetString("_slaName");
            }
        }
    }
}
