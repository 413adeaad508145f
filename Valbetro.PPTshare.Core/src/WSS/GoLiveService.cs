/*
 * Public wrapper over GoLiveServiceBase. Constructing it runs all the base checks and may throw,
 * GoLive sends the request mail, and the properties expose the item's file name, its URL and
 * whether the base accepted it as a PowerPoint file.
 */
namespace Valbetro.PPTshare.Core.WSS
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System.Web;

    public class GoLiveService : GoLiveServiceBase
    {
        public GoLiveService(HttpContext Context) : base(Context)
        {
        }

        public void GoLive()
        {
            base.GoLiveImpl();
        }

        public bool IsValid
        {
            get
            {
                return base._isValid;
            }
        }

        public string ItemFilename
        {
            get
            {
                return base._itemFilename;
            }
        }

        public string ItemUrl
        {
            get
            {
                return base._itemUrl;
            }
        }
    }
}
