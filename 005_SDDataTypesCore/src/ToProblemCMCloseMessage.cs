/*
 * Carries a change name, outcome comments, a denial flag, a date and a tracking ID in a
 * serializable class of plain properties. A handler lets the LogicBase data layer create one blank
 * message or a zero-length array, and it reports no type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToProblemCMCloseMessage
    {
        private string changeName;

        private string outcomeComments;

        /// <summary>
        /// Defaults to false, so an unset message reads as not denied.
        /// </summary>
        private bool isDenied;

        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue rather than null.
        /// No time zone kind is enforced.
        /// </summary>
        private System.DateTime changeDate;

        private string changeTrackingID;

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
    }

    public class ToProblemCMCloseMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// False yields a message with three null strings, IsDenied false and a default ChangeDate.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToProblemCMCloseMessage[0];
            else
                return new ToProblemCMCloseMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToProblemCMCloseMessage); }
        }

        /// <summary>
        /// Returns false for every type.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
