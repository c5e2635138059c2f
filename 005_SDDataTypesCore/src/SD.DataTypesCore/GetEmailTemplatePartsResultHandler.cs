/*
 * Carries an email header and footer as two independent strings in a serializable class. A
 * LogicBase data handler reports the type, creates one blank result or an empty array, and reports
 * no other type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class GetEmailTemplatePartsResult
    {
        private string emailHeaderField;

        private string emailFooterField;

        public string EmailHeader
        {
            get
            {
                return this.emailHeaderField;
            }
            set
            {
                this.emailHeaderField = value;
            }
        }

        public string EmailFooter
        {
            get
            {
                return this.emailFooterField;
            }
            set
            {
                this.emailFooterField = value;
            }
        }
    }

    public class EmailTemplatePartsResultHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// With array false, the new result has null EmailHeader and EmailFooter, so callers
        /// joining them must handle null.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new GetEmailTemplatePartsResult[0];
            else
                return new GetEmailTemplatePartsResult();
        }

        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }

        public override Type DataType
        {
            get { return typeof(GetEmailTemplatePartsResult); }
        }
    }
}
