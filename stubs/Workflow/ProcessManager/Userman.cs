// Stand-in for the Workflow platform (host): the Process Manager's user management (the Userman
// web service), over the users, groups, permissions, organisation units and the links between
// them that ProcessManager.xml in the host's data folder holds (see Store.cs).
using System;
using System.Collections.Generic;
using LogicBase.Core.Ensemble;

namespace LogicBase.Core.Ensemble.UserMan
{
  public class Permission
  {
    public string PermissionID { get; set; }
    public string Name { get; set; }
  }

  public class OrganizationUnit
  {
    public string OrganizationUnitID { get; set; }
    public string Path { get; set; }
  }

  public class RelationshipType
  {
    public string RelationShipTypeId { get; set; }
    public string Name { get; set; }
  }

  public class UsersRelationship
  {
    public string UserID { get; set; }
    public string RelatesToUserID { get; set; }
  }

  public class UserGroup
  {
    public string UserID { get; set; }
    public string GroupID { get; set; }
  }

  public class UserPermission
  {
    public string UserID { get; set; }
    public string PermissionID { get; set; }
  }

  public class UserOrganizationUnit
  {
    public string UserID { get; set; }
    public string OrganizationUnitID { get; set; }
  }

  /// <summary>The Userman web service. Each call takes a session the store knows; a lookup that finds nothing answers null.</summary>
  public class Userman : ProcessManagerProxy
  {
    public UserInfo GetUserInfoByEmail(string sessionId, string email)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Users.Find(u => string.Equals(u.PrimaryEmail, email, StringComparison.OrdinalIgnoreCase)));
    }

    public UserInfo GetUserInfoByID(string sessionId, string userId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Users.Find(u => u.UserID == userId));
    }

    public Group GetGroupByName(string sessionId, string name)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Groups.Find(g => g.GroupName == name));
    }

    public Permission GetPermissionByName(string sessionId, string name)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Permissions.Find(p => p.Name == name));
    }

    public OrganizationUnit GetOrganizationUnitByPath(string sessionId, string path)
    {
      return ProcessManagerStore.Read(sessionId, s => s.OrganizationUnits.Find(o => o.Path == path));
    }

    public RelationshipType GetRelationshipTypeByName(string sessionId, string name)
    {
      return ProcessManagerStore.Read(sessionId, s => s.RelationshipTypes.Find(r => r.Name == name));
    }

    /// <summary>The users that <paramref name="userId"/> relates to by the relationship type.</summary>
    public UsersRelationship[] GetUserRelatedUsers(string sessionId, string userId, string relationshipTypeId)
    {
      return Links(sessionId, l => l.From == userId, relationshipTypeId, (s, l) => s.Users.Exists(u => u.UserID == l.To))
        .ConvertAll(l => new UsersRelationship { UserID = l.From, RelatesToUserID = l.To }).ToArray();
    }

    /// <summary>The users linked to the group by the relationship type.</summary>
    public UserGroup[] GetUserGroupsByGroupName(string sessionId, string groupName, string relationshipTypeId)
    {
      Group group = GetGroupByName(sessionId, groupName);
      if (group == null) return new UserGroup[0];
      return Links(sessionId, l => l.To == group.GroupID, relationshipTypeId, null)
        .ConvertAll(l => new UserGroup { UserID = l.From, GroupID = l.To }).ToArray();
    }

    public UserPermission[] GetUserPermissionByPermissionIDAndRelationshipTypeID(string sessionId, string permissionId, string relationshipTypeId)
    {
      return Links(sessionId, l => l.To == permissionId, relationshipTypeId, null)
        .ConvertAll(l => new UserPermission { UserID = l.From, PermissionID = l.To }).ToArray();
    }

    public UserOrganizationUnit[] GetUserOrganizationUnitsByOrganizationUnitIDAndRelationshipTypeID(string sessionId, string organizationUnitId, string relationshipTypeId)
    {
      return Links(sessionId, l => l.To == organizationUnitId, relationshipTypeId, null)
        .ConvertAll(l => new UserOrganizationUnit { UserID = l.From, OrganizationUnitID = l.To }).ToArray();
    }

    /// <summary>Gives the group the named permissions (once each); an unknown group or permission fails.</summary>
    public void AddPermissionsToGroup(string sessionId, string[] permissionNames, string groupName)
    {
      ProcessManagerStore.Change(sessionId, s =>
      {
        Group group = s.Groups.Find(g => g.GroupName == groupName);
        if (group == null) throw new ArgumentException("No group '" + groupName + "'");
        foreach (string name in permissionNames)
        {
          Permission permission = s.Permissions.Find(p => p.Name == name);
          if (permission == null) throw new ArgumentException("No permission '" + name + "'");
          if (!s.Links.Exists(l => l.From == group.GroupID && l.To == permission.PermissionID))
            s.Links.Add(new Link { From = group.GroupID, To = permission.PermissionID });
        }
        return permissionNames.Length;
      });
    }

    /// <summary>The permissions the group has.</summary>
    public Permission[] GetGroupPermissions(string sessionId, string groupName)
    {
      return ProcessManagerStore.Read(sessionId, s =>
      {
        Group group = s.Groups.Find(g => g.GroupName == groupName);
        return s.Permissions.FindAll(p => group != null && s.Links.Exists(l => l.From == group.GroupID && l.To == p.PermissionID)).ToArray();
      });
    }

    private static List<Link> Links(string sessionId, Predicate<Link> match, string relationshipTypeId, Func<ProcessManagerStore, Link, bool> also)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Links.FindAll(l => match(l) && l.RelationshipTypeID == relationshipTypeId && (also == null || also(s, l))));
    }
  }
}
