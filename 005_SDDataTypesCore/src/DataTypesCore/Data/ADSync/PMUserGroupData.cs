/*
 * Pairs one UserInfo with a string array of groups in a serializable object. Also supplies a data
 * handler for that object, which follows the create-new or empty-array pattern used by the sync
 * message handlers.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.UserMan;

namespace SD.DataTypesCore.Data.ADSync
{
	[Serializable]
	public class PMUserGroupData
	{
    private UserInfo user;
    /// <summary>
    /// Null until set; the constructor creates no empty array, so a fresh instance has Groups equal
    /// to null.
    /// </summary>
    private string[] groups;

    public UserInfo User
    {
      get { return user; }
      set { user = value; }
    }

    public string[] Groups
    {
      get { return groups; }
      set { groups = value; }
    }

		public PMUserGroupData()
		{
		}
	}
  public class PMUserGroupDataHandler : AbstractDataHandler, IMultipleValueDataHandler
  {
    public override object CreateNew(bool array)
    {
      if(array)
        return new PMUserGroupData[0];
      else
        return new PMUserGroupData();
    }

    public override Type DataType
    {
      get
      {
        return typeof(PMUserGroupData);
      }
    }

    protected override bool CanConvertFrom(Type type)
    {
      return false;
    }
  }
}
