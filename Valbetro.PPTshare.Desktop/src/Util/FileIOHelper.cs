using System;
using System.IO;

namespace Valbetro.PPTshare.Util
{
	public static class FileIOHelper
	{
		/// <summary>
		/// A free file name in the same folder: "deck.ppt" gives "deck (2).ppt", or "deck (3).ppt" if
		/// that exists too, and so on.
		/// </summary>
		public static string ResolveConflictingFileName(string Filename)
		{
			string folder = Path.GetDirectoryName(Filename);
			string name = Path.GetFileNameWithoutExtension(Filename);
			string extension = Path.GetExtension(Filename);
			string candidate = Filename;
			for (int i = 2; File.Exists(candidate); i++)
				candidate = Path.Combine(folder, string.Format("{0} ({1}){2}", name, i, extension));
			return candidate;
		}

		/// <summary>
		/// True when the file exists but cannot be opened for exclusive use (read/write, or read for a
		/// read-only file), i.e. another program has it open.
		/// </summary>
		public static bool IsFileOpen(string Filename)
		{
			FileInfo info = new FileInfo(Filename);
			if (!info.Exists) return false;
			FileAccess access = info.IsReadOnly ? FileAccess.Read : FileAccess.ReadWrite;
			try
			{
				using (FileStream stream = info.Open(FileMode.Open, access, FileShare.None))
				{
				}
				return false;
			}
			catch (IOException)
			{
				return true;
			}
			catch (UnauthorizedAccessException)
			{
				return true;
			}
		}

		/// <summary>
		/// True when no file can be written in the folder.
		/// </summary>
		public static bool IsDirectoryReadOnly(DirectoryInfo Directory)
		{
			if ((Directory.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) return true;
			string probe = Path.Combine(Directory.FullName, Guid.NewGuid().ToString() + ".tmp");
			try
			{
				File.WriteAllBytes(probe, new byte[0]);
				File.Delete(probe);
				return false;
			}
			catch (IOException)
			{
				return true;
			}
			catch (UnauthorizedAccessException)
			{
				return true;
			}
		}
	}
}
