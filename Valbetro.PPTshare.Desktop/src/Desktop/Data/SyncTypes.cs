/*
 * Groups two enums that name sync target locations and authentication modes.
 */
namespace Valbetro.PPTshare.Desktop.Data
{
	public class SyncTypes
	{
		public enum Location
		{
			SecureWorksite = 0,
			SharePoint = 1,
			Network = 2
		}

		public enum Authentication
		{
			Windows = 0,
			Forms = 1
		}

		public SyncTypes()
		{
		}
	}
}
