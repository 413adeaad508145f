/*
 * Runs the trial and license check against a license file in the Windows system directory,
 * creating a time-limited file there when none exists. DoValidation reads the file through
 * LicenseValidator and lets full users through. Other users see LicenseAuthenticationDialog in a
 * locked form or a trial form, and the bool it returns says whether the application may go on. The
 * trial length is TOTAL_DAYS.
 */
using System;
using System.IO;
using System.Security;

namespace Valbetro.PPTshare.Licensing
{
	public class LicenseValidation
	{
		#region Constants
		private const int TOTAL_DAYS = 30;
		internal const string APP_NAME = "PPTshareDesktop";
		/// <summary>
		/// Appended to every hash the validator computes, both for the file and for unlock codes.
		/// </summary>
		private const string PRIVATE_KEY = "PRIVATE_KEY_PLACEHOLDER";
		private const string LICENSE_FILE_NAME = "OPU11.dll";
		#endregion

		/// <summary>
		/// Protected constructor; every member is static.
		/// </summary>
		protected LicenseValidation()
		{}

		#region private properites
		private static string _licensePath 
		{
			get
			{
                return Environment.SystemDirectory;
			}
		}
		#endregion

		public static void GenerateDefaultAuthFile(string path_, LicenseValidator.InitializationType initType_)
		{
            string applicationKey = PersistentGuid.GetApplicationGuid(APP_NAME);
            LicenseValidator licenseValidator = new LicenseValidator(Path.Combine(path_, LICENSE_FILE_NAME),
                                                                     PRIVATE_KEY, applicationKey);
            licenseValidator.GenerateDefaultAuthFile(initType_);
		}

		public static string GetRegisteredUser()
		{
			string applicationKey = PersistentGuid.GetApplicationGuid(APP_NAME);
            string licenseFileName = Path.Combine(_licensePath, LICENSE_FILE_NAME);
			// A missing file is first created as a new time-limited trial, so the read that
			// follows does not fail for lack of it.
			if(! File.Exists(licenseFileName)) GenerateDefaultAuthFile(_licensePath, LicenseValidator.InitializationType.TimeLimited);
			LicenseValidator licenseValidator = new LicenseValidator(licenseFileName, PRIVATE_KEY, applicationKey);
			
			return licenseValidator.GetRegisteredUser();
		}
		public static bool DoValidation()
		{
			try
			{
				string applicationKey = PersistentGuid.GetApplicationGuid(APP_NAME);
                string licenseFileName = Path.Combine(_licensePath, LICENSE_FILE_NAME);
                if (!File.Exists(licenseFileName)) GenerateDefaultAuthFile(_licensePath, LicenseValidator.InitializationType.TimeLimited);
		
				LicenseValidator licenseValidator = new LicenseValidator(licenseFileName, PRIVATE_KEY, applicationKey);
				
				// A full license skips every dialog.
				if(licenseValidator.IsFullUser()) return true;

				string lockedText = "The trial of the full featured version of the application has expired. ";

				// A locked file lets the application run only if the dialog closes with Yes.
				if(licenseValidator.IsLockedOut())
				{
					LicenseAuthenticationDialog lad = new LicenseAuthenticationDialog(licenseValidator, lockedText, true);
                    
					lad.ShowDialog();

					if(lad.DialogResult == System.Windows.Forms.DialogResult.Yes)
						return true;
					else
						return false;
				}
				else
				{
					// Whole days since the first run, truncated, so 12.9 days gives 12. More than
					// 30 locks the file at once; exactly 30 still runs as a trial.
					int elaspedDays = (int)(licenseValidator.GetElaspedTime().TotalDays); 
					if(elaspedDays > TOTAL_DAYS)
					{
						licenseValidator.LockApplication();
						
						LicenseAuthenticationDialog lad = new LicenseAuthenticationDialog(licenseValidator, lockedText, true);
                    
						lad.ShowDialog();

						if(lad.DialogResult == System.Windows.Forms.DialogResult.Yes)
							return true;
						else
							return false;
					}

					// Recorded before the trial dialog, so the next run's elapsed-time check
					// compares against today.
					licenseValidator.UpdateLastRunDate();
											
					// For example, 12 elapsed days gives "expire in 18 days". The dialog result is
					// ignored, and the method returns true.
					string trialText = string.Format("This is a trial version of the software. The trial will expire in {0} days. ", 30 - elaspedDays);
					
					LicenseAuthenticationDialog trialLicense = new LicenseAuthenticationDialog(licenseValidator, trialText, false);
                    
					trialLicense.ShowDialog();

					return true;		
				}
			}
			catch (SecurityException se_)
			{
				// SecurityException should be thrown substansive invalidation of the authentication file
				System.Diagnostics.Debug.WriteLine(se_.Message);
				// Any failure that surfaces as SecurityException ends with a message box and a
				// false result.
				System.Windows.Forms.MessageBox.Show("Could not validate license; terminating", "Invalid License",
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					return false;
			}
			catch(Exception e)
			{
				// Other exceptions should be thrown on unexpected causes, such as IOException, out of memory, etc.
				System.Diagnostics.Debug.WriteLine("Unexpected exception in LicenseValidation: " + e.Message);
			}
			// Reached only after an unexpected exception, such as failing to write the file in the
			// system directory; it goes to debug output with no message box.
			return false; 		
		}

		public static void BuyViaWeb()
		{
			// Opens the purchase page through the shell's default handler.
			System.Diagnostics.ProcessStartInfo pro = 
				new System.Diagnostics.ProcessStartInfo("http://store.example/purchase");
			System.Diagnostics.Process.Start(pro);
		}
	}
}
