// The ServiceDesk submission services: each stores what it is sent into the data file and answers
// the new tracking id (and process id); routing answers from the rules in the data file.
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Xml;
using Brareza.ServiceDesk.Data;
using LogicBase.Components.Email;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble.ArticlesMan;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using SD.DataTypesCore.Data.Common;

namespace ServiceDeskServer
{
  [WebService(Namespace = "www.transparentlogic.com")]
  public class IncidentManagement : WebService
  {
    private static string[] StoreIncident(string name, string description, string priority, string source, string contact, string affected)
    {
      return DataFile.Store("incidents", "incident", "IM", "name", name, "description", description, "priority", priority, "source", source, "contact", contact, "affectedUser", affected);
    }

    private static string Email(ReportProcessContact contact)
    {
      return contact == null ? null : contact.ContactEmail;
    }

    [WebMethod]
    public TrackingIDAndProcessID SubmitIncidentAndReturnPID(ServiceDeskIncident Incident, FileDataType[] Attachments, ReportProcessContact SubmittingContact, AssignmentTarget[] SpecificAssignment, ReportProcessReference[] ProcessReferences, ReportProcessReference LocationAffected, bool StartFromAdvanced, ReportProcessContact AffectedUser)
    {
      if (Incident == null) return null;
      return TrackingIDAndProcessID.Of(StoreIncident(Incident.IncidentName, Incident.IncidentDescription, Incident.Priority, "Submit", Email(SubmittingContact), Email(AffectedUser)));
    }

    [WebMethod]
    public TrackingIDAndProcessID CreateIncidentAdvancedAndReturnPID(ServiceDeskIncident IncidentToCreate, AssignmentTarget[] SpecificAssignments, ReportProcessContact PrimaryContact, ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, ReportProcessReference[] References, string[] RelevantArticleIDs, FileDataType[] Attachments, string[] ClassicClassificationCategory, BusinessServiceSearchResult[] BusinessService, ReportProcessReference Location)
    {
      if (IncidentToCreate == null) return null;
      return TrackingIDAndProcessID.Of(StoreIncident(IncidentToCreate.IncidentName, IncidentToCreate.IncidentDescription, IncidentToCreate.Priority, "Advanced", Email(PrimaryContact), null));
    }

    [WebMethod]
    public string CreateIncidentSimple(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail)
    {
      if (string.IsNullOrEmpty(IncidentName)) return null;
      return StoreIncident(IncidentName, IncidentDescription, null, "Simple", ContactEmail, AffectedUserEmail)[0];
    }

    /// <summary>A new incident from a stored one (by its process id); nothing where none is.</summary>
    [WebMethod]
    public string CreateIncidentFromID(string ProcessID, ReportProcessContact SubmittingContact, ReportProcessContact AffectedUser)
    {
      XmlElement from = DataFile.Find("incidents", "processId", ProcessID);
      if (from == null) return null;
      return StoreIncident(from.GetAttribute("name"), from.GetAttribute("description"), from.GetAttribute("priority"), "FromID " + ProcessID, Email(SubmittingContact), Email(AffectedUser))[0];
    }
  }

  [WebService(Namespace = "www.transparentlogic.com")]
  public class ChangeManagement : WebService
  {
    private static string[] StoreChange(ChangeRequest change, string source)
    {
      return DataFile.Store("changes", "change", "CM", "title", change.ChangeTitle, "description", change.ChangeDescription, "urgency", change.Urgency, "source", source);
    }

    [WebMethod]
    public TrackingIDAndProcessID SubmitChangeTicketAndReturnPID(ChangeRequest NewChangeRequest, FileDataType[] AttachedFiles)
    {
      return NewChangeRequest == null ? null : TrackingIDAndProcessID.Of(StoreChange(NewChangeRequest, "Submit"));
    }

    [WebMethod]
    public TrackingIDAndProcessID CloneChangeAndReturnPID(bool SkipStepScheduling, bool SkipStepPlanning, bool SkipStepRiskAssessment, ChangeRequest NewChangeRequest, FileDataType[] AttachedFiles, bool CopyAssetsFromOldRFC, ReportProcessReference[] AssetsToAddToThisRFC, bool SkipStepCMApproval, bool SkipStepCABApproval)
    {
      return NewChangeRequest == null ? null : TrackingIDAndProcessID.Of(StoreChange(NewChangeRequest, "Clone of " + NewChangeRequest.TrackingID));
    }
  }

  [WebService(Namespace = "www.transparentlogic.com")]
  public class ProblemManagement : WebService
  {
    [WebMethod]
    public TrackingIDAndProcessID SubmitNewProblemAndReturnPID(ProblemTicket Problem, ReportProcessContact[] ProcessContacts)
    {
      if (Problem == null) return null;
      return TrackingIDAndProcessID.Of(DataFile.Store("problems", "problem", "PM", "title", Problem.Title, "description", Problem.Description,
        "contacts", ProcessContacts == null ? null : ProcessContacts.Length.ToString()));
    }
  }

  /// <summary>Assignment and escalation: the targets of the first rule that matches the incident's priority and category.</summary>
  [WebService(Namespace = "www.transparentlogic.com")]
  public class Routing : WebService
  {
    private static AssignmentTarget[] Targets(string kind, ServiceDeskIncident incident)
    {
      if (incident == null) return null;
      foreach (XmlElement rule in DataFile.Rows("routing"))
      {
        if (rule.GetAttribute("kind") != kind) continue;
        if (rule.HasAttribute("priority") && rule.GetAttribute("priority") != incident.Priority) continue;
        if (rule.HasAttribute("category") && rule.GetAttribute("category") != incident.Classification_Category_01) continue;
        List<AssignmentTarget> targets = new List<AssignmentTarget>();
        foreach (XmlElement t in rule.SelectNodes("target"))
          targets.Add(new AssignmentTarget { TargetId = t.GetAttribute("id"), TargetName = t.GetAttribute("name"), DisplayName = t.GetAttribute("name"),
            AssignmentType = (AssignmentType)Enum.Parse(typeof(AssignmentType), t.GetAttribute("type")) });
        return targets.ToArray();
      }
      return null;
    }

    [WebMethod]
    public AssignmentTarget[] DetermineAssignment(ServiceDeskIncident Incident) { return Targets("assignment", Incident); }

    [WebMethod]
    public AssignmentTarget[] DetermineEscalation(ServiceDeskIncident Incident) { return Targets("escalation", Incident); }
  }

  /// <summary>An inbound e-mail becomes an incident (subject, body, sender).</summary>
  [WebService(Namespace = "www.transparentlogic.com")]
  public class InboundMailManagement : WebService
  {
    [WebMethod]
    public string ProcessInboundEmail(EmailDataType EmailMessage)
    {
      if (EmailMessage == null || string.IsNullOrEmpty(EmailMessage.Subject)) return null;
      return DataFile.Store("incidents", "incident", "IM", "name", EmailMessage.Subject, "description", EmailMessage.Body, "source", "Email", "contact", EmailMessage.From)[0];
    }
  }

  [WebService(Namespace = "www.transparentlogic.com")]
  public class KnowledgeBase : WebService
  {
    [WebMethod]
    public string Execute(string Title, string Source, string ReferenceType, string Submitter, string BodyText, string ReferenceID, string TaskID)
    {
      if (string.IsNullOrEmpty(Title)) return null;
      return DataFile.Store("knowledgeBase", "request", "KB", "title", Title, "source", Source, "referenceType", ReferenceType, "submitter", Submitter,
        "body", BodyText, "referenceId", ReferenceID, "taskId", TaskID)[0];
    }

    /// <summary>The process id of a stored request, or nothing.</summary>
    [WebMethod]
    public string get_Global_ReportProcessID(string workflowTrackingId)
    {
      XmlElement request = DataFile.Find("knowledgeBase", "id", workflowTrackingId);
      return request == null ? null : request.GetAttribute("processId");
    }
  }

  [WebService(Namespace = "www.transparentlogic.com")]
  public class ChatTask : WebService
  {
    [WebMethod]
    public string CreateChatTask(string ChatRoom, string ChatURL, string InvitedParticipant, string Requester)
    {
      if (string.IsNullOrEmpty(ChatRoom)) return null;
      return DataFile.Store("chatTasks", "task", "CHAT", "room", ChatRoom, "url", ChatURL, "invited", InvitedParticipant, "requester", Requester)[0];
    }
  }

  /// <summary>Watches a ticket migrated from another system: stores it the first time, and answers
  /// "Closed" once the stored ticket's status is one of the close codes (comma-separated), else "Open".</summary>
  [WebService(Namespace = "www.transparentlogic.com")]
  public class MonitorMigratedIncidents : WebService
  {
    [WebMethod]
    public string Execute(MigratedServiceDeskIncident MigratedTicket, string NSAddress, bool NSUseHTTPS, string NSUserName, string NSPassword, string NSDomain, string CloseCodes)
    {
      if (MigratedTicket == null || string.IsNullOrEmpty(MigratedTicket.TicketId)) return null;
      XmlElement stored = DataFile.Find("migratedIncidents", "ticketId", MigratedTicket.TicketId);
      string status = stored != null ? stored.GetAttribute("status") : MigratedTicket.Status;
      if (stored == null)
        DataFile.Store("migratedIncidents", "ticket", "MIG", "ticketId", MigratedTicket.TicketId, "title", MigratedTicket.Title, "status", status, "server", NSAddress);
      foreach (string code in (CloseCodes ?? "").Split(','))
        if (code.Trim().Length > 0 && string.Equals(code.Trim(), status, StringComparison.OrdinalIgnoreCase)) return "Closed";
      return "Open";
    }
  }

  /// <summary>The platform's Articles service: the blog categories.</summary>
  [WebService(Namespace = "www.transparentlogic.com")]
  public class Articles : WebService
  {
    [WebMethod]
    public BlogCategory[] GetAllArticleCategories(string sessionID)
    {
      List<BlogCategory> categories = new List<BlogCategory>();
      foreach (XmlElement r in DataFile.Rows("articleCategories"))
        categories.Add(new BlogCategory { CategoryID = r.GetAttribute("id"), Name = r.GetAttribute("name") });
      return categories.ToArray();
    }
  }

  /// <summary>A caller's callback service: records an incident's close; refuses an unknown incident.</summary>
  [WebService(Namespace = "http://tempuri.org/")]
  public class IncidentCallback : WebService
  {
    [WebMethod]
    public void IncidentClosed(string incid, string close, string refid)
    {
      if (DataFile.Find("incidents", "id", incid) == null) throw new ArgumentException("Unknown incident " + incid);
      DataFile.Store("callbacks", "closed", "CB", "incident", incid, "closeCode", close, "reference", refid);
    }
  }
}
