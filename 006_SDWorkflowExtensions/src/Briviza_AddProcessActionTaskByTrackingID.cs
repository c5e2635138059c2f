/*
 * Builds a form task bound to a workflow tracking ID, resolves who it is assigned to through a
 * user-management web service, and submits it through a task proxy, storing the new task ID in a
 * workflow variable. Designer properties hold the configuration, ReadFromStream and WriteToStream
 * persist it under matching keys, and GetAddedData declares the output variable. Run evaluates
 * that configuration against the current IData, merges name and description, chooses priority and
 * optional dates, then expands person, group, permission and org-unit assignments in that order.
 * Those four loops share one list of user IDs, so a user added by a direct person entry or through
 * a relationship is skipped when met again. A failing AddTask call is logged and rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Security;
using System.Web;
using System.Xml.Serialization;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Ensemble;
using LogicBase.Core.Ensemble.UserMan;
using LogicBase.Core.Ensemble.WorkflowTasks;
using LogicBase.Core.OutputWindow;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.MultilineStringEditors;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Validators;

using LogicBase.Components.Ensemble;

using LogicBase.Framework.Utilities;
using LogicBase.Framework;

using Alvovio.ProcessManager.WebServiceProxies;
using System.Web.Services.Protocols;
using LogicBase.Components.Default.TaskSources;



namespace SD.WorkflowExtensions.ProcessManager
{
    /// <summary>
    /// Component that creates a Task in the Task Database of the WorkFlow Engine.
    /// </summary>
    [SetupEnsemble()]

    [PropertyPageJoin("Task Information", new string[] { "Service Url", "Task Information", "Task Assignments", "Task Response", "Component Configuration Setup", "Response Web Pages", "Task Response settings" })]

    [PropertyPageJoin("Interaction Setup", new string[] { "data handling", "User Interaction", "Form Defaults" })]

    [PropertyPageOrder(new string[] { "Service Url", "Task Information", "Task Assignments", "Task Response", "Interaction Setup" })]
    public class AddProcessActionTaskByTrackingID : AbstractSinglePathWorkflowTasksComponent, IAssignmentEditor
    {
        // Run reads these two fields directly rather than through the properties, so the defaults
        // built in the property getters exist only once a getter has been called.
        private LogicBase.Core.Data.DataTypes.AsciiMergeDataType _taskName;
        private LogicBase.Core.Data.DataTypes.HTMLMergeDataType _taskDescription;


        // Each structure holds identifiers (user emails, group names, permission names or org-unit
        // paths), each with an optional relationship name and optional start and end dates; Run
        // expands every entry into TaskAssignment objects.
        private AssignmentStructure groupAssignments = new AssignmentStructure();
        private AssignmentStructure personAssignments = new AssignmentStructure();
        private AssignmentStructure orgUnitAssignments = new AssignmentStructure();
        private AssignmentStructure permissionAssignments = new AssignmentStructure();

        // Used by Run only while _taskpriorityByVariableValue is false; Medium is also the
        // fallback when a stored priority string is not recognised.
        private TaskPriority priority = TaskPriority.Medium;
        // Evaluated in Run and written to the new task's SessionID field.
        private VariableOrValueDataType _workflowTrackingId = new VariableOrValueDataType(typeof(string));

        // Becomes the title of the single task response, and is used only when responseURL is
        // filled in.
        private VariableOrValueDataType _respondLinkName = new VariableOrValueDataType(typeof(string));

        // Gates both LateDate and DueDate: when false, Run leaves the task's dates unset even if
        // values are configured.
        private bool _setlatedate;
        // Selects the source of the priority: false uses the enum field above, true parses the
        // string from _taskpriority.
        private bool _taskpriorityByVariableValue = false;
        // Holds a priority name as text, defaulting to "Medium"; at run time it must match a
        // TaskPriority member name for Enum.Parse to succeed.
        private VariableOrValueDataType _taskpriority = new VariableOrValueDataType(typeof(string), TaskPriority.Medium.ToString());
        // Date values that Run casts straight to DateTime, so whatever they evaluate to must be a
        // DateTime.
        private VariableOrValueDataType _latedate = new VariableOrValueDataType(typeof(DateTime));
        private VariableOrValueDataType _duedate = new VariableOrValueDataType(typeof(DateTime));
        
        
        // Run adds a response link only when this is filled in; otherwise the task is sent with an
        // empty response array.
        private VariableOrValueDataType responseURL = new VariableOrValueDataType(typeof(string));
        
        // 400 is both the initial size and the value ReadFromStream uses when a stream has no
        // formWidth or formHeight key.
        private int _formWidth = 400;
        private int _formHeight = 400;

        // Name of the workflow variable that receives the created task's ID; GetAddedData declares
        // it and Run writes to it after AddTask succeeds.
        private string _Result = "ProcessActionTaskID";

        public AddProcessActionTaskByTrackingID()
        {
        }

        #region Task Information Fields

        [PropertyIndex(2)]
        [Category("Task Information")]
        public LogicBase.Core.Data.DataTypes.AsciiMergeDataType TaskName
        {
            get
            {
                // A null or empty name is replaced on read, so the getter never returns null;
                // string.Format yields " New Process Action Task", with a leading space.
                if (_taskName == null || _taskName.PreMergedData.Length == 0)
                    _taskName = new LogicBase.Core.Data.DataTypes.AsciiMergeDataType(string.Format(" New {0} Task", "Process Action"));

                return _taskName;
            }
            set
            {
                _taskName = value;
            }
        }

        [PropertyIndex(3)]
        [Category("Task Information")]
        public HTMLMergeDataType TaskDescription
        {
            get
            {
                // Lazily creates an empty HTML description, so callers going through the property
                // never see null.
                if (_taskDescription == null)
                {
                    _taskDescription = new LogicBase.Core.Data.DataTypes.HTMLMergeDataType();
                }
                return _taskDescription;
            }
            set
            {
                _taskDescription = value;
            }
        }

        [Category("Task Information")]
        [PropertyIndex(3)]
        [VariableType(typeof(string))]
        public VariableOrValueDataType WorkflowTrackingId
        {
            get
            {
                return _workflowTrackingId;
            }
            set
            {
                _workflowTrackingId = value;
            }
        }

        
        [PropertyIndex(2)]
        [VariableType(typeof(string))]
        [Category("Task Response")]
        public VariableOrValueDataType RespondLinkName
        {
            get
            {
                return _respondLinkName;
            }
            set
            {
                _respondLinkName = value;
            }
        }

        // Toggles which priority property the designer shows (TaskPriority when false, Priority
        // when true) and which one Run uses.
        [PropertyIndex(3)]
        [Category("Task Information")]
        public bool TaskPriorityByVariableValue
        {
            get
            {
                return _taskpriorityByVariableValue;
            }
            set
            {
                _taskpriorityByVariableValue = value;
            }
        }

        // Shown only while TaskPriorityByVariableValue is false.
        [PropertyIndex(4)]
        [Category("Task Information")]
        [BoolConditionalHide("TaskPriorityByVariableValue", BoolConditionalHideType.ShowOnFalseValue)]
        public TaskPriority TaskPriority
        {
            get { return priority; }
            set { priority = value; }
        }


        // Shown only while TaskPriorityByVariableValue is true; its value is parsed into
        // TaskPriority when Run executes.
        [PropertyIndex(4)]

        [BoolConditionalHide("TaskPriorityByVariableValue", BoolConditionalHideType.ShowOnTrueValue)]
        [Category("Task Information")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType Priority
        {
            get
            {
                return _taskpriority;
            }
            set
            {
                _taskpriority = value;
            }
        }


        // Controls both the visibility of LateDate and DueDate in the designer and whether Run
        // copies them onto the task.
        [Category("Task Information")]
        [PropertyIndex(6)]
        public bool SetLateDateAndDueDate
        {
            get
            {
                return _setlatedate;
            }
            set
            {
                _setlatedate = value;

            }
        }

        [BoolConditionalHide("SetLateDateAndDueDate", BoolConditionalHideType.ShowOnTrueValue)]
        [VariableType(typeof(DateTime))]
        [PropertyIndex(7)]
        [Category("Task Information")]
        public VariableOrValueDataType LateDate
        {
            get
            {
                // An unset late date is turned into a calculated date offset by a BusinessTimeSpan
                // of 14 days, so reading the property gives a usable default.
                if (!_latedate.IsFilledIn())
                {
                    _latedate.CalculateDate = true;
                    _latedate.DateCalculationTimeSpan = new LogicBase.Core.Data.DataTypes.BusinessTimeSpan(new TimeSpan(14, 0, 0, 0));
                }
                return _latedate;
            }
            set
            {
                _latedate = value;
            }
        }

        [VariableType(typeof(DateTime))]
        [Category("Task Information")]
        [BoolConditionalHide("SetLateDateAndDueDate", BoolConditionalHideType.ShowOnTrueValue)]
        [PropertyIndex(8)]
        public VariableOrValueDataType DueDate
        {
            get
            {
                // The same default as LateDate but with 7 days, so the default due date falls
                // before the default late date.
                if (!_duedate.IsFilledIn())
                {
                    _duedate.CalculateDate = true;
                    _duedate.DateCalculationTimeSpan = new LogicBase.Core.Data.DataTypes.BusinessTimeSpan(new TimeSpan(7, 0, 0, 0));
                }
                return _duedate;
            }
            set
            {
                _duedate = value;
            }
        }

        #endregion

        #region Task Assignment Fields.
        // Each assignment list gets its own designer editor type; Run treats the identifiers from
        // PersonAssignments as email addresses.
        [Editor(typeof(PersonAssignmentEditor), typeof(UITypeEditor))]
        [Category("Task Assignments")]
        [PropertyIndex(5)]
        public AssignmentStructure PersonAssignments
        {
            get { return personAssignments; }
            set { personAssignments = value; }
        }

        [Category("Task Assignments")]
        [Editor(typeof(GroupAssignmentEditor), typeof(UITypeEditor))]
        [PropertyIndex(6)]
        public AssignmentStructure GroupAssignments
        {
            get { return groupAssignments; }
            set { groupAssignments = value; }
        }

        [Category("Task Assignments")]
        [Editor(typeof(OrgUnitAssignmentEditor), typeof(UITypeEditor))]
        [PropertyIndex(7)]
        public AssignmentStructure OrgUnitAssignments
        {
            get { return orgUnitAssignments; }
            set { orgUnitAssignments = value; }
        }

        [Editor(typeof(PermissionAssignmentEditor), typeof(UITypeEditor))]
        [Category("Task Assignments")]
        [PropertyIndex(8)]
        public AssignmentStructure PermissionAssignments
        {
            get { return permissionAssignments; }
            set { permissionAssignments = value; }
        }

        #endregion

        #region Task Response

        // When filled in, its evaluated value becomes the URL of the task's one response.
        [VariableType(typeof(string))]
        [Category("Task Response")]
        [PropertyIndex(1)]
        public VariableOrValueDataType ResponseURL
        {
            get
            {
                return responseURL;
            }
            set
            {
                responseURL = value;
            }
        }


        // Copied unchanged to the task's FormWidth; no range check is applied here.
        [PropertyIndex(3)]
        [Category("Task Response")]
        public int FormWidth
        {
            get
            {
                return _formWidth;
            }
            set
            {
                _formWidth = value;
            }
        }

        // Copied unchanged to the task's FormHeight.
        [PropertyIndex(4)]
        [Category("Task Response")]
        public int FormHeight
        {
            get
            {
                return _formHeight;
            }
            set
            {
                _formHeight = value;
            }
        }

        #endregion

        #region Task Output

        // StringNotEmptyRule marks an empty variable name as invalid; GetAddedData also declares
        // nothing for a null or empty name.
        [VariableType(typeof(string), false, true)]
        [Category("Output")]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [StringNotEmptyRule]
        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
            }
        }

        #endregion

        #region Overrides
        // Publishes the Result variable as a string so later components can bind to the task ID,
        // placing it ahead of any definitions the base class adds.
        public override DataDefinition[] GetAddedData()
        {
            List<DataDefinition> definitions = new List<DataDefinition>();


            if (Result != null && Result != "")
                definitions.Add(
                    new DataDefinition(Result, typeof(string), false));

            DataDefinition[] baseDataDefinitions = base.GetAddedData();
            if (baseDataDefinitions != null)
            {
                definitions.AddRange(baseDataDefinitions);
            }
            return definitions.ToArray();
        }

        // Restores every field written by WriteToStream; the base state is read first, and each
        // key here must match the key used when writing.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            _workflowTrackingId = (VariableOrValueDataType)stream.GetValue("WorkflowTrackingId", typeof(VariableOrValueDataType));
            _respondLinkName = (VariableOrValueDataType)stream.GetValue("RespondLinkName", typeof(VariableOrValueDataType));

            groupAssignments = (AssignmentStructure)stream.GetValue("groupAssignments", typeof(AssignmentStructure));
            personAssignments = (AssignmentStructure)stream.GetValue("personAssignments", typeof(AssignmentStructure));
            orgUnitAssignments = (AssignmentStructure)stream.GetValue("orgUnitAssignments", typeof(AssignmentStructure));
            permissionAssignments = (AssignmentStructure)stream.GetValue("permissionAssignments", typeof(AssignmentStructure));
            _taskName = (LogicBase.Core.Data.DataTypes.AsciiMergeDataType)stream.GetValue("taskName", typeof(LogicBase.Core.Data.DataTypes.AsciiMergeDataType));

            // The description is read as HTML first; if that throws, the same key is read as an
            // AsciiMergeDataType and copied into a new HTML value, so streams holding the plain
            // form still load.
            try
            {
                _taskDescription = stream.GetValue<LogicBase.Core.Data.DataTypes.HTMLMergeDataType>("taskDescription");
            }
            catch
            {
                LogicBase.Core.Data.DataTypes.AsciiMergeDataType tmpTaskDescription = stream.GetValue<LogicBase.Core.Data.DataTypes.AsciiMergeDataType>("taskDescription");
                _taskDescription = new LogicBase.Core.Data.DataTypes.HTMLMergeDataType();
                _taskDescription.CopyFrom(tmpTaskDescription);
            }
            // The priority is read as text and mapped by name; unrecognised text becomes Medium,
            // and a missing key leaves the field at its initial Medium.
            if (stream.ContainsValue("priority"))
            {
                switch (stream.GetString("priority"))
                {
                    case "VeryLow":
                        priority = TaskPriority.VeryLow;
                        break;
                    case "Low":
                        priority = TaskPriority.Low;
                        break;
                    case "Medium":
                        priority = TaskPriority.Medium;
                        break;
                    case "VeryHigh":
                        priority = TaskPriority.VeryHigh;
                        break;
                    case "Emergency":
                        priority = TaskPriority.Emergency;
                        break;
                    case "High":
                        priority = TaskPriority.High;
                        break;
                    default:
                        priority = TaskPriority.Medium;
                        break;

                }
            }
            // These keys are spelled with the field names, underscores included, and must stay
            // identical to the ones in WriteToStream.
            _latedate = (VariableOrValueDataType)stream.GetValue("_latedate", typeof(VariableOrValueDataType));
            _duedate = (VariableOrValueDataType)stream.GetValue("_duedate", typeof(VariableOrValueDataType));
            _setlatedate = stream.GetBoolean("_setlatedate");
            _taskpriority = (VariableOrValueDataType)stream.GetValue("_taskpriority", typeof(VariableOrValueDataType));
            
            
            responseURL = (VariableOrValueDataType)stream.GetValue("responseURL", typeof(VariableOrValueDataType));
            _taskpriorityByVariableValue = stream.GetBoolean("_taskpriorityByVariableValue");
            _Result = (string)stream.GetValue("_Result", typeof(string));
            
            // The overload with a default returns 400 when the key is absent.
            _formHeight = stream.GetValue<int>("formHeight", 400);
            _formWidth = stream.GetValue<int>("formWidth", 400);
            
        }

        // Persists the configuration under the keys ReadFromStream expects, after the base class
        // has written its own state.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);

            stream.AddValue("WorkflowTrackingId", _workflowTrackingId);
            stream.AddValue("RespondLinkName", _respondLinkName);

            stream.AddValue("_Result", _Result);

            stream.AddValue("groupAssignments", groupAssignments);
            stream.AddValue("personAssignments", personAssignments);
            stream.AddValue("orgUnitAssignments", orgUnitAssignments);
            stream.AddValue("permissionAssignments", permissionAssignments);
            stream.AddValue("taskName", _taskName);
            stream.AddValue("taskDescription", _taskDescription);
            stream.AddValue("priority", priority);
            stream.AddValue("_duedate", _duedate);
            stream.AddValue("_latedate", _latedate);
            stream.AddValue("_setlatedate", _setlatedate);
            stream.AddValue("_taskpriority", _taskpriority);
            stream.AddValue("_taskpriorityByVariableValue", _taskpriorityByVariableValue);
            
            stream.AddValue("responseURL", responseURL);
            stream.AddValue("formHeight", _formHeight);
            stream.AddValue("formWidth", _formWidth);
            
        }


        // Adds no checks of its own; only the base class validation and property attributes such
        // as StringNotEmptyRule apply.
        protected override InvalidReason[] RunValidation()
        {
            LogicBase.Framework.InvalidReasonsList ir = new LogicBase.Framework.InvalidReasonsList();
            ir.AddRange(base.RunValidation());
            return ir.GetInvalidReasons();
        }
        #endregion

        #region ITaskSource Members

        // Returns a new ProcessManagerTaskSource on every call; no instance is cached.
        public ITaskSource GetTaskSource()
        {
            return new ProcessManagerTaskSource();
        }

        #endregion


        // Builds the task from configuration evaluated against data, expands every assignment list
        // through the user-management proxy, then submits task, response and assignments in a
        // single AddTask call and stores the task ID in data[Result].
        public override void Run(IData data)
        {
            //create the task and fill the standard info.
            Task newTask = new Task();

            // The task is hidden from the task list and marked as not completable, and gets the
            // current local time as its assigned date.
            newTask.AssignedDate = DateTime.Now;
            newTask.DoNotShowInTaskList = true;
            newTask.Name = _taskName.GetMergedData(data);
            // Merged names longer than 100 characters are cut; a 130-character name keeps its
            // first 100, while a null name passes through unchanged.
            if (newTask.Name != null && newTask.Name.Length > 100)
            {
                newTask.Name = newTask.Name.Substring(0, 100);
            }
            newTask.Description = _taskDescription.GetMergedData(data);
            // The sequential GUID is reused as the response's TaskID and is the value finally
            // written to the Result variable.
            newTask.TaskID = GuidUtil.SequentialGuid().ToString();
            // Each date is applied only when the flag is on and that value is filled in, so one
            // date can be set without the other.
            if (_setlatedate && _duedate.IsFilledIn())
                newTask.DueDate = (DateTime)_duedate.GetValue(data);
            if (_setlatedate && _latedate.IsFilledIn())
                newTask.LateDate = (DateTime)_latedate.GetValue(data);

            // Both CreatedBy and Originator take the current project's setup name.
            newTask.CreatedBy = CurrentProjectHolder.GetInstance().Project.ProjectSetupData.Name;
            newTask.FormHeight = _formHeight;
            newTask.FormWidth = _formWidth;
            // The task is typed as a form shown as a web application, sized by FormWidth and
            // FormHeight.
            newTask.RespondDisplayFormat = RespondDisplayFormat.WebApplication.ToString();
            newTask.TaskTypeId = "Form";
            newTask.Originator = CurrentProjectHolder.GetInstance().Project.ProjectSetupData.Name;
            newTask.CanBeCompleted = false;

            // Enum.Parse is case-sensitive here: "High" parses, "high" throws ArgumentException
            // and ends Run before AddTask; numeric text such as "2" is also accepted.
            if (_taskpriorityByVariableValue)
                newTask.Priority = (TaskPriority)Enum.Parse(typeof(TaskPriority), (string)_taskpriority.GetValue(data));
            else
                newTask.Priority = priority;

            // Reads through the property, which returns the field unchanged, and stores the
            // evaluated tracking ID in the task's SessionID.
            newTask.SessionID = (string)WorkflowTrackingId.GetValue(data);
            // The task carries at most one response; its TaskResponse object is always created but
            // is added to the list only when a URL is configured.
            ArrayList responsesList = new ArrayList();
            TaskResponse currentResponse = new TaskResponse();
            currentResponse.TaskResponseID = GuidUtil.SequentialGuid().ToString();
            if (responseURL.IsFilledIn())
            {
                currentResponse.URL = (string)responseURL.GetValue(data);
                currentResponse.Title = (string)_respondLinkName.GetValue(data);
                currentResponse.TaskID = newTask.TaskID;
                responsesList.Add(currentResponse);
            }

            // The user-management proxy URL is the ensemble base URL plus "/Userman/Userman.asmx",
            // and the component's Timeout overrides the proxy timeout only when it is filled in.
            List<TaskAssignment> taskAssignments = new List<TaskAssignment>();
            Userman userman = EnsembleHelper.GetUserManProxy(data);
            userman.Url = GetEnsembleBaseURL(data) + "/Userman/Userman.asmx";
            if (Timeout.IsFilledIn())
            {
                userman.Timeout = (int)Timeout.GetValue(data);
            }

            // This session ID, not the tracking ID, authenticates every user-management call and
            // the final AddTask call.
            string sessionId = GetSessionID(data);
            // Shared by all four assignment loops: user IDs already assigned are recorded here so
            // relationship expansion does not add the same user twice.
            ArrayList alreadyRelatedItems = new ArrayList();

            // Each person entry is looked up by email first; the result is used directly only when
            // the entry has no relationship.
            string[] usersIds = personAssignments.GetAssignments(data);
            for (int i = 0; i < usersIds.Length; i++)
            {
                string userIdentifier = usersIds[i];
                
                UserInfo user = userman.GetUserInfoByEmail(sessionId, userIdentifier);
                TaskAssignment usersTaskAssignment = new TaskAssignment();
                // With a relationship, the entry stands for the users related to this person: the
                // relationship type is resolved by name, the related users are fetched, and each
                // new one gets its own assignment carrying the entry's start and end dates.
                if (personAssignments.GetRelationship(userIdentifier) != null)
                {
                    try
                    {
                        string relationShipId = userman.GetRelationshipTypeByName(sessionId, personAssignments.GetRelationship(userIdentifier)).RelationShipTypeId;
                        UsersRelationship[] relationships = userman.GetUserRelatedUsers(sessionId, user.UserID, relationShipId);
                        if (relationships != null && relationships.Length > 0)
                        {
                            foreach (UsersRelationship relationship in relationships)
                            {
                                if (!alreadyRelatedItems.Contains(relationship.RelatesToUserID))
                                {
                                    // A fresh TaskAssignment with its own ID is built for every
                                    // related user, so entries in the list never share an object.
                                    usersTaskAssignment = new TaskAssignment();
                                    usersTaskAssignment.TaskAssignmentID = GuidUtil.SequentialGuid().ToString();
                                    if (personAssignments.GetStartDate(userIdentifier) != null)
                                        usersTaskAssignment.AssignFromDate = personAssignments.GetStartDate(userIdentifier).ComputeDateTime(data);
                                    if (personAssignments.GetEndDate(userIdentifier) != null)
                                        usersTaskAssignment.AssignToDate = personAssignments.GetEndDate(userIdentifier).ComputeDateTime(data);

                                    UserInfo userInfo = userman.GetUserInfoByID(sessionId, relationship.RelatesToUserID);
                                    usersTaskAssignment.ReferenceID = relationship.RelatesToUserID;
                                    usersTaskAssignment.ReferenceName = userInfo.PrimaryEmail;
                                    usersTaskAssignment.ReferenceType = PermissionType.User;
                                    taskAssignments.Add(usersTaskAssignment);


                                    alreadyRelatedItems.Add(relationship.RelatesToUserID);
                                }
                            }
                        }
                        else
                        {
                            // No related users is only a warning; the loop moves on without
                            // assigning anything for this entry.
                            log.LogWarn(null, "Assignment Error, Relationship '" + personAssignments.GetRelationship(userIdentifier) + "' Not found for the user [" + userIdentifier + "]");
                        }

                    }
                    catch (Exception e)
                    {
                        // Any error in this branch is logged by message and swallowed; assignments
                        // already added for this entry stay in the list and the loop continues.
                        log.LogError(null, e.Message);
                    }

                }
                else
                {
                    // Without a relationship the person is assigned directly; an email with no
                    // matching user gives null and is skipped without a log entry.
                    if (user != null)
                    {
                        if (!alreadyRelatedItems.Contains(user.UserID))
                        {
                            if (personAssignments.GetStartDate(userIdentifier) != null)
                                usersTaskAssignment.AssignFromDate = personAssignments.GetStartDate(userIdentifier).ComputeDateTime(data);
                            if (personAssignments.GetEndDate(userIdentifier) != null)
                                usersTaskAssignment.AssignToDate = personAssignments.GetEndDate(userIdentifier).ComputeDateTime(data);
                            usersTaskAssignment.ReferenceType = PermissionType.User;
                            usersTaskAssignment.ReferenceID = user.UserID;
                            usersTaskAssignment.ReferenceName = user.PrimaryEmail;

                            taskAssignments.Add(usersTaskAssignment);
                            alreadyRelatedItems.Add(user.UserID);
                        }
                    }
                }
            }

            // Group entries with a relationship expand to individual users via the group's
            // members; entries without one assign the group itself.
            string[] groupNames = groupAssignments.GetAssignments(data);
            for (int i = 0; i < groupNames.Length; i++)
            {
                string groupName = groupNames[i];
                Group group = userman.GetGroupByName(sessionId, groupName);

                TaskAssignment usersTaskAssignment = new TaskAssignment();
                if (groupAssignments.GetRelationship(groupName) != null)
                {
                    try
                    {
                        string relationShipId = userman.GetRelationshipTypeByName(sessionId, groupAssignments.GetRelationship(groupName)).RelationShipTypeId;
                        // The lookup uses group.GroupName from the earlier GetGroupByName call, so
                        // it depends on that call having found the group.
                        UserGroup[] relationships = userman.GetUserGroupsByGroupName(sessionId, group.GroupName, relationShipId);
                        if (relationships != null && relationships.Length > 0)
                        {
                            foreach (UserGroup relationship in relationships)
                            {
                                if (!alreadyRelatedItems.Contains(relationship.UserID))
                                {
                                    usersTaskAssignment = new TaskAssignment();
                                    if (groupAssignments.GetStartDate(groupName) != null)
                                        usersTaskAssignment.AssignFromDate = groupAssignments.GetStartDate(groupName).ComputeDateTime(data);
                                    if (groupAssignments.GetEndDate(groupName) != null)
                                        usersTaskAssignment.AssignToDate = groupAssignments.GetEndDate(groupName).ComputeDateTime(data);

                                    usersTaskAssignment.TaskAssignmentID = GuidUtil.SequentialGuid().ToString();
                                    UserInfo userInfo = userman.GetUserInfoByID(sessionId, relationship.UserID);
                                    usersTaskAssignment.ReferenceID = relationship.UserID;
                                    usersTaskAssignment.ReferenceName = userInfo.PrimaryEmail;
                                    usersTaskAssignment.ReferenceType = PermissionType.User;
                                    taskAssignments.Add(usersTaskAssignment);


                                    alreadyRelatedItems.Add(relationship.UserID);
                                }
                            }
                        }
                        else
                        {
                            // As for persons, an empty relationship result is logged as a warning
                            // and yields no assignment.
                            log.LogWarn(null, "Assignment Error, Relationship '" + groupAssignments.GetRelationship(groupName) + "' Not found for the Group [" + groupName + "]");
                        }

                    }
                    catch (Exception e)
                    {
                        log.LogError(null, e.Message);
                    }

                }
                else
                {
                    // The group-level assignment uses PermissionType.Group with the group's ID and
                    // name, and is neither checked against nor added to the shared user list.
                    if (group != null)
                    {
                        if (groupAssignments.GetStartDate(groupName) != null)
                            usersTaskAssignment.AssignFromDate = groupAssignments.GetStartDate(groupName).ComputeDateTime(data);
                        if (groupAssignments.GetEndDate(groupName) != null)
                            usersTaskAssignment.AssignToDate = groupAssignments.GetEndDate(groupName).ComputeDateTime(data);
                        usersTaskAssignment.ReferenceType = PermissionType.Group;
                        usersTaskAssignment.ReferenceID = group.GroupID;
                        usersTaskAssignment.ReferenceName = group.GroupName;

                        taskAssignments.Add(usersTaskAssignment);
                    }
                }
            }

            // Permission entries follow the same pattern: with a relationship they expand to users
            // holding the permission under that relationship type, otherwise the permission itself
            // is assigned.
            string[] permissionNames = permissionAssignments.GetAssignments(data);
            for (int i = 0; i < permissionNames.Length; i++)
            {
                string permissionName = permissionNames[i];
                TaskAssignment usersTaskAssignment = new TaskAssignment();
                Permission permission = userman.GetPermissionByName(sessionId, permissionName);
                if (permissionAssignments.GetRelationship(permissionName) != null)
                {
                    try
                    {
                        string relationShipId = userman.GetRelationshipTypeByName(sessionId, permissionAssignments.GetRelationship(permissionName)).RelationShipTypeId;
                        // permission.PermissionID comes from the earlier GetPermissionByName call;
                        // any exception from this chain lands in the catch below.
                        UserPermission[] relationships = userman.GetUserPermissionByPermissionIDAndRelationshipTypeID(sessionId, permission.PermissionID, relationShipId);
                        if (relationships != null && relationships.Length > 0)
                        {
                            foreach (UserPermission relationship in relationships)
                            {
                                if (!alreadyRelatedItems.Contains(relationship.UserID))
                                {
                                    usersTaskAssignment = new TaskAssignment();
                                    if (permissionAssignments.GetStartDate(permissionName) != null)
                                        usersTaskAssignment.AssignFromDate = permissionAssignments.GetStartDate(permissionName).ComputeDateTime(data);
                                    if (permissionAssignments.GetEndDate(permissionName) != null)
                                        usersTaskAssignment.AssignToDate = permissionAssignments.GetEndDate(permissionName).ComputeDateTime(data);

                                    usersTaskAssignment.TaskAssignmentID = GuidUtil.SequentialGuid().ToString();
                                    UserInfo userInfo = userman.GetUserInfoByID(sessionId, relationship.UserID);
                                    usersTaskAssignment.ReferenceID = relationship.UserID;
                                    usersTaskAssignment.ReferenceName = userInfo.PrimaryEmail;
                                    usersTaskAssignment.ReferenceType = PermissionType.User;
                                    taskAssignments.Add(usersTaskAssignment);

                                    alreadyRelatedItems.Add(relationship.UserID);
                                }
                            }
                        }
                        else
                        {
                            log.LogWarn(null, "Assignment Error, Relationship '" + permissionAssignments.GetRelationship(permissionName) + "' Not found for the Permission [" + permissionName + "]");
                        }

                    }
                    catch (Exception e)
                    {
                        log.LogError(null, e.Message);
                    }

                }
                else
                {
                    // The permission-level assignment uses PermissionType.Permission and, like
                    // group assignments, bypasses the shared user list.
                    if (permission != null)
                    {
                        usersTaskAssignment.ReferenceType = PermissionType.Permission;
                        usersTaskAssignment.ReferenceID = permission.PermissionID;
                        usersTaskAssignment.ReferenceName = permission.Name;
                        if (permissionAssignments.GetStartDate(permissionName) != null)
                            usersTaskAssignment.AssignFromDate = permissionAssignments.GetStartDate(permissionName).ComputeDateTime(data);
                        if (permissionAssignments.GetEndDate(permissionName) != null)
                            usersTaskAssignment.AssignToDate = permissionAssignments.GetEndDate(permissionName).ComputeDateTime(data);

                        taskAssignments.Add(usersTaskAssignment);
                    }
                }
            }

            // Org-unit entries are identified by path; with a relationship they expand to users
            // linked to the unit, otherwise the unit itself is assigned.
            string[] orgUnitPaths = orgUnitAssignments.GetAssignments(data);
            for (int i = 0; i < orgUnitPaths.Length; i++)
            {
                string orgUnitPath = orgUnitPaths[i];
                TaskAssignment usersTaskAssignment = new TaskAssignment();
                OrganizationUnit orgUnit = userman.GetOrganizationUnitByPath(sessionId, orgUnitPath);
                if (orgUnitAssignments.GetRelationship(orgUnitPath) != null)
                {
                    try
                    {
                        string relationShipId = userman.GetRelationshipTypeByName(sessionId, orgUnitAssignments.GetRelationship(orgUnitPath)).RelationShipTypeId;
                        UserOrganizationUnit[] relationships = userman.GetUserOrganizationUnitsByOrganizationUnitIDAndRelationshipTypeID(sessionId, orgUnit.OrganizationUnitID, relationShipId);
                        if (relationships != null && relationships.Length > 0)
                        {
                            foreach (UserOrganizationUnit relationship in relationships)
                            {
                                if (!alreadyRelatedItems.Contains(relationship.UserID))
                                {
                                    usersTaskAssignment = new TaskAssignment();
                                    if (orgUnitAssignments.GetStartDate(orgUnitPath) != null)
                                        usersTaskAssignment.AssignFromDate = orgUnitAssignments.GetStartDate(orgUnitPath).ComputeDateTime(data);
                                    if (orgUnitAssignments.GetEndDate(orgUnitPath) != null)
                                        usersTaskAssignment.AssignToDate = orgUnitAssignments.GetEndDate(orgUnitPath).ComputeDateTime(data);

                                    usersTaskAssignment.TaskAssignmentID = GuidUtil.SequentialGuid().ToString();
                                    UserInfo userInfo = userman.GetUserInfoByID(sessionId, relationship.UserID);
                                    usersTaskAssignment.ReferenceID = relationship.UserID;
                                    usersTaskAssignment.ReferenceName = userInfo.PrimaryEmail;
                                    usersTaskAssignment.ReferenceType = PermissionType.User;
                                    taskAssignments.Add(usersTaskAssignment);


                                    alreadyRelatedItems.Add(relationship.UserID);
                                }
                            }
                        }
                        else
                        {
                            log.LogWarn(null, "Assignment Error, Relationship '" + orgUnitAssignments.GetRelationship(orgUnitPath) + "' Not found for the Organization [" + orgUnitPath + "]");
                        }

                    }
                    catch (Exception e)
                    {
                        log.LogError(null, e.Message);
                    }

                }
                else
                {
                    // The unit-level assignment uses PermissionType.OrganizationUnit with the
                    // unit's ID and path, and does not touch the shared user list.
                    if (orgUnit != null)
                    {
                        if (orgUnitAssignments.GetStartDate(orgUnitPath) != null)
                            usersTaskAssignment.AssignFromDate = orgUnitAssignments.GetStartDate(orgUnitPath).ComputeDateTime(data);
                        if (orgUnitAssignments.GetEndDate(orgUnitPath) != null)
                            usersTaskAssignment.AssignToDate = orgUnitAssignments.GetEndDate(orgUnitPath).ComputeDateTime(data);
                        usersTaskAssignment.ReferenceType = PermissionType.OrganizationUnit;
                        usersTaskAssignment.ReferenceID = orgUnit.OrganizationUnitID;
                        usersTaskAssignment.ReferenceName = orgUnit.Path;

                        taskAssignments.Add(usersTaskAssignment);
                    }
                }
            }


            // The result variable is written only after AddTask returns, so a failed submission
            // leaves it untouched.
            try
            {
                // Sends the task, its zero or one responses and all collected assignments, with no
                // attribute values; BadAssignmentOption.FailWithError asks the service to fail the
                // call on an assignment it cannot apply.
                GetProxy(data).AddTask(sessionId, newTask, (TaskResponse[])responsesList.ToArray(typeof(TaskResponse)), taskAssignments.ToArray(), new TaskAttributeValue[0], BadAssignmentOption.FailWithError);
                data[Result] = newTask.TaskID;

                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }

            }
            catch (Exception e)
            {

                // The whole exception text is logged as a warning and the same exception is
                // rethrown with its stack intact, so the workflow sees the failure.
                log.LogWarn(this, String.Format("Cannot create Workflow Task via Proxy: {0}", e));
                throw;
            }
        }
    }
}
