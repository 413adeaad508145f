/*
 * Checks that the SharePoint list item named by the request's ListId and ItemId is a PowerPoint
 * file, and mails a request to have it converted and posted. The constructor looks up the item's
 * file name and sets _isValid and _itemUrl only for .ppt, .pot or .pps files. GoLiveImpl later
 * builds the mail body from _itemUrl. For a rejected item _itemUrl stays null, and string.Format
 * writes it as an empty file part.
 */
namespace Valbetro.PPTshare.Core
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.IO;
    using System.Net.Mail;
    using System.Web;
    using System.Web.Security;

    public class GoLiveServiceBase
    {
        private const string GO_LIVE_EMAIL_BODY = "User {0} requested for file {1} to be converted to Flash and posted for PPTshare Live";
        private NameValueCollection _appSettings;
        private HttpContext _context;
        protected string _itemFilename;
        protected string _itemUrl;
        protected bool _isValid;

        public GoLiveServiceBase(HttpContext Context)
        {
            string extension;
            this._context = Context;
            this._appSettings = ConfigurationManager.AppSettings;
            WSSUtil util = new WSSUtil();
            string listId = this._context.Request["ListId"];
            string itemId = this._context.Request["ItemId"];
            if ((listId == null) || (itemId == null))
            {
                throw new ApplicationException("ListId and ItemId cannot be null");
            }
            SPWeb contextWeb = SPControl.GetContextWeb(this._context);
            // Convert.ToInt32 throws FormatException on a non-numeric ItemId, so a bad value ends
            // construction with an exception instead of producing an invalid instance.
            int id = Convert.ToInt32(itemId);
            this._itemFilename = util.GetSPListItem(contextWeb, listId, id).File.Name;
            if ((extension = Path.GetExtension(this._itemFilename).ToLower()) != null)
            {
                // The extension is lower-cased first, so FILE.PPT matches. Any other extension,
                // including .pptx, falls through to _isValid = false.
                if ((extension == ".ppt") || (extension == ".pot") || (extension == ".pps"))
                {
                    this._itemUrl = util.GetItemUrl(contextWeb, listId, id);
                    this._isValid = true;
                    return;
                }
            }
            this._isValid = false;
        }

        protected void GoLiveImpl()
        {
            MembershipUser user = Membership.GetUser(this._context.User.Identity.Name);
            // Membership.GetUser returns null for an unknown name, so the request then gives the
            // sign-in name instead of an e-mail address.
            string body = string.Format(GO_LIVE_EMAIL_BODY, (user != null) ? user.Email : this._context.User.Identity.Name, this._itemUrl);
            // The mail goes from and to the same SmtpAccount setting, so the request lands in that
            // one mailbox and not with the user.
            MailMessage mail = new MailMessage(this._appSettings["SmtpAccount"], this._appSettings["SmtpAccount"], "Go Live Request", body);
            new EmailBase().Send(mail);
        }
    }
}
