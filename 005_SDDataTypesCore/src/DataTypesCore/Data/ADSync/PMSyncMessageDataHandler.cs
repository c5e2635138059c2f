/*
 * Supplies one AbstractDataHandler per sync message type, and each handler follows the same
 * pattern. DataType names the message class. CreateNew returns either a fresh instance or a
 * zero-length array of it. CanConvertFrom refuses every source type. The handlers hold no fields,
 * so the order in which their members are called does not matter.
 */
using System;

using LogicBase.Core.Data;
using LogicBase.Core;

namespace SD.DataTypesCore.Data.ADSync
{
  /// <summary>
  /// The array flag picks the shape: true gives an AddUser[] with Length 0, and false gives a new
  /// AddUser whose UserData is still null.
  /// </summary>
  public class AddUserDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new AddUser[0];
      else
        return new AddUser();
    }

    public override Type DataType
    {
      get
      {
        return typeof(AddUser);
      }
    }

    /// <summary>
    /// Returns false for any type, so this handler declares no conversion into AddUser.
    /// </summary>
    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }

  /// <summary>
  /// Same pattern for RemoveUser; a new instance has a null UserID until one is set.
  /// </summary>
  public class RemoveUserDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new RemoveUser[0];
      else
        return new RemoveUser();
    }

    public override Type DataType
    {
      get
      {
        return typeof(RemoveUser);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }

  /// <summary>
  /// Same pattern for AddGroup; GroupToAdd starts null.
  /// </summary>
  public class AddGroupDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new AddGroup[0];
      else
        return new AddGroup();
    }

    public override Type DataType
    {
      get
      {
        return typeof(AddGroup);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }

  /// <summary>
  /// Same pattern for RemoveGroup; GroupID starts null.
  /// </summary>
  public class RemoveGroupDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new RemoveGroup[0];
      else
        return new RemoveGroup();
    }

    public override Type DataType
    {
      get
      {
        return typeof(RemoveGroup);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }

	/// <summary>
	/// Same pattern for ModifyGroupMemberships; the array branch yields a ModifyGroupMemberships[]
	/// of length 0.
	/// </summary>
	public class ModifyGroupMembershipsDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		public override object CreateNew(bool array)
		{
			if(array)
				return new ModifyGroupMemberships[0];
			else
				return new ModifyGroupMemberships();
		}

		public override Type DataType
		{
			get
			{
				return typeof(ModifyGroupMemberships);
			}
		}

		protected override bool CanConvertFrom(Type type)
		{
			return false;
		}
	}

  public class PMSyncMessageDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new AddUser[0];
      else
        return new AddUser();
    }

    /// <summary>
    /// DataType reports the base PMSyncMessage rather than any one subclass.
    /// </summary>
    public override Type DataType
    {
      get
      {
        return typeof(PMSyncMessage);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }

  /// <summary>
  /// Same pattern for UpdateUser; UserData starts null on a new instance.
  /// </summary>
  public class UpdateUserDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new UpdateUser[0];
      else
        return new UpdateUser();
    }

    public override Type DataType
    {
      get
      {
        return typeof(UpdateUser);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }
}
