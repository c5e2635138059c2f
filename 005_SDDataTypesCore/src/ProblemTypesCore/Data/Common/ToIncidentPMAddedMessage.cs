/*
 * Holds one string, a problem request tracking ID, in a serializable message class, and gives the
 * LogicBase data layer a handler that reports that type, builds new instances or empty arrays of
 * it, and reports no other type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToIncidentPMAddedMessage
    {
        private string problemRequestTrackingID;

        public string ProblemRequestTrackingID
        {
            get
            {
                return this.problemRequestTrackingID;
            }
            set
            {
                this.problemRequestTrackingID = value;
            }
        }
    }

    public class ToIncidentPMAddedMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// True yields a zero-length array; false yields an instance whose ID stays null until
        /// assigned.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentPMAddedMessage[0];
            else
                return new ToIncidentPMAddedMessage();
        }

        public override Type DataType
        {
            get
            {
                return typeof(ToIncidentPMAddedMessage);
            }
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
