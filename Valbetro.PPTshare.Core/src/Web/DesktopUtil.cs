/*
 * Exposes the base share-file and image loaders under the Web namespace; each override only calls
 * its base member, so behaviour is unchanged.
 */
using System.Security;
using System.Web;

namespace Valbetro.PPTshare.Core.Web
{
    public class DesktopUtil: DesktopUtilBase
    {
        public DesktopUtil(HttpContext Context): base(Context)
        {
        }
        public override void LoadShareFile()
        {
            base.LoadShareFile();
        }
        public override string GetEncryptedShareFile(string ShareFile)
        {
            return base.GetEncryptedShareFile(ShareFile);
       }

        public override void LoadImageFile()
        {
            base.LoadImageFile();
        }

    }
}
