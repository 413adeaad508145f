/*
 * Mail sender whose Send passes the message unchanged to EmailBase.
 */
namespace Valbetro.PPTshare.Core.Web
{
    using System.Net.Mail;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class Email : EmailBase
    {
        public Email()
        {
        }

        public override void Send(MailMessage Mail)
        {
            base.Send(Mail);
        }
    }
}
