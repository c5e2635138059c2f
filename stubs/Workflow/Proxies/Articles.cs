// Stand-in for the Workflow platform (host): the proxy of the platform's Articles service and the
// blog category it answers with.
using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LogicBase.Core.Ensemble.ArticlesMan
{
  [Serializable]
  public class BlogCategory
  {
    public string CategoryID { get; set; }
    public string Name { get; set; }
  }

  [WebServiceBinding(Name = "ArticlesSoap", Namespace = "www.transparentlogic.com")]
  public class Articles : SoapHttpClientProtocol
  {
    [SoapDocumentMethod("www.transparentlogic.com/GetAllArticleCategories", RequestNamespace = "www.transparentlogic.com", ResponseNamespace = "www.transparentlogic.com")]
    public BlogCategory[] GetAllArticleCategories(string sessionID)
    {
      return (BlogCategory[])Invoke("GetAllArticleCategories", new object[] { sessionID })[0];
    }
  }
}
