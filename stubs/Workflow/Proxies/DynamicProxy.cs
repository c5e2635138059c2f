// Stand-in for the Workflow platform (host): a SOAP call to a web method known only by its URL,
// name and string parameters (document/literal, namespace http://tempuri.org/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace LogicBase.Core
{
  public class DynamicWebMethod
  {
    public DynamicWebMethod(string name)
    {
      Name = name;
      Parameters = new List<string>();
    }

    public string Name { get; private set; }
    public List<string> Parameters { get; private set; }

    public void AddParameter(string name, Type type)
    {
      Parameters.Add(name);
    }
  }

  public class DynamicProxy
  {
    private const string Ns = "http://tempuri.org/";
    private readonly string url;
    private readonly Dictionary<string, DynamicWebMethod> methods = new Dictionary<string, DynamicWebMethod>();

    public DynamicProxy(string url)
    {
      this.url = url;
    }

    public void AddMethod(DynamicWebMethod method)
    {
      methods[method.Name] = method;
    }

    /// <summary>Posts the call; a SOAP fault or HTTP error throws.</summary>
    public string InvokeMethod(string name, object[] values)
    {
      DynamicWebMethod method = methods[name];
      StringBuilder body = new StringBuilder();
      for (int i = 0; i < method.Parameters.Count; i++)
        body.AppendFormat("<{0}>{1}</{0}>", method.Parameters[i], SecurityElement.Escape(Convert.ToString(values[i])));
      string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
        + name + " xmlns=\"" + Ns + "\">" + body + "</" + name + "></soap:Body></soap:Envelope>";
      using (WebClient client = new WebClient())
      {
        client.Headers["Content-Type"] = "text/xml; charset=utf-8";
        client.Headers["SOAPAction"] = "\"" + Ns + name + "\"";
        try
        {
          return client.UploadString(url, envelope);
        }
        catch (WebException ex)
        {
          string fault = ex.Response == null ? null : new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
          Match m = fault == null ? Match.Empty : Regex.Match(fault, "<faultstring>(.*?)</faultstring>", RegexOptions.Singleline);
          if (m.Success) throw new InvalidOperationException(m.Groups[1].Value, ex);
          throw;
        }
      }
    }
  }
}
