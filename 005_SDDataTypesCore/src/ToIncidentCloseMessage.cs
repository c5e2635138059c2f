/*
 * Carries closing data in a serializable class. It holds knowledge base article fields (type, ID,
 * name and a created flag), a report process ID, ClosedBy and CloseByProcess strings, a close
 * message and a close code. Every value is a string except ArticleCreated, and no setter validates
 * the values or links them. A handler exposes the type to the LogicBase data layer, creating a
 * blank message or an empty array, and reports no type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToIncidentCloseMessage
    {
        private string typeOfKB;

        private string articleID;

        /// <summary>
        /// This flag is independent of ArticleID and ArticleName; the class does not keep it
        /// consistent with whether those strings are set.
        /// </summary>
        private bool articleCreated;

        private string articleName;

        private string reportProcessID;

        /// <summary>
        /// ClosedBy and CloseByProcess are separate strings, and nothing here requires that only
        /// one of them be filled.
        /// </summary>
        private string closedBy;

        private string closeByProcess;

        private string closeMessage;

        /// <summary>
        /// Kept as a free-form string, so any code value passes through unchecked.
        /// </summary>
        private string closeCode;

        public string TypeOfKB
        {
            get
            {
                return this.typeOfKB;
            }
            set
            {
                this.typeOfKB = value;
            }
        }

        public string ArticleID
        {
            get
            {
                return this.articleID;
            }
            set
            {
                this.articleID = value;
            }
        }

        public bool ArticleCreated
        {
            get
            {
                return this.articleCreated;
            }
            set
            {
                this.articleCreated = value;
            }
        }

        public string ArticleName
        {
            get
            {
                return this.articleName;
            }
            set
            {
                this.articleName = value;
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

        public string CloseByProcess
        {
            get
            {
                return this.closeByProcess;
            }
            set
            {
                this.closeByProcess = value;
            }
        }

        public string CloseMessage
        {
            get
            {
                return this.closeMessage;
            }
            set
            {
                this.closeMessage = value;
            }
        }

        public string CloseCode
        {
            get
            {
                return this.closeCode;
            }
            set
            {
                this.closeCode = value;
            }
        }
    }

    public class ToIncidentCloseMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// With array false, the message has eight null strings and ArticleCreated false.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToIncidentCloseMessage[0];
            else
                return new ToIncidentCloseMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToIncidentCloseMessage); }
        }

        /// <summary>
        /// Returns false for any type.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
