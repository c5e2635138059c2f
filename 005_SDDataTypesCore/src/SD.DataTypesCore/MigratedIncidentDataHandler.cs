using System;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;

namespace SD.DataTypesCore.Data.Incident
{
    /// <summary>
    /// Abstract, so only a subclass can be instantiated. Rows map to the
    /// ServiceDeskMigratedIncidentData table named in the attribute.
    /// </summary>
    [Serializable]
    [RelationalMappingTable("ServiceDeskMigratedIncidentData")]
    public abstract class BaseMigratedIncident : AbstractRelationalMappingObject
    {
        /// <summary>
        /// Each setter below stores the value first and then calls MarkDirty. Any assignment
        /// therefore flags the object as changed, even one of the same value. The setters take any
        /// value, null included.
        /// </summary>
        private string assignedTo;
        /// <summary>
        /// The three DateTime fields are value types. Unset, they read as DateTime.MinValue, not
        /// null.
        /// </summary>
        private DateTime dateCreated;
        private string description;
        private string lastComents;
        private DateTime lastDateChanged;
        private DateTime migratedDate;
        private string priority;
        private string status;
        private string title;
        private string ticketId;
        private string urlToTicket;
        private string category;
        private string resolution;

        /// <summary>
        /// Gets or sets the AssignedTo property.
        /// </summary>
        public string AssignedTo
        {
            get { return this.assignedTo; }
            set
            {
                this.assignedTo = value;
                MarkDirty();
            }
        }

       
        /// <summary>
        /// Gets or sets the DateCreated property.
        /// </summary>
        public DateTime DateCreated
        {
            get { return this.dateCreated; }
            set
            {
                this.dateCreated = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Description property.
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the LastComents property.
        /// </summary>
        public string LastComents
        {
            get { return this.lastComents; }
            set
            {
                this.lastComents = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the LastDateChanged property.
        /// </summary>
        public DateTime LastDateChanged
        {
            get { return this.lastDateChanged; }
            set
            {
                this.lastDateChanged = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the MigratedDate property.
        /// </summary>
        public DateTime MigratedDate
        {
            get { return this.migratedDate; }
            set
            {
                this.migratedDate = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Priority property.
        /// </summary>
        public string Priority
        {
            get { return this.priority; }
            set
            {
                this.priority = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Status property.
        /// </summary>
        public string Status
        {
            get { return this.status; }
            set
            {
                this.status = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Title property.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the TicketId property.
        /// </summary>
        public string TicketId
        {
            get { return this.ticketId; }
            set
            {
                this.ticketId = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the UrlToTicket property.
        /// </summary>
        public string UrlToTicket
        {
            get { return this.urlToTicket; }
            set
            {
                this.urlToTicket = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Category property.
        /// </summary>
        public string Category
        {
            get { return this.category; }
            set
            {
                this.category = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Gets or sets the Resolution property.
        /// </summary>
        public string Resolution
        {
            get { return this.resolution; }
            set
            {
                this.resolution = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// No rule is checked here. It returns null instead of an array of reasons, whatever the
        /// field values.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            return null;
        }
    }

    /// <summary>
    /// DataType is the abstract base type, and CreateNew builds both of its results from DataType.
    /// </summary>
    public class MigratedIncidentDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override Type DataType
        {
            get { return typeof(BaseMigratedIncident); }
        }

        public override object CreateNew(bool array)
        {
            if (array)
            {
                // Array.CreateInstance gives a zero-length array typed as BaseMigratedIncident[],
                // so callers can cast it to that type.
                return Array.CreateInstance(DataType, 0);
            }
            else
            {
                return Activator.CreateInstance(DataType);
            }
        }

        /// <summary>
        /// Conversion from any other type is refused.
        /// </summary>
        protected override bool CanConvertFrom(Type t)
        {
            return false;
        }
    }
}
