using System;
using System.IO;

namespace Valbetro.PPTshare.Licensing
{
	/// <summary>
	/// A GUID made once per application name and kept in a file under the user's application data
	/// folder, so each later call returns the same one.
	/// </summary>
	public static class PersistentGuid
	{
		public static string GetApplicationGuid(string ApplicationName)
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PPTshare");
			string file = Path.Combine(folder, ApplicationName + ".guid");
			if (File.Exists(file))
			{
				Guid stored;
				if (Guid.TryParse(File.ReadAllText(file).Trim(), out stored)) return stored.ToString();
			}

			Directory.CreateDirectory(folder);
			string guid = Guid.NewGuid().ToString();
			File.WriteAllText(file, guid);
			return guid;
		}
	}
}
