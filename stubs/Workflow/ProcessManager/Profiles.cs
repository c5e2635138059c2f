// Stand-in for the Workflow platform (host): the Process Manager's profiles. A profile definition
// names the fields of a profile; a profile holds a value for each. Both are kept in
// ProcessManager.xml (see Store.cs).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LogicBase.Core.Ensemble;

namespace LogicBase.Core.Ensemble.Profile
{
  public class ProfileDefinition
  {
    public string ProfileDefinitionID { get; set; }
    public string Name { get; set; }
    public string[] Fields { get; set; }
    /// <summary>The web service generated for the definition, and how often it was generated.</summary>
    public string ServiceUrl { get; set; }
    public int ServiceVersion { get; set; }
  }

  public class ProfileValue
  {
    public string Field { get; set; }
    public string Value { get; set; }
  }

  public class ProfileRecord
  {
    public string ProfileID { get; set; }
    public string ProfileDefinitionID { get; set; }
    public ProfileValue[] Values { get; set; }
  }

  /// <summary>The profile web service. Each call takes a session the store knows; an unknown profile or definition fails.</summary>
  public class ProfileService : ProcessManagerProxy
  {
    /// <summary>Brings the profile's values in line with its definition: one value a field, in the definition's order, an empty one where the field had none, none for a field the definition no longer has.</summary>
    public void FixProfileValues(string sessionId, string profileId)
    {
      ProcessManagerStore.Change(sessionId, s =>
      {
        ProfileRecord profile = s.Profiles.Find(p => p.ProfileID == profileId);
        if (profile == null) throw new ArgumentException("No profile '" + profileId + "'");
        ProfileDefinition definition = Definition(s, profile.ProfileDefinitionID);
        List<ProfileValue> values = new List<ProfileValue>();
        foreach (string field in definition.Fields ?? new string[0])
        {
          ProfileValue value = Array.Find(profile.Values ?? new ProfileValue[0], v => v.Field == field);
          values.Add(value ?? new ProfileValue { Field = field, Value = string.Empty });
        }
        profile.Values = values.ToArray();
        return profile;
      });
    }

    /// <summary>Generates the web service of the definition, beside this service: ServiceUrl, and ServiceVersion counts one more.</summary>
    public void GenerateService(string sessionId, string profileDefinitionId)
    {
      ProcessManagerStore.Change(sessionId, s =>
      {
        ProfileDefinition definition = Definition(s, profileDefinitionId);
        definition.ServiceUrl = Url.Substring(0, Url.LastIndexOf('/') + 1) + Regex.Replace(definition.Name, "[^A-Za-z0-9]", string.Empty) + ".asmx";
        definition.ServiceVersion++;
        return definition;
      });
    }

    public ProfileDefinition GetProfileDefinition(string sessionId, string profileDefinitionId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.ProfileDefinitions.Find(d => d.ProfileDefinitionID == profileDefinitionId));
    }

    public ProfileRecord GetProfile(string sessionId, string profileId)
    {
      return ProcessManagerStore.Read(sessionId, s => s.Profiles.Find(p => p.ProfileID == profileId));
    }

    private static ProfileDefinition Definition(ProcessManagerStore s, string id)
    {
      ProfileDefinition definition = s.ProfileDefinitions.Find(d => d.ProfileDefinitionID == id);
      if (definition == null) throw new ArgumentException("No profile definition '" + id + "'");
      return definition;
    }
  }
}
