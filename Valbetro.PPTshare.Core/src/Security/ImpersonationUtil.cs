/*
 * Moves the thread from the impersonated request user to the process identity and back.
 * UseAppPoolIdentity keeps the context from Impersonate(IntPtr.Zero), skipping this when already
 * running as SYSTEM. ReturnToImpersonatingCurrentUser undoes it, and both swallow every exception.
 */
namespace Valbetro.PPTshare.Core.Security
{
    using System;
    using System.Security.Principal;

    internal class ImpersonationUtil
    {
        /// <summary>
        /// Only the latest context is held, so a second switch before the undo replaces it.
        /// </summary>
        private WindowsImpersonationContext ctx;

        public void ReturnToImpersonatingCurrentUser()
        {
            try
            {
                if (this.ctx != null)
                {
                    this.ctx.Undo();
                }
            }
            catch
            {
            }
        }

        public void UseAppPoolIdentity()
        {
            try
            {
                if (!WindowsIdentity.GetCurrent().IsSystem)
                {
                    this.ctx = WindowsIdentity.Impersonate(IntPtr.Zero);
                }
            }
            catch
            {
            }
        }
    }
}
