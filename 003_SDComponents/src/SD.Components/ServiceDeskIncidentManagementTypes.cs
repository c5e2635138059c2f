// The types that the IncidentManagement proxy (ServiceDeskIncidentManagement.cs) names: its
// answer of a submission and the completion events of its asynchronous calls.
namespace SD.Components.ServiceDeskIncidentManagement {
    using System;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.transparentlogic.com")]
    public partial class TrackingIDAndProcessID {
        
        /// <remarks/>
        public string WorkflowTrackingID { get; set; }
        
        /// <remarks/>
        public string ProcessID { get; set; }
    }
    
    /// <remarks/>
    public delegate void SubmitIncidentCompletedEventHandler(object sender, SubmitIncidentCompletedEventArgs e);
    
    /// <remarks/>
    public partial class SubmitIncidentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Holds the values the finished call produced; index 0 is the only entry any Result getter
        /// in this file reads.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// Internal, so only code in this assembly creates these arguments; exception, cancelled
        /// and userState go to the base class, which exposes them as Error, Cancelled and
        /// UserState.
        /// </summary>
        internal SubmitIncidentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            // The array reference is stored, not copied, so later changes to the array show
            // through Result.
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                // Throws if the call failed or was cancelled, so Result never returns a value from
                // an unsuccessful call; it must run before the array is read.
                this.RaiseExceptionIfNecessary();
                // A string answer, so a null entry is returned as null.
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void SubmitIncidentAndReturnPIDCompletedEventHandler(object sender, SubmitIncidentAndReturnPIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class SubmitIncidentAndReturnPIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Same layout as the class above: a stored results array whose first entry Result exposes.
        /// </summary>
        private object[] results;
        
        internal SubmitIncidentAndReturnPIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            // Kept without validation; a null array fails only when Result is read after a
            // successful call.
            this.results = results;
        }
        
        /// <remarks/>
        public TrackingIDAndProcessID Result {
            get {
                // A failure is rethrown wrapped in a TargetInvocationException with the original
                // as its inner exception, and a cancelled call raises an
                // InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // The cast targets this namespace's TrackingIDAndProcessID, declared at the top of
                // this file, not the change-management class of the same name.
                return ((TrackingIDAndProcessID)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CheckTimeoutsAndEscalationsCompletedEventHandler(object sender, CheckTimeoutsAndEscalationsCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CheckTimeoutsAndEscalationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Each class keeps its own private results field instead of sharing a base, so each getter
        /// can cast to its own declared type.
        /// </summary>
        private object[] results;
        
        internal CheckTimeoutsAndEscalationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            // The base constructor has already recorded the exception and the cancelled flag that
            // RaiseExceptionIfNecessary checks in the getter.
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Unboxes a bool, so a null entry would throw a NullReferenceException here rather
                // than yield false.
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void TrackStatusCompletedEventHandler(object sender, TrackStatusCompletedEventArgs e);
    
    /// <remarks/>
    public partial class TrackStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal TrackStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public LogicBase.Core.Models.Workflow.WorkStatus Result {
            get {
                // Handlers should check Error or Cancelled before reading Result, or this line
                // throws for them.
                this.RaiseExceptionIfNecessary();
                // The status is returned exactly as the completed call supplied it.
                return ((LogicBase.Core.Models.Workflow.WorkStatus)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void GetCurrentWorkflowTasksCompletedEventHandler(object sender, GetCurrentWorkflowTasksCompletedEventArgs e);
    
    /// <remarks/>
    public partial class GetCurrentWorkflowTasksCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetCurrentWorkflowTasksCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public LogicBase.Core.Models.Workflow.WorkflowTaskResult[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The stored array is returned directly, so a handler that changes its elements
                // changes what every later read of Result sees.
                return ((LogicBase.Core.Models.Workflow.WorkflowTaskResult[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void GetCurrentWorkflowTaskIDsCompletedEventHandler(object sender, GetCurrentWorkflowTaskIDsCompletedEventArgs e);
    
    /// <remarks/>
    public partial class GetCurrentWorkflowTaskIDsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetCurrentWorkflowTaskIDsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Carries the task IDs as strings, whereas
                // GetCurrentWorkflowTasksCompletedEventArgs carries WorkflowTaskResult objects.
                return ((string[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CheckAutoStartCompletedEventHandler(object sender, CheckAutoStartCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CheckAutoStartCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// userState is the object the caller attached to the asynchronous call, handed back
        /// unchanged through UserState so a handler can tell overlapping calls apart.
        /// </summary>
        internal CheckAutoStartCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Same bool unboxing as CheckTimeoutsAndEscalations; after an error,
                // RaiseExceptionIfNecessary throws before the unboxing is reached.
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentAdvancedCompletedEventHandler(object sender, CreateIncidentAdvancedCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentAdvancedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateIncidentAdvancedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The plain create variants (Submit, Advanced, Simple, FromID) return a string,
                // while each AndReturnPID variant returns a TrackingIDAndProcessID, so a handler
                // must read the Result type of the event it subscribes to.
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentAdvancedAndReturnPIDCompletedEventHandler(object sender, CreateIncidentAdvancedAndReturnPIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentAdvancedAndReturnPIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateIncidentAdvancedAndReturnPIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public TrackingIDAndProcessID Result {
            get {
                this.RaiseExceptionIfNecessary();
                // TrackingIDAndProcessID carries both WorkflowTrackingID and ProcessID as strings.
                return ((TrackingIDAndProcessID)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentSimpleCompletedEventHandler(object sender, CreateIncidentSimpleCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentSimpleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Arguments arrive in the order results, exception, cancelled, userState, as in every
        /// other class here.
        /// </summary>
        internal CreateIncidentSimpleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // String result of the simple create call, with the same error check as the
                // others.
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentSimpleAndReturnPIDCompletedEventHandler(object sender, CreateIncidentSimpleAndReturnPIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentSimpleAndReturnPIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateIncidentSimpleAndReturnPIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public TrackingIDAndProcessID Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Returns the tracking and process IDs for the simple create call.
                return ((TrackingIDAndProcessID)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentFromIDCompletedEventHandler(object sender, CreateIncidentFromIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentFromIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Same internal constructor shape, so callers outside this assembly only receive these
        /// arguments and cannot build them.
        /// </summary>
        internal CreateIncidentFromIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // String answer, matching the other non-PID create variants.
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void CreateIncidentFromIDAndReturnPIDCompletedEventHandler(object sender, CreateIncidentFromIDAndReturnPIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class CreateIncidentFromIDAndReturnPIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateIncidentFromIDAndReturnPIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public TrackingIDAndProcessID Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Returns the tracking and process IDs for the create-from-ID call.
                return ((TrackingIDAndProcessID)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void set_Global_ReportProcessIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    public delegate void get_Global_ReportProcessIDCompletedEventHandler(object sender, get_Global_ReportProcessIDCompletedEventArgs e);
    
    /// <remarks/>
    public partial class get_Global_ReportProcessIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Unlike set_Global_ReportProcessID, whose handler takes plain AsyncCompletedEventArgs
        /// because that call returns nothing, the get call has a value to carry and so keeps a
        /// results array.
        /// </summary>
        private object[] results;
        
        internal get_Global_ReportProcessIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The string is returned as received, null included.
                return ((string)(this.results[0]));
            }
        }
    }
}
