using System;
using System.IO;

namespace Valbetro.PPTshare.Util
{
	public static class StringUtility
	{
		/// <summary>
		/// The path shortened to at most MaxLength characters for display, by putting "..." in place of
		/// the folders after its root: "C:\Documents\Talks\2008\deck.ppt" with 20 gives
		/// "C:\...\2008\deck.ppt". A path that fits is returned as it is.
		/// </summary>
		public static string ShowPathSubString(string FullPath, int MaxLength)
		{
			if (FullPath == null || FullPath.Length <= MaxLength) return FullPath;

			char separator = FullPath.IndexOf('\\') >= 0 ? '\\' : '/';
			int rootEnd = FullPath.IndexOf(separator) + 1;
			string head = FullPath.Substring(0, rootEnd) + "..." + separator;

			// The longest tail that starts after a separator and fits beside the head.
			int cut = FullPath.IndexOf(separator, rootEnd);
			while (cut >= 0 && head.Length + FullPath.Length - cut - 1 > MaxLength)
				cut = FullPath.IndexOf(separator, cut + 1);
			if (cut >= 0) return head + FullPath.Substring(cut + 1);

			// Not even the file name fits: its last characters.
			string tail = "..." + separator;
			int keep = Math.Max(0, MaxLength - tail.Length);
			return tail + FullPath.Substring(FullPath.Length - keep);
		}
	}
}
