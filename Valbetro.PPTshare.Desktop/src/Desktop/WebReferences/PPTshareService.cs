/*
 * SOAP client for the PPTshare web service, with its URL taken from the PPTshareWebServiceUrl
 * setting. CreateShare returns the share's ID and its upload and download URLs; SharePPT stores
 * these in the library and queues the file's upload to UploadUrl.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Valbetro.PPTshare.WebServices
{
	/// <summary>
	/// SOAP client of the PPTshare web services: update check, new shares, feedback.
	/// </summary>
	[WebServiceBinding(Name = "ServiceSoap", Namespace = Service.Ns)]
	public class Service : SoapHttpClientProtocol
	{
		public const string Ns = "urn:PPTshare";

		public Service()
		{
			this.Url = global::Valbetro.PPTshare.Desktop.Properties.Settings.Default.PPTshareWebServiceUrl;
		}

		/// <summary>
		/// "" when the version given is not older than the server's, else the new version's download URL.
		/// </summary>
		[SoapDocumentMethod(Ns + "/AppUpdate", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string AppUpdate(string productName, int major, int minor, int build)
		{
			object[] results = this.Invoke("AppUpdate", new object[] { productName, major, minor, build });
			return (string)results[0];
		}

		[SoapDocumentMethod(Ns + "/CreateShare", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ShareInfo CreateShare(string pptName, string title, string author, string fileName)
		{
			object[] results = this.Invoke("CreateShare", new object[] { pptName, title, author, fileName });
			return (ShareInfo)results[0];
		}

		[SoapDocumentMethod(Ns + "/SendFeedback", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void SendFeedback(string message)
		{
			// No reply value is read; a failure surfaces only as an exception from Invoke.
			this.Invoke("SendFeedback", new object[] { message });
		}
	}

	[XmlType(Namespace = Service.Ns)]
	public class ShareInfo
	{
		public string ID;
		public string UploadUrl;
		public string DownloadUrl;
	}
}
