/*
 * Formats a merge field by reading a string variable and replacing each occurrence of FindText in
 * it with ReplaceWith. Both settings are saved and loaded through the additional stream methods.
 * Validation blocks an empty find text and gives an informational warning when the replacement is
 * empty. GetResult returns an empty string when no variable name is set, or when the variable's
 * value is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;

namespace SD.Components.MergeFieldFormatters
{
    public class TextReplacerFormatter : AbstractVariableMergeField
    {
        private string findText;
        public string FindText
        {
            get { return findText; }
            set { findText = value; }
        }

        private string replaceWith;
        public string ReplaceWith
        {
            get { return replaceWith; }
            set { replaceWith = value; }
        }

        /// <summary>
        /// The variable details passed in are ignored; the result depends only on the variable name
        /// and the two text settings.
        /// </summary>
        public override void SetUp(string variableData, Type variableType, bool isArray)
        {
        }

        public override string GetResult(IData data)
        {
            if (!string.IsNullOrEmpty(variableName)) {
                // The value is cast directly, so a variable holding anything other than a string
                // throws an InvalidCastException.
                string data_result = (string)data[variableName];

                if (!string.IsNullOrEmpty(data_result))
                {
                    // A null replacement becomes empty, so matches are removed; for example,
                    // "a-b-c" with find text "-" gives "abc". The field itself is changed, so a
                    // later save writes the empty string.
                    if (replaceWith == null)
                        replaceWith = string.Empty;

                    // String.Replace substitutes every occurrence and throws when findText is null
                    // or empty, which is why validation treats an empty find text as halting.
                    string finalResult = data_result.Replace(findText, replaceWith);
                    return finalResult;
                }
            }

            return string.Empty;
        }

        public override bool CanConvertFrom(IMergeField field)
        {
            // Conversion from other merge fields is never offered, so ConvertFrom is left empty.
            return false;
        }

        public override void ConvertFrom(IMergeField field)
        {

        }

        public override MergeSearchSpecs GetMergeSearchSpecs()
        {
            MergeSearchSpecs specs = new MergeSearchSpecs();
            specs.DataType = typeof(string);
            specs.IsArray = false;
            specs.IncludeConvertableTypes = true;
            specs.IncludeOptionalData = true;
            return specs;
        }

        public override void WriteAdditionalToStream(ObjectWriteStream stream)
        {
            stream.AddValue("_findText", this.findText);
            stream.AddValue("_replaceWith", this.replaceWith);
        }

        public override void ReadAdditionalFromStream(ObjectReadStream stream)
        {
            this.findText = stream.GetString("_findText");
            this.replaceWith = stream.GetString("_replaceWith");
        }

        public override string GetName()
        {
            return "Text Replacer";
        }

        protected override InvalidReason[] RunValidation()
        {
            List<InvalidReason> reasons = new List<InvalidReason>();

            if (string.IsNullOrEmpty(findText))
            {
                // A missing find text halts the service, while an empty replacement below is only
                // informational, because removing the matches is a valid use.
                reasons.Add(new InvalidReason(this, "You must specify the text to find if using the text replacer merge formatter.", BreakLevel.HALTS_SERVICE));
            }

            if (string.IsNullOrEmpty(replaceWith))
            {
                reasons.Add(new InvalidReason(this, "If you do not provide 'replace with' text, the 'find text' strings will be removed.", BreakLevel.INFORMATIONAL));
            }

            return reasons.ToArray();
        }

        public override Type GetVariableType()
        {
            return typeof(string);
        }
    }
}
