/*
 * Event logger whose single override hands the error and the UsingService flag straight to
 * EventLogBase.LogError.
 */
namespace Valbetro.PPTshare.Core.Web
{
    using System;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Net.Mail;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class EventLog : EventLogBase
    {
        public override void LogError(Exception Error, bool UsingService)
        {
            base.LogError(Error, UsingService);
        }
    }
}
