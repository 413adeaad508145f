/*
 * Writes application errors and events to a Windows event log, either locally or through a remote
 * web service proxy. The Exception overloads flatten an exception into its message, first inner
 * message and stack trace. They then either send these to the proxy or join them in the string
 * overload, which writes an Error entry through LogEvent. RegisterEventSource creates both sources
 * ahead of time, since writing under a missing source makes EventLog try to create it, and that
 * needs administrative rights.
 */
namespace Valbetro.PPTshare.Core
{
    using Valbetro.PPTshare.WebService;
    using System;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Net.Mail;

    public class EventLogBase
    {
        /// <summary>
        /// One EventLog per instance, bound in the constructor to the log and source that every
        /// LogEvent call writes under.
        /// </summary>
        private EventLog _appLog;
        private const string PPTSHARE_EVENTSRC = "PPTshare.com";
        private const string PPTSHARE_LOGNAME = "PPTshare.com";
        /// <summary>
        /// Registered in the same log by RegisterEventSource, but this class never writes under it.
        /// </summary>
        private const string PPTSHARE_WEBSVC_EVENTSRC = "PPTshare Web Services";

        public EventLogBase()
        {
            this._appLog = new EventLog(PPTSHARE_LOGNAME);
            this._appLog.Source = PPTSHARE_EVENTSRC;
        }

        /// <summary>
        /// Writes to the local event log rather than through the web service.
        /// </summary>
        public void LogError(Exception Error)
        {
            this.LogError(Error, false);
        }

        public virtual void LogError(Exception Error, bool UsingService)
        {
            // Stays empty rather than null when there is no inner exception, so the string
            // overload still appends an empty InnerException section.
            string innerMessage = string.Empty;
            // Only the first inner exception's message is kept.
            if (Error.InnerException != null)
            {
                innerMessage = Error.InnerException.Message;
            }
            if (UsingService)
            {
                string webServiceUrl = ConfigUtil.GetWebServiceUrl();
                // Sends the error to the remote logging service, so nothing is written locally.
                new Proxy(webServiceUrl).LogError(Error.Message, innerMessage, Error.StackTrace);
            }
            else
            {
                this.LogError(Error.Message, innerMessage, Error.StackTrace);
            }
        }

        public void LogError(string ErrorMessage, string InnerMessage, string StackTrace)
        {
            string message = ErrorMessage;
            // Null parts are skipped, but an empty string still adds its header, e.g. ("Timeout",
            // "", null) gives "Timeout\n\nInnerException: ".
            if (InnerMessage != null)
            {
                message = message + "\n\nInnerException: " + InnerMessage;
            }
            if (StackTrace != null)
            {
                message = message + "\n\nStackTrace: " + StackTrace;
            }
            this.LogEvent(message, EventLogEntryType.Error);
        }

        public void LogEvent(string Message, EventLogEntryType EventType)
        {
            this._appLog.WriteEntry(Message, EventType);
        }

        /// <summary>
        /// Creating an event source needs administrative rights, so this runs at setup time, not
        /// per request.
        /// </summary>
        public static void RegisterEventSource()
        {
            // Each source is created only if absent, so repeated runs skip sources that already
            // exist.
            if (!EventLog.SourceExists(PPTSHARE_EVENTSRC))
            {
                EventLog.CreateEventSource(PPTSHARE_EVENTSRC, PPTSHARE_LOGNAME);
            }
            if (!EventLog.SourceExists(PPTSHARE_WEBSVC_EVENTSRC))
            {
                EventLog.CreateEventSource(PPTSHARE_WEBSVC_EVENTSRC, PPTSHARE_LOGNAME);
            }
            EventLog.WriteEntry(PPTSHARE_EVENTSRC, "Server configuration completed");
        }
    }
}
