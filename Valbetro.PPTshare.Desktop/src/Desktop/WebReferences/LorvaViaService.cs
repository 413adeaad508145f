/*
 * SOAP client for the LorvaVia folder service. The URL comes from the LorvaViaServiceUrl setting,
 * and its three calls read a folder's whole tree, test whether a folder URL exists and add a named
 * sub-folder. The reply tree is deserialized into OnlineLibraryFolder and OnlineLibraryFile, which
 * the LorvaVia.Sync classes of the same names copy into name-keyed dictionaries.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Valbetro.PPTshare.Desktop.LorvaViaService
{
	/// <summary>
	/// SOAP client of the site's _vti_bin/LorvaViaService.asmx: a folder's tree, whether a folder exists, a new sub-folder.
	/// Send the login cookie (CookieContainer) or Credentials.
	/// </summary>
	[WebServiceBinding(Name = "LorvaViaServiceSoap", Namespace = LorvaViaService.Ns)]
	public class LorvaViaService : SoapHttpClientProtocol
	{
		public const string Ns = "urn:LorvaVia";

		public LorvaViaService()
		{
			this.Url = global::Valbetro.PPTshare.Desktop.Properties.Settings.Default.LorvaViaServiceUrl;
		}

		/// <summary>
		/// Each SOAPAction is the namespace, a slash and the method name, as in
		/// urn:LorvaVia/GetFolder, unlike the SharePoint namespace, which already ends in a slash.
		/// </summary>
		[SoapDocumentMethod(Ns + "/GetFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public OnlineLibraryFolder GetFolder(string folderUrl)
		{
			object[] results = this.Invoke("GetFolder", new object[] { folderUrl });
			return (OnlineLibraryFolder)results[0];
		}

		[SoapDocumentMethod(Ns + "/DoesFolderExists", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool DoesFolderExists(string folderUrl)
		{
			object[] results = this.Invoke("DoesFolderExists", new object[] { folderUrl });
			return (bool)results[0];
		}

		[SoapDocumentMethod(Ns + "/CreateSubFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void CreateSubFolder(string folderUrl, string folderName)
		{
			this.Invoke("CreateSubFolder", new object[] { folderUrl, folderName });
		}
	}

	[XmlType(Namespace = LorvaViaService.Ns)]
	public class OnlineLibraryFolder
	{
		public string Name;
		public string Url;
		/// <summary>
		/// Files and SubFolders can arrive as null when the reply leaves them out, and the sync
		/// copy checks for that.
		/// </summary>
		public OnlineLibraryFile[] Files;
		public OnlineLibraryFolder[] SubFolders;
	}

	[XmlType(Namespace = LorvaViaService.Ns)]
	public class OnlineLibraryFile
	{
		public string Name;
		public string Url;
		public DateTime TimeLastModified;
	}
}
