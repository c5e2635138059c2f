/*
 * Components that turn workflow data into sync request messages and put them on a message
 * exchange. SendSyncRequestComponent fixes the sequence in Run. The subclass builds a
 * PMSyncMessage through CreateMessage, the exchange is resolved from the inherited Exchange
 * property, and the request is wrapped in a Message and put on it. Each subclass only reads its
 * inputs from the process data into one request type: adding a user with group names, updating a
 * user, adding a group, removing a user or group by ID, or setting a group's member user IDs. Each
 * one saves its inputs under its own stream keys after the base class's.
 */
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Components.Default;
using LogicBase.Core.Messaging;
using LogicBase.Components.Utility.Logging;
using SD.DataTypesCore.Data.ADSync;
using LogicBase.Core.Ensemble.UserMan;

namespace SD.Components.ExchangeComponents.PMSync
{
    public abstract class SendSyncRequestComponent : BaseSyncRequestComponent
    {
        /// <summary>
        /// The message is created before the exchange is looked up, so a failure while reading
        /// inputs stops the run before any exchange is resolved.
        /// </summary>
        public override void Run(IData data)
        {
            // The debug setting is read once, so the string formatting below is skipped when debug
            // logging is off.
            bool logging = LOG.IsDebugEnabled;
            if (logging) LOG.LogDebug(this, "Preparing message to send to exchange.");
            PMSyncMessage mess = this.CreateMessage(data);
            // Logs the concrete request type, which shows which subclass built the message.
            if (logging) LOG.LogDebug(this, string.Format("Message created, type = {0}", mess.GetType()));
            IMessageExchange ex = this.GetExchange(data);
            if (logging) LOG.LogDebug(this, string.Format("Message exchange found = {0}", ex));
            // Nothing is returned, and the component finishes once the message is on the exchange.
            ex.Put(new Message(mess));
        }

        /// <summary>
        /// Each subclass implements this to read its configured inputs from the process data. The
        /// returned request becomes the payload of the message that Run sends.
        /// </summary>
        protected abstract PMSyncMessage CreateMessage(IData data);
    }

    #region Add User/Group msgs

    /// <summary>
    /// Sends an AddUser request that carries the user together with the names of the groups for
    /// that user.
    /// </summary>
    public class AddUserSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType userToAdd;
        /// <summary>
        /// Built as an array of strings and read as string[] in CreateMessage.
        /// </summary>
        ArrayBuilderDataType groupsForUser;
        
        [VariableType(typeof(UserInfo))]
        public VariableOrValueDataType UserToAdd
        {
            get { return userToAdd; }
            set { userToAdd = value; }
        }

        [VariableType(typeof(string), true)]
        public ArrayBuilderDataType GroupsForUser
        {
            get { return groupsForUser; }
            set { groupsForUser = value; }
        }
        

        protected override PMSyncMessage CreateMessage(IData data)
        {
            AddUser addUser = new AddUser();
            PMUserGroupData userGroup = new PMUserGroupData();
            // Both casts require the bound variables to hold a UserInfo and a string array.
            userGroup.User = (UserInfo)userToAdd.GetValue(data);
            userGroup.Groups = (string[])groupsForUser.GetValue(data);
            addUser.UserData = userGroup;
            
            return addUser;
        }

        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_userToAdd", userToAdd);
            // The key is "_groupsToAddToUser", not the field name, and ReadFromStream reads the
            // same key.
            info.AddValue("_groupsToAddToUser", groupsForUser);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.userToAdd = info.GetValue<VariableOrValueDataType>("_userToAdd");
            this.groupsForUser = info.GetValue<ArrayBuilderDataType>("_groupsToAddToUser");
        }

        #endregion
    }

    /// <summary>
    /// Sends an UpdateUser request holding the whole UserInfo taken from the process data.
    /// </summary>
    public class UpdateUserSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType userToUpdate;

        [VariableType(typeof(UserInfo))]
        public VariableOrValueDataType UserToUpdate
        {
            get { return userToUpdate; }
            set { userToUpdate = value; }
        }
        
        protected override PMSyncMessage CreateMessage(IData data)
        {
            UpdateUser addUser = new UpdateUser();
            UserInfo user = (UserInfo)userToUpdate.GetValue(data);
            addUser.UserData = user;
            return addUser;
        }

        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_userToUpdate", userToUpdate);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.userToUpdate = info.GetValue<VariableOrValueDataType>("_userToUpdate");
        }

        #endregion
    }

    /// <summary>
    /// Sends an AddGroup request with the Group object resolved from the process data.
    /// </summary>
    public class AddGroupSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType groupToAdd;

        [VariableType(typeof(Group))]
        public VariableOrValueDataType GroupToAdd
        {
            get { return groupToAdd; }
            set { groupToAdd = value; }
        }

        protected override PMSyncMessage CreateMessage(IData data)
        {
            AddGroup add = new AddGroup();
            Group group = (Group)groupToAdd.GetValue(data);
            add.GroupToAdd = group;
            return add;
        }


        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("groupToAdd", groupToAdd);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.groupToAdd = info.GetValue<VariableOrValueDataType>("groupToAdd");
        }

        #endregion
    }
    
    #endregion
    #region Remove User/Group messages

    /// <summary>
    /// Sends a RemoveUser request that identifies the user only by an ID string.
    /// </summary>
    public class RemoveUserSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType userIDToRemove;

        [VariableType(typeof(string))]
        public VariableOrValueDataType UserIDToRemove
        {
            get { return userIDToRemove; }
            set { userIDToRemove = value; }
        }

        protected override PMSyncMessage CreateMessage(IData data)
        {
            RemoveUser remove = new RemoveUser();
            string userID = (string)userIDToRemove.GetValue(data);
            remove.UserID = userID;
            return remove;
        }
        
        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("userIDToRemove", userIDToRemove);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.userIDToRemove = info.GetValue<VariableOrValueDataType>("userIDToRemove");
        }

        #endregion
    }

    /// <summary>
    /// Sends a RemoveGroup request that identifies the group only by an ID string.
    /// </summary>
    public class RemoveGroupSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType groupIDToRemove;

        [VariableType(typeof(string))]
        public VariableOrValueDataType GroupIDToRemove
        {
            get { return groupIDToRemove; }
            set { groupIDToRemove = value; }
        }

        protected override PMSyncMessage CreateMessage(IData data)
        {
            RemoveGroup remove = new RemoveGroup();
            string groupID = (string)groupIDToRemove.GetValue(data);
            remove.GroupID = groupID;
            return remove;
        }

        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("groupIDToRemove", groupIDToRemove);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.groupIDToRemove = info.GetValue<VariableOrValueDataType>("groupIDToRemove");
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Sends a ModifyGroupMemberships request that pairs one group ID with an array of user IDs.
    /// </summary>
    public class ModifyGroupMembershipsSyncMessage : SendSyncRequestComponent
    {
        VariableOrValueDataType groupIDToModify;
        ArrayBuilderDataType userIDsInGroup;

        [VariableType(typeof(string))]
        public VariableOrValueDataType GroupIDToModify
        {
            get { return groupIDToModify; }
            set { groupIDToModify = value; }
        }

        [VariableType(typeof(string), true)]
        public ArrayBuilderDataType UserIDsInGroup
        {
            get { return userIDsInGroup; }
            set { userIDsInGroup = value; }
        }

        protected override PMSyncMessage CreateMessage(IData data)
        {
            ModifyGroupMemberships mgm = new ModifyGroupMemberships();
            mgm.GroupID = (string)groupIDToModify.GetValue(data);
            // The array builder must yield the user IDs as a string[] for this cast.
            mgm.UserIDs = (string[])userIDsInGroup.GetValue(data);
            return mgm;
        }

        #region Reader/Writer

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("groupIDToModify", groupIDToModify);
            info.AddValue("userIDsInGroup", userIDsInGroup);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            this.groupIDToModify = info.GetValue<VariableOrValueDataType>("groupIDToModify");
            // These keys match the ones written in WriteToStream. Renaming either side loses the
            // saved inputs.
            this.userIDsInGroup = info.GetValue<ArrayBuilderDataType>("userIDsInGroup");
        }

        #endregion
    }
}
