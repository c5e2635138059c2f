/*
 * Wraps a single change request tracking ID in a serializable message. A handler lets the
 * LogicBase data layer look up the type and create a blank message or an empty array, and it
 * reports no other type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToIncidentCMAddedMessage
    {
        private string changeRequestTrackingID;

        public string ChangeRequestTrackingID
        {
            get
            {
                return this.changeRequestTrackingID;
            }
            set
            {
                this.changeRequestTrackingID = value;
            }
        }
    }

    public class ToIncidentCMAddedMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// A message made with array false has a null ChangeRequestTrackingID until it is assigned.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentCMAddedMessage[0];
            else
                return new ToIncidentCMAddedMessage();
        }

        public override Type DataType
        {
            get
            {
                return typeof(ToIncidentCMAddedMessage);
            }
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
