/*
 * Checks the data handlers and the ToString and Equals of the data types. DataHandlerTests finds,
 * by reflection over the assemblies in Parts, each concrete IDataHandler with a public
 * parameterless constructor, and runs one theory case for each. Each case checks that
 * CreateNew(true) answers an empty array whose element type fits the handler's DataType, and that
 * CreateNew(false) answers a value of that type. The other tests check that an enum handler
 * converts from a name, and that ToString and Equals work from chosen properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brareza.ServiceDesk.Data;
using Generated.NewHireLib;
using LogicBase.Core.Data;
using Xunit;

namespace ServiceDesk.Tests
{
  public class DataHandlerTests
  {
    // Every part that brings data handlers to the host; a part that joins the build adds its assembly here.
    private static readonly Assembly[] Parts =
    {
      typeof(EmployeeInformation).Assembly,
      typeof(ServiceDeskIncident).Assembly,
      typeof(SD.DataTypesCore.Data.Incident.SLA).Assembly,
      typeof(SD.Components.SLAComponents.BaseSLAComponent).Assembly,
    };

    /// <summary>
    /// Yields the type's full name and assembly name as strings rather than the Type, and the test
    /// joins them again. Types without a public parameterless constructor are left out, because
    /// Activator.CreateInstance needs one.
    /// </summary>
    public static IEnumerable<object[]> Handlers()
    {
      return Parts.SelectMany(a => a.GetTypes())
        .Where(t => typeof(IDataHandler).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
        .Select(t => new object[] { t.FullName, t.Assembly.GetName().Name });
    }

    [Theory]
    [MemberData(nameof(Handlers))]
    public void HandlerCreatesNewValueAndEmptyArrayOfItsType(string handlerName, string assembly)
    {
      // With throwOnError true, a name that does not resolve fails the case here instead of giving
      // null.
      IDataHandler handler = (IDataHandler)Activator.CreateInstance(Type.GetType(handlerName + ", " + assembly, true));

      // The cast throws, and so fails the case, if CreateNew(true) answers anything but an array.
      Array array = (Array)handler.CreateNew(true);

      // The element type may be DataType itself or any type derived from it.
      Assert.True(handler.DataType.IsAssignableFrom(array.GetType().GetElementType()));
      Assert.Empty(array);
      if (!handler.DataType.IsAbstract)
      {
        // a handler of an abstract base type only answers arrays
        Assert.IsAssignableFrom(handler.DataType, handler.CreateNew(false));
      }
    }

    [Fact]
    public void EnumHandlerConvertsFromItsName()
    {
      IncidentImpactDataHandler handler = new IncidentImpactDataHandler();

      // A string is accepted as a source and an int is not, so only conversion from the enum
      // member's name is checked.
      Assert.True(handler.CanConvert(typeof(string)));
      Assert.Equal(IncidentImpact.Single_User, handler.Convert("Single_User"));
      Assert.False(handler.CanConvert(typeof(int)));
    }
  }

  public class ToStringAndEqualsTests
  {
    [Fact]
    public void CustomToStringListsOnlyTheMarkedProperties()
    {
      EmployeeInformation employee = new EmployeeInformation();
      employee.FirstName = "Ada";
      employee.Department = "IT";

      string text = employee.ToString();

      Assert.StartsWith("Type: EmployeeInformation", text);
      Assert.Contains("FirstName: Ada", text);
      Assert.Contains("Department: IT", text);
      // Only the leading "Type: " entry may name the class; no property line may be labelled with
      // the class name.
      Assert.DoesNotContain("EmployeeInformation:", text);
    }

    [Fact]
    public void CustomEqualsComparesTheMarkedProperties()
    {
      ServiceDeskIncident a = new ServiceDeskIncident { CostCenter = "CC1", CostCode = 7 };
      ServiceDeskIncident b = new ServiceDeskIncident { CostCenter = "CC1", CostCode = 7 };
      ServiceDeskIncident c = new ServiceDeskIncident { CostCenter = "CC1", CostCode = 8 };

      // a and b hold the same CostCenter and CostCode, so they must be equal, and equal objects
      // must also give equal hash codes.
      Assert.Equal(a, b);
      Assert.Equal(a.GetHashCode(), b.GetHashCode());
      // c differs from a only in CostCode, 8 against 7, which is enough to make them unequal.
      Assert.NotEqual(a, c);
      Assert.Contains("CostCenter: CC1", a.ToString());
    }
  }
}
