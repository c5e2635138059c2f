/*
 * Defines serializable messages for syncing users and groups: an empty base type with one subclass
 * per operation, each holding only the payload that operation needs. Add and update messages carry
 * whole user or group objects, while removals and membership changes carry string IDs. Each
 * message type has a matching handler in PMSyncMessageDataHandler.cs.
 */
using System;

namespace SD.DataTypesCore.Data.ADSync
{
	/// <summary>
	/// [Serializable] appears on the base and on every subclass because the attribute is not
	/// inherited; a subclass without it could not be serialized by the runtime serializers.
	/// </summary>
	[Serializable]
	public class PMSyncMessage
	{
		public PMSyncMessage()
		{
		}
	}

  [Serializable]
  public class AddUser : PMSyncMessage
  {
    /// <summary>
    /// Bundles the user and a string array of groups in one PMUserGroupData, so a single message
    /// carries both.
    /// </summary>
    private PMUserGroupData userData;

    public PMUserGroupData UserData
    {
      get { return userData; }
      set { userData = value; }
    }
  }

  [Serializable]
  public class AddGroup : PMSyncMessage
  {
    private LogicBase.Core.Ensemble.UserMan.Group groupToAdd;

    public LogicBase.Core.Ensemble.UserMan.Group GroupToAdd
    {
      get { return groupToAdd; }
      set { groupToAdd = value; }
    }
  }

  [Serializable]
  public class RemoveUser : PMSyncMessage
  {
    private string userID;

    public string UserID
    {
      get { return userID; }
      set { userID = value; }
    }
  }

  [Serializable]
  public class ModifyGroupMemberships : PMSyncMessage
  {
    /// <summary>
    /// A new instance has both IDs null; UserIDs must be assigned before anything iterates it.
    /// </summary>
    private string groupID;
    private string[] userIDs;

    public string GroupID
    {
      get { return groupID; }
      set { groupID = value; }
    }

    public string[] UserIDs
    {
      get { return userIDs; }
      set { userIDs = value; }
    }
  }

  [Serializable]
  public class RemoveGroup : PMSyncMessage
  {
    private string groupID;

    public string GroupID
    {
      get { return groupID; }
      set { groupID = value; }
    }
  }

  [Serializable]
  public class UpdateUser : PMSyncMessage
  {
    private LogicBase.Core.Ensemble.UserMan.UserInfo userData;

    public LogicBase.Core.Ensemble.UserMan.UserInfo UserData
    {
      get { return userData; }
      set { userData = value; }
    }
  }
}
