using System;
using System.Net;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// A WebClient that sends the cookies of a forms login (SyncUtil.DownloadFile sets them).
	/// </summary>
	public class CookieAwareWebClient : WebClient
	{
		public CookieContainer cookieContainer;

		protected override WebRequest GetWebRequest(Uri address)
		{
			WebRequest request = base.GetWebRequest(address);
			HttpWebRequest httpRequest = request as HttpWebRequest;
			if (httpRequest != null && cookieContainer != null)
				httpRequest.CookieContainer = cookieContainer;
			return request;
		}
	}
}
