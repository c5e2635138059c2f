/*
 * Holds one vote in a serializable class: who sent it, the member it concerns, comments, a
 * workflow task ID and an approval flag. The properties are plain stores with no validation. A
 * handler lets the LogicBase data layer create a blank vote or an empty array, and it reports no
 * type as convertible.
 */
using System;
using System.Xml.Serialization;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;

namespace SD.DataTypesCore.Data.Common
{
    [System.Serializable()]
    public class ToChangeCABVotingMessage
    {
        private string voteSender;

        private string voteComments;

        private string workflowTaskID;

        private string cABMember;

        /// <summary>
        /// A bool has no third state, so a new vote reads as not approved, and nothing
        /// distinguishes an unset vote from a rejection.
        /// </summary>
        private bool isApproved;

        public string VoteSender
        {
            get
            {
                return this.voteSender;
            }
            set
            {
                this.voteSender = value;
            }
        }

        public string VoteComments
        {
            get
            {
                return this.voteComments;
            }
            set
            {
                this.voteComments = value;
            }
        }

        public string WorkflowTaskID
        {
            get
            {
                return this.workflowTaskID;
            }
            set
            {
                this.workflowTaskID = value;
            }
        }

        public string CABMember
        {
            get
            {
                return this.cABMember;
            }
            set
            {
                this.cABMember = value;
            }
        }

        public bool IsApproved
        {
            get
            {
                return this.isApproved;
            }
            set
            {
                this.isApproved = value;
            }
        }
    }

    public class ToChangeCABVotingMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        /// <summary>
        /// True yields a zero-length ToChangeCABVotingMessage[]; false yields a vote with null
        /// strings and IsApproved false.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array)
                return new ToChangeCABVotingMessage[0];
            else
                return new ToChangeCABVotingMessage();
        }

        public override Type DataType
        {
            get { return typeof(ToChangeCABVotingMessage); }
        }

        /// <summary>
        /// Returns false for any argument.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
