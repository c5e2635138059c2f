/*
 * Carries a denial flag, a change name, outcome comments, a report process ID and a ClosedBy
 * string in a serializable class whose properties only store values. The handler lets the
 * LogicBase data layer create a blank message or an empty array, and it reports no type as
 * convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToIncidentCMCloseMessage
    {
        /// <summary>
        /// Defaults to false, so a message built by CreateNew reads as not denied unless the sender
        /// sets it.
        /// </summary>
        private bool isDenied;

        private string changeName;

        private string outcomeComments;

        private string reportProcessID;

        private string closedBy;

        public bool IsDenied
        {
            get
            {
                return this.isDenied;
            }
            set
            {
                this.isDenied = value;
            }
        }

        public string ChangeName
        {
            get
            {
                return this.changeName;
            }
            set
            {
                this.changeName = value;
            }
        }

        public string OutcomeComments
        {
            get
            {
                return this.outcomeComments;
            }
            set
            {
                this.outcomeComments = value;
            }
        }

        public string ReportProcessID
        {
            get
            {
                return this.reportProcessID;
            }
            set
            {
                this.reportProcessID = value;
            }
        }

        public string ClosedBy
        {
            get
            {
                return this.closedBy;
            }
            set
            {
                this.closedBy = value;
            }
        }
    }

    public class ToIncidentCMCloseMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// True gives a zero-length array; false gives a message with four null strings and
        /// IsDenied false.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentCMCloseMessage[0];
            else
                return new ToIncidentCMCloseMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToIncidentCMCloseMessage); }
        }

        /// <summary>
        /// Returns false whatever the type.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
