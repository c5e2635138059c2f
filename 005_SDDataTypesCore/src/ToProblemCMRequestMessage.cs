/*
 * Bundles a change tracking ID, comments, a change date and a change process ID into a
 * serializable class of plain properties. A LogicBase data handler creates a blank request or an
 * empty array and reports no type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToProblemCMRequestMessage
    {
        private string changeTrackingID;

        private string comments;

        /// <summary>
        /// As a DateTime this is never null; a request built by CreateNew carries DateTime.MinValue
        /// here.
        /// </summary>
        private System.DateTime changeDate;

        /// <summary>
        /// Distinct from ChangeTrackingID; the two strings are stored separately and not
        /// cross-checked.
        /// </summary>
        private string changeProcessID;

        public string ChangeTrackingID
        {
            get
            {
                return this.changeTrackingID;
            }
            set
            {
                this.changeTrackingID = value;
            }
        }

        public string Comments
        {
            get
            {
                return this.comments;
            }
            set
            {
                this.comments = value;
            }
        }

        public System.DateTime ChangeDate
        {
            get
            {
                return this.changeDate;
            }
            set
            {
                this.changeDate = value;
            }
        }

        public string ChangeProcessID
        {
            get
            {
                return this.changeProcessID;
            }
            set
            {
                this.changeProcessID = value;
            }
        }
    }

    public class ToProblemCMRequestMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// True returns a zero-length ToProblemCMRequestMessage[]; false returns a request whose
        /// three strings are null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToProblemCMRequestMessage[0];
            else
                return new ToProblemCMRequestMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToProblemCMRequestMessage); }
        }

        /// <summary>
        /// Returns false regardless of type.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
