/*
 * Puts user and group sync messages on a message queue through the sync components, then counts,
 * reads and pops them back by message type. Component adds this instance's queue address as the
 * Exchange property of every component. Read and Count select messages through the DataType
 * property, and Read stores at most MaxCount messages in Messages, removing them only when
 * PopMessages is true. Two more tests write the exchange configuration file and delete a queued
 * remediation request by its id.
 */
using System;
using System.IO;
using Alvovio.Workflow.Runtime.Services.Common;
using LogicBase.Core.Data;
using LogicBase.Core.Ensemble.UserMan;
using LogicBase.Core.Messaging;
using LogicBase.Core.Models.Workflow;
using SD.DataTypesCore.Data.ADSync;
using SD.DataTypesCore.Data.Remediation;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>The PM sync components over a SymQ queue of the exchange, and the remediation delete.</summary>
  public class SyncTests
  {
    private const string PM = "SD.Components.ExchangeComponents.PMSync.";
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh queue name from a new
    /// GUID and starts with an empty queue.
    /// </summary>
    private readonly string queue = "lme://127.0.0.1/sync-" + Guid.NewGuid().ToString("N");

    private string Component(string type, string properties)
    {
      return "<component type=\"" + PM + type + ", SD.Components\"><property name=\"Exchange\" value=\"" + queue + "\"/>" + properties + "</component>";
    }

    private string Read(string type, bool pop)
    {
      // MaxCount caps how many messages are read, and PopMessages decides whether the messages
      // read are also removed.
      return Component("GetSyncMessasges", "<property name=\"DataType\" value=\"SD.DataTypesCore.Data.ADSync." + type + ", SD.DataTypesCore\"/>"
        + "<property name=\"MaxCount\" value=\"10\"/><property name=\"PopMessages\" value=\"" + pop + "\"/><property name=\"Result\" value=\"Messages\"/>");
    }

    private string Count(string type)
    {
      return Component("GetSyncMessasgeCount", "<property name=\"DataType\" value=\"SD.DataTypesCore.Data.ADSync." + type + ", SD.DataTypesCore\"/><property name=\"Result\" value=\"Count\"/>");
    }

    private static OrchestrationData Data()
    {
      OrchestrationData data = new OrchestrationData();
      // Ids serves both as a new user's groups and as a modified group's members, so its second
      // id, u-bob, is what the membership row looks for.
      data["Ada"] = new UserInfo { UserID = "u-ada", PrimaryEmail = "ada@example.com" };
      data["Group"] = new Group { GroupID = "g-new", GroupName = "New" };
      data["Ids"] = new[] { "u-ada", "u-bob" };
      return data;
    }

    [Theory]
    [InlineData("AddUserSyncMessage", "<property name=\"UserToAdd\" variable=\"Ada\"/><property name=\"GroupsForUser\" variable=\"Ids\"/>", "AddUser", "u-ada")]
    [InlineData("UpdateUserSyncMessage", "<property name=\"UserToUpdate\" variable=\"Ada\"/>", "UpdateUser", "ada@example.com")]
    [InlineData("RemoveUserSyncMessage", "<property name=\"UserIDToRemove\" value=\"u-old\"/>", "RemoveUser", "u-old")]
    [InlineData("AddGroupSyncMessage", "<property name=\"GroupToAdd\" variable=\"Group\"/>", "AddGroup", "g-new")]
    [InlineData("RemoveGroupSyncMessage", "<property name=\"GroupIDToRemove\" value=\"g-old\"/>", "RemoveGroup", "g-old")]
    [InlineData("ModifyGroupMembershipsSyncMessage", "<property name=\"GroupIDToModify\" value=\"g-1\"/><property name=\"UserIDsInGroup\" variable=\"Ids\"/>", "ModifyGroupMemberships", "u-bob")]
    public void QueuedMessageIsCountedAndReadBackByItsType(string sender, string properties, string type, string expected)
    {
      OrchestrationData data = Data();
      // Each sender is followed by one RemoveGroup message, so the queue holds two messages.
      // Counting by type gives 1, except for RemoveGroup, where both messages match and the count
      // is 2.
      Host.Run(data, Component(sender, properties) + Component("RemoveGroupSyncMessage", "<property name=\"GroupIDToRemove\" value=\"other\"/>"));

      Host.RunOne(data, Count(type));
      Host.RunOne(data, Read(type, false));

      Assert.Equal(type == "RemoveGroup" ? 2L : 1L, data["Count"]);
      PMSyncMessage[] messages = (PMSyncMessage[])data["Messages"];
      // Format renders the first message read as text, and the expected id or address must appear
      // in it.
      Assert.Contains(expected, WorkflowExecutionEngine.Format(messages[0]));
    }

    [Fact]
    public void PoppedMessagesLeaveTheQueue()
    {
      OrchestrationData data = Data();
      // Two removes, then a popping read, then a count: the read answers both ids in queue order,
      // and the count afterwards is 0.
      Host.Run(data, Component("RemoveUserSyncMessage", "<property name=\"UserIDToRemove\" value=\"u-1\"/>")
        + Component("RemoveUserSyncMessage", "<property name=\"UserIDToRemove\" value=\"u-2\"/>") + Read("RemoveUser", true) + Count("RemoveUser"));

      Assert.Equal(new[] { "u-1", "u-2" }, Array.ConvertAll((RemoveUser[])data["Messages"], m => m.UserID));
      Assert.Equal(0L, data["Count"]);

      // no more than MaxCount are read and popped
      Host.Run(data, Component("RemoveUserSyncMessage", "<property name=\"UserIDToRemove\" value=\"u-3\"/>")
        + Component("RemoveUserSyncMessage", "<property name=\"UserIDToRemove\" value=\"u-4\"/>") + Read("RemoveUser", true).Replace("value=\"10\"", "value=\"1\"") + Count("RemoveUser"));
      Assert.Equal(new[] { "u-3" }, Array.ConvertAll((RemoveUser[])data["Messages"], m => m.UserID));
      Assert.Equal(1L, data["Count"]);
    }

    [Fact]
    public void ADSyncExchangeIsAddedToTheConfiguration()
    {
      // The file holds one default exchange configuration with no exchanges. The component adds
      // one with the given name and connection string, which is then read back as the first
      // exchange.
      Directory.CreateDirectory(WorkflowSettings.DataFolder);
      File.WriteAllText(Path.Combine(WorkflowSettings.DataFolder, "SymQConfiguration.xml"), "<SymQConfiguration><Message><Message_id>LBQ_Local_Defaults</Message_id>"
        + "<type>Alvovio.Workflow.Runtime.Services.Common.ExchangeConfiguration, Workflow</type><payload>&lt;ExchangeConfiguration /&gt;</payload></Message></SymQConfiguration>");

      Host.RunOne(new OrchestrationData(), "<component type=\"" + PM + "CreateADSyncMessageExchange, SD.Components\">"
        + "<property name=\"AdToPMSyncExchangeName\" value=\"adsync\"/><property name=\"DbConnectionString\" value=\"Server=127.0.0.1\"/></component>");

      ExchangeConfiguration config = (ExchangeConfiguration)MessageExchangeFactory.GetExchange(Alvovio.SymQ.SymQConstants.Q_CONFIG).Get("LBQ_Local_Defaults").PayLoad;
      Assert.Equal("adsync", config.Exchanges[0].Name);
      Assert.Equal("Server=127.0.0.1", config.Exchanges[0].ConnectionString);
    }

    [Fact]
    public void RemediationRequestIsDeletedByItsId()
    {
      IMessageExchange exchange = MessageExchangeFactory.GetExchange(queue);
      // Put answers the new message's id. Deleting with an unknown id leaves the message in place,
      // and deleting with its own id removes it.
      string id = exchange.Put(new Message(new RemediationRequest { IncidentProcessId = "IM-1" }));
      string component = "<component type=\"SD.Components.ExchangeComponents.Remediation.DeleteRemediationRequestComponent, SD.Components\">"
        + "<property name=\"StorageQueueName\" value=\"" + queue + "\"/><property name=\"RemediationRequestId\" value=\"{0}\"/></component>";

      Host.RunOne(new OrchestrationData(), string.Format(component, "no-such-id"));
      Assert.True(exchange.Contains(id));

      Host.RunOne(new OrchestrationData(), string.Format(component, id));
      Assert.False(exchange.Contains(id));
    }
  }
}
