/*
 * SOAP client for the site's forms login: the URL comes from the AuthenticationServiceUrl setting,
 * Login sends the user name and password, and the reply comes back as a LoginResult carrying an
 * error code.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Valbetro.PPTshare.Desktop.WSSAuthentication
{
	/// <summary>
	/// SOAP client of the SharePoint site's _vti_bin/authentication.asmx (forms login; the cookie lands in CookieContainer).
	/// </summary>
	[WebServiceBinding(Name = "AuthenticationSoap", Namespace = Authentication.Ns)]
	public class Authentication : SoapHttpClientProtocol
	{
		public const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

		public Authentication()
		{
			this.Url = global::Valbetro.PPTshare.Desktop.Properties.Settings.Default.AuthenticationServiceUrl;
		}

		[SoapDocumentMethod(Ns + "Login", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public LoginResult Login(string username, string password)
		{
			// Invoke returns the wrapped response's elements; the only one is the LoginResult.
			object[] results = this.Invoke("Login", new object[] { username, password });
			return (LoginResult)results[0];
		}
	}

	/// <summary>
	/// Its fields are filled by XML deserialization in the same namespace as the service.
	/// </summary>
	[XmlType(Namespace = Authentication.Ns)]
	public class LoginResult
	{
		public string CookieName;
		public LoginErrorCode ErrorCode;
		public int TimeoutSeconds;
	}

	[XmlType(Namespace = Authentication.Ns)]
	public enum LoginErrorCode
	{
		NoError,
		NotInFormsAuthenticationMode,
		PasswordNotMatch
	}
}
