/*
 * Tests the default web services over plain SOAP against a running server, plus a form example's
 * HTML rendering and label painting. Url builds each service's address from a port, and Call posts
 * a hand-built envelope and picks out the method's Result element. The tests check that Execute
 * gives a tracking id that TrackStatus reports as completed, and that the auto-invoke target
 * points back at this server's timeout check. They also check the rendered form's markup and the
 * colours of the painted label.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Xunit;

namespace ServiceDesk.Tests
{
  /// <summary>The web services of 002_DefaultServices, called over SOAP as served by serve.sh (test.sh starts them).</summary>
  public class DefaultServicesTests
  {
    private static string Url(string service)
    {
      return "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SERVICEDESK_PORT") ?? "8089") + "/DefaultServices/" + service + ".asmx";
    }

    /// <summary>Calls a web method and answers its result element (null where it answers nothing).</summary>
    private static XmlElement Call(string service, string method, string parameters)
    {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url(service));
      request.Method = "POST";
      request.ContentType = "text/xml; charset=utf-8";
      // The SOAPAction is the service namespace followed by the method name, in quotes, matching
      // the body's namespace. The parameters string goes into the body unescaped, so callers must
      // pass well-formed XML.
      request.Headers.Add("SOAPAction", "\"www.workflow.example/" + method + "\"");
      byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
        + method + " xmlns=\"www.workflow.example\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>");
      using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
      XmlDocument answer = new XmlDocument();
      // HttpWebRequest throws a WebException on an error status, so a SOAP fault fails the test
      // here rather than reaching the XPath.
      using (WebResponse response = request.GetResponse()) answer.Load(response.GetResponseStream());
      XmlNamespaceManager ns = new XmlNamespaceManager(answer.NameTable);
      ns.AddNamespace("w", "www.workflow.example");
      // This finds the first element anywhere named after the method plus "Result" in the service
      // namespace. When there is none, the result is null, which the unknown-id check in
      // TrackStatus relies on.
      return (XmlElement)answer.SelectSingleNode("//w:" + method + "Result", ns);
    }

    private static XmlElement TrackStatus(string id)
    {
      return Call("MyService", "TrackStatus", "<workflowTrackingId>" + id + "</workflowTrackingId>");
    }

    [Fact]
    public void ExecuteRunsThePrimaryModel_AndTrackStatusAnswersItsStatus()
    {
      // Execute takes no parameters, and the text of its result is used as the tracking id.
      string id = Call("MyService", "Execute", "").InnerText;

      XmlElement status = TrackStatus(id);
      Assert.Equal(id, status["WorkflowTrackingId"].InnerText);
      Assert.Equal("Completed", status["Status"].InnerText);
      // A freshly made Guid cannot be a known id, so the response must carry no result element.
      Assert.Null(TrackStatus(Guid.NewGuid().ToString()));
    }

    [Fact]
    public void GetAutoInvokeTarget_NamesTheTimeoutCheckOfThisApp()
    {
      XmlElement target = Call("AutoInvokeDelegateService", "GetAutoInvokeTarget", "");

      Assert.Equal(Url("WorkflowManagementService"), target["Url"].InnerText);
      Assert.Equal("CheckTimeoutsAndEscalations", target["MethodName"].InnerText);
      // The method named in the target is called with no parameters and must answer the text
      // "true".
      Assert.Equal("true", Call("WorkflowManagementService", target["MethodName"].InnerText, "").InnerText);
    }

    [Fact]
    public void TheFormExampleRendersItsControlPlacedSizedAndStyled()
    {
      string html = Example.FormExample.Render();

      // The markup is matched as exact substrings, so attribute order, spacing and the trailing
      // semicolons all matter.
      Assert.Contains("<span id=\"s1\" style=\"position:absolute;left:10px;top:20px;\">", html);
      Assert.Contains("id=\"l1b\" class=\"fb_notebox\"", html);
      Assert.Contains("onchange=\"l1bchg()\"", html);
      // size and overflow from the component; its default style where the theme sets none (the theme's own comes by the class)
      Assert.Contains("style=\"height:24px;width:200px;overflow:hidden;border:1px solid gray;\"", html);
      Assert.DoesNotContain("navy", html);
    }

    [Fact]
    public void TheLabelDesignerPaintsTheThemesBackgroundAndTextColour()
    {
      string path = Path.GetTempFileName();
      Example.FormExample.PaintLabel(path);

      using (Bitmap png = new Bitmap(path))
      {
        // The pixel at (3, 3) is taken to be background, away from the text.
        Assert.Equal(ColorTranslator.FromHtml("#FFFFE0").ToArgb(), png.GetPixel(3, 3).ToArgb());
        bool text = false;
        // Every pixel is scanned, and the text counts as painted only if at least one pixel is
        // exactly #000080; blended shades do not match.
        for (int x = 0; x < png.Width; x++) for (int y = 0; y < png.Height; y++) text |= png.GetPixel(x, y).ToArgb() == ColorTranslator.FromHtml("#000080").ToArgb();
        Assert.True(text);
      }
    }
  }
}
