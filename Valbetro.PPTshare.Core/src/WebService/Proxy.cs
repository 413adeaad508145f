/*
 * Invoke posts a SOAP 1.1 request to the Url given to the constructor, with SOAPAction
 * urn:PPTshare/LogError. The three strings are wrapped as child elements of a LogError element.
 * The call blocks until the service answers, and a SOAP fault is raised as a SoapException.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Valbetro.PPTshare.WebService
{
    /// <summary>
    /// Client of the PPTshare web service's error log (SOAP 1.1, namespace urn:PPTshare, document/literal).
    /// </summary>
    [WebServiceBinding(Name = "PPTshareServiceSoap", Namespace = "urn:PPTshare")]
    public class Proxy : SoapHttpClientProtocol
    {
        public Proxy(string Url)
        {
            this.Url = Url;
        }

        [SoapDocumentMethod("urn:PPTshare/LogError", RequestNamespace = "urn:PPTshare", ResponseNamespace = "urn:PPTshare", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void LogError(string source, string message, string stackTrace)
        {
            this.Invoke("LogError", new object[] { source, message, stackTrace });
        }
    }
}
