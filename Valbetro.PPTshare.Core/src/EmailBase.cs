/*
 * Sends HTML mail through one SMTP server with one credential, either from a given sender or from
 * the configured account on a sender's behalf. It also fills an XML email template with a share
 * link and a user message. The parameterless constructor reads the server, account, user and
 * password from app settings. Both string-based Send methods build a MailMessage and pass it to
 * the overload that does the SMTP work.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Xml;
using System.Net;
using System.Net.Mail;
using System.Security;
using System.Security.Cryptography;

namespace Valbetro.PPTshare.Core
{
    public class EmailBase
    {
        private string _server;
        private string _emailAcct;
        private NetworkCredential _emailCreds;

        public virtual string EmailAccount
        {
            get { return this._emailAcct; }
            set { this._emailAcct = value; }
        }
        public EmailBase(): 
            this(ConfigurationManager.AppSettings["SmtpServer"]
                , ConfigurationManager.AppSettings["SmtpAccount"]
                , new NetworkCredential(ConfigurationManager.AppSettings["SmtpUser"]
                , ConfigurationManager.AppSettings["SmtpPassword"])) 
        {
        }

        public EmailBase(string Server, string EmailAccount, NetworkCredential EmailCredentials)
        {
            this._server = Server;
            this._emailAcct = EmailAccount;
            this._emailCreds = EmailCredentials;
        }

        public virtual void Send(string SenderEmail, string ToAddresses, string BCC, string Subject, string Body)
        {
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress(SenderEmail);
            mail.ReplyTo = mail.From;
            // ToAddresses and BCC are each handed whole to Add, which accepts a comma-separated
            // list of addresses. A null or empty BCC makes Add throw.
            mail.To.Add(ToAddresses);
            mail.Bcc.Add(BCC);

            mail.Subject = Subject;
            mail.Body = Body;
            mail.IsBodyHtml = true;

            Send(mail);
        }

        public virtual void SendOnBehalf(string SenderEmail, string SenderName, string ToAddresses, 
            string BCC, string Subject, string Body)
        {

            MailMessage mail = new MailMessage();
            // The From address is always the configured account, with the sender's name only in
            // the display name, while replies go to the sender's own address.
            mail.From = new MailAddress(this._emailAcct, "PPTshare on behalf of " + SenderName);
            mail.ReplyTo = new MailAddress(SenderEmail);
            mail.To.Add(ToAddresses);
            mail.Bcc.Add(BCC);

            mail.Subject = Subject;
            mail.Body = Body;
            mail.IsBodyHtml = true;

            Send(mail);
        }

        public virtual void Send(System.Net.Mail.MailMessage Mail)
        {
            // A new client is created for each message, so the server and credentials set at
            // construction apply to every send.
            System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(this._server);
            smtpClient.Credentials = this._emailCreds;
            smtpClient.Send(Mail);
        }

        /// <summary>
        /// TemplateFile must contain an element with ID ShareLink that carries an href attribute.
        /// GetElementById only finds it when the document declares that attribute as an ID type.
        /// The result is the inner XML of the document's last child, with the literal "User
        /// Message" replaced by the HTML-encoded message.
        /// </summary>
        public virtual string SetLibraryShareEmailBody(string UserMessage, string TemplateFile, string ShareUrl)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(TemplateFile);
            xml.GetElementById("ShareLink").InnerText = ShareUrl;
            xml.GetElementById("ShareLink").Attributes["href"].Value = ShareUrl;

            return xml.LastChild.InnerXml.Replace("User Message", HttpUtility.HtmlEncode(UserMessage));
        }

        private string GetEmailTemplate(string TemplateName)
        {
            SqlConnection sqlConn = new SqlConnection(ConfigUtil.GetConnectionString());
            SqlCommand sqlComm = new SqlCommand("SELECT TemplateXML FROM [EmailTemplates] WHERE TemplateName = @TemplateName", sqlConn);
            sqlComm.Parameters.AddWithValue("@TemplateName", TemplateName);
            sqlConn.Open();
            object o = sqlComm.ExecuteScalar();
            sqlConn.Close();
            return o as string;
        }
    }
}
