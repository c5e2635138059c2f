/*
 * Checks a directory-groups component that reads ActiveDirectory.xml from the workflow data
 * folder. With the file present, the component takes the Found path and stores the groups with
 * their change numbers. Once the file is deleted, it takes the Error path and sets a message.
 */
using System.IO;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;
using SD.Components.ExchangeComponents.PMSync;
using Xunit;

namespace ServiceDesk.Tests
{
  public class DirectoryTests
  {
    private const string Component = "<component type=\"SD.Components.ExchangeComponents.PMSync.GetGroupsWithUSNChanged, SD.Components\">"
      + "<property name=\"Domain\" value=\"127.0.0.1\"/><property name=\"OutputVariableName\" value=\"Groups\"/></component>";

    [Fact]
    public void GroupsComeWithTheirChangeNumbersOrTheErrorPath()
    {
      Directory.CreateDirectory(WorkflowSettings.DataFolder);
      // The first change number is above the 32-bit range, so the assertion shows it survives as a
      // long. The second group has no usnChanged attribute and comes back with -1.
      File.WriteAllText(Path.Combine(WorkflowSettings.DataFolder, "ActiveDirectory.xml"),
        "<directory><group name=\"Helpdesk\" usnChanged=\"4294967301\"/><group name=\"Printers\"/></directory>");
      OrchestrationData data = new OrchestrationData();

      Assert.Equal("Found", Host.RunOne(data, Component));

      GroupWithUSNChanged[] groups = (GroupWithUSNChanged[])data["Groups"];
      Assert.Equal(new GroupWithUSNChanged("Helpdesk", 4294967301L), groups[0]);
      Assert.Equal(new GroupWithUSNChanged("Printers", -1), groups[1]);

      // with no directory to reach, the component takes its error path
      File.Delete(Path.Combine(WorkflowSettings.DataFolder, "ActiveDirectory.xml"));
      Assert.Equal("Error", Host.RunOne(data, Component));
      Assert.Contains("No directory", (string)data["ErrorMessage"]);
    }
  }
}
