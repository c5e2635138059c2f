/*
 * Makes a named level of the SLA the current one, and optionally satisfies the level that was
 * current before. ThrowExceptionWhenLevelIsBad decides how failures surface. When it is true, the
 * default, exceptions from DoRun are rethrown and only Done is offered. When it is false, an Error
 * path is added and any exception sends the flow there instead. GetConnectionPaths and DoRun read
 * the same flag, so they agree on whether Error exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.SLAComponents
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SetCurrentSLAToLevel : BaseSLAComponent
    {
        public const string DonePath = "Done";
        public const string ErrorPath = "Error";

        private VariableOrValueDataType newSLAName = new VariableOrValueDataType(typeof(string));
        [Category("input"), VariableOrValueNotEmptyRule(), VariableType(typeof(string))]
        public VariableOrValueDataType NewSLAName
        {
            get
            {
                return this.newSLAName;
            }
            set
            {
                this.newSLAName = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Defaults to the literal false, so by default the previous level is not satisfied.
        /// </summary>
        private VariableOrValueDataType satisfyPreviousLevel = new VariableOrValueDataType(typeof(bool), false);
        [Category("input"), VariableType(typeof(Boolean)), VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType SatisfyPreviousLevel
        {
            get
            {
                return this.satisfyPreviousLevel;
            }
            set
            {
                this.satisfyPreviousLevel = value;
            }
        }

        private bool throwExceptionOnBadLevel = true;
        public bool ThrowExceptionWhenLevelIsBad
        {
            get
            {
                return this.throwExceptionOnBadLevel;
            }
            set
            {
                this.throwExceptionOnBadLevel = value;
            }
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_newSLAName", newSLAName);
            stream.AddValue("_throwException", this.throwExceptionOnBadLevel);
            stream.AddValue("_satisfyPreviousLevel", satisfyPreviousLevel);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            newSLAName = stream.GetValue<VariableOrValueDataType>("_newSLAName");
            // A stream without these keys leaves the field defaults in place: true for the flag
            // and a literal false for satisfyPreviousLevel.
            if (stream.ContainsValue("_throwException"))
            {
                throwExceptionOnBadLevel = stream.GetBoolean("_throwException");
            }
            if (stream.ContainsValue("_satisfyPreviousLevel"))
            {
                satisfyPreviousLevel = stream.GetValue<VariableOrValueDataType>("_satisfyPreviousLevel");
            }
        }

        /// <summary>
        /// With the default flag this yields ["Done"]; with the flag set to false it yields
        /// ["Done", "Error"].
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            List<string> result = new List<string>();
            result.Add(DonePath);
            if (!this.throwExceptionOnBadLevel)
            {
                result.Add(ErrorPath);
            }
            return result.ToArray();
        }

        public override string DoRun(SLA slaToEdit, IData data)
        {
            try
            {

                String newSLAName = this.newSLAName.GetValue<String>(data);
                // The unboxing cast throws if the value resolves to null or to a non-bool, and
                // that lands in the catch below like any other failure.
                bool satisfy = (bool)this.satisfyPreviousLevel.GetValue(data);
                ((AbstractSLADataWithSLALevels)slaToEdit).SetLevelAsCurrent(newSLAName, satisfy);
                return DonePath;
            }
            catch (Exception ex)
            {
                LogDebug(data, ex.Message);
                // Every exception takes this branch, not only an unknown level name. A failed
                // lookup of NewSLAName or SatisfyPreviousLevel therefore also leaves on Error when
                // the flag is false.
                if (!this.throwExceptionOnBadLevel)
                {
                    return ErrorPath;
                }
                throw;
            }
        }
    }
}
