using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;

namespace Valbetro.PPTshare.Desktop.Properties
{
	/// <summary>
	/// The program's settings: the web service URLs (application settings) and the settings the user
	/// can change (user settings; Options edits them, Save keeps them per user). The URLs have no
	/// value here; app.config gives them.
	/// </summary>
	public sealed partial class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>Saves the user settings. Mono's provider writes a setting that still has its default value
		/// (or was never read) as blank, so each value is set to itself first.</summary>
		public override void Save()
		{
			foreach (SettingsPropertyValue value in PropertyValues)
				value.PropertyValue = value.PropertyValue;
			base.Save();
		}

		/// <summary>The default library's file, under the home folder when not a full path.</summary>
		[UserScopedSetting]
		[DefaultSettingValue("Default.PPTshare")]
		public string DefaultLibrary
		{
			get { return (string)this["DefaultLibrary"]; }
			set { this["DefaultLibrary"] = value; }
		}

		/// <summary>The libraries opened last, most recent first; null until one is opened.</summary>
		[UserScopedSetting]
		public StringCollection RecentLibraryFiles
		{
			get { return (StringCollection)this["RecentLibraryFiles"]; }
			set { this["RecentLibraryFiles"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("160, 120")]
		public Size LargeThumbSize
		{
			get { return (Size)this["LargeThumbSize"]; }
			set { this["LargeThumbSize"] = value; }
		}

		/// <summary>The online library site opened by the Online Library button.</summary>
		[UserScopedSetting]
		public string OnlineLibraryPath
		{
			get { return (string)this["OnlineLibraryPath"]; }
			set { this["OnlineLibraryPath"] = value; }
		}

		/// <summary>The PPTshare web service (update check, shares, feedback).</summary>
		[ApplicationScopedSetting]
		public string PPTshareWebServiceUrl
		{
			get { return (string)this["PPTshareWebServiceUrl"]; }
		}

		/// <summary>The site's authentication service (authentication.asmx).</summary>
		[ApplicationScopedSetting]
		public string AuthenticationServiceUrl
		{
			get { return (string)this["AuthenticationServiceUrl"]; }
		}

		/// <summary>The site's LorvaVia folder service (LorvaViaService.asmx).</summary>
		[ApplicationScopedSetting]
		public string LorvaViaServiceUrl
		{
			get { return (string)this["LorvaViaServiceUrl"]; }
		}
	}
}
