/*
 * Reads, checks and rewrites a small binary license file that holds trial dates, a lockout flag, a
 * full-user flag and a registered email. Each write stores an MD5 hash of those five fields with
 * the private key appended, and each read recomputes that hash and compares it, throwing
 * SecurityException on a mismatch. IsFullUser, IsLockedOut, GetElaspedTime, UpdateLastRunDate,
 * LockApplication and UnlockApplication each go back to the file and turn any failure into
 * SecurityException; GetRegisteredUser lets exceptions through unchanged. Unlock codes are checked
 * by hashing an email with the same private key.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;

namespace Valbetro.PPTshare.Licensing
{
	public sealed class LicenseValidator
	{
		/// <summary>
		/// Unlock writes a full-user file and TimeLimited a trial file; FirstRun writes a trial
		/// file flagged so that the next read regenerates it as TimeLimited.
		/// </summary>
		public enum InitializationType {Unlock, TimeLimited, FirstRun};
		/// <summary>
		/// In-memory form of the file. FileHash is not written back, because _writeAuthFields
		/// computes its own hash.
		/// </summary>
		private struct AuthFields
		{
			public string FileHash;
			public DateTime FirstRunDate;
			public DateTime LastRunDate;
			public bool LockoutFlag;
			public bool FullUser;
			public bool NeverRun; //No first run has been made
			public string EmailAddress;
		}

		private string _applicationKey;
		private string _authFileName;
		private string _privateKey;

        //constructor
		public LicenseValidator(string authFileName_, string privateKey_, string applicationKey_)
		{
			try
			{
				_authFileName = authFileName_;
				_privateKey = privateKey_;
				_applicationKey = applicationKey_;
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}
		}

		/// <summary>
		/// Returns false on a length difference or at the first byte that differs, and true
		/// otherwise; neither array may be null.
		/// </summary>
		static private bool _compareByteArrays(byte[] b1_, byte[] b2_)
		{			
			if(b1_.Length != b2_.Length)
			{
				return false;
			}
			else
			{
				for(int index_ = 0;index_<b1_.Length;index_++)
				{
					if(b1_[index_] != b2_[index_])
					{						
						return false;
					}
				}
			}
			return true;
		}

        //generate new authentication file
		private void _GenerateDefaultAuthFile(InitializationType initType_)
		{
			// Both dates are now, with the last run one second later. Only the date part survives
			// the write, so they normally read back as the same day. FullUser is set only for
			// Unlock and NeverRun only for FirstRun.
			AuthFields authFields = default(AuthFields);
			authFields.FirstRunDate = DateTime.Now;			
			authFields.LastRunDate = DateTime.Now+TimeSpan.FromSeconds(1);

			if(initType_ == InitializationType.Unlock)
			{
				authFields.FullUser = true;
			}
			else
			{
				authFields.FullUser = false;
			}

			if(initType_ == InitializationType.FirstRun)
			{
				authFields.NeverRun = true;
			}
			else
			{
				authFields.NeverRun = false;
			}

			authFields.LockoutFlag = false;
			authFields.EmailAddress = string.Empty;

			_writeAuthFields(authFields);
		}

		public string GetRegisteredUser()
		{
			return _readAuthFields().EmailAddress;
		}

        //read auth file
		private AuthFields _readAuthFields()
		{
			if(!File.Exists(_authFileName))
			{
				throw new SecurityException("License validation error");
			}

			AuthFields authFields = default(AuthFields);
			Stream readStream = null;
			BinaryReader reader = null;			

			try
			{
				readStream = File.OpenRead(_authFileName);
				reader = new BinaryReader(readStream);

				// Seven length-prefixed strings, in the order _writeAuthFields writes them: hash,
				// first date, last date, lockout, full user, email, never-run.
				string text = reader.ReadString();
				string firstRunDateString = reader.ReadString();
				string lastRunDateString = reader.ReadString();
				string lockoutFlag = reader.ReadString();
				string fullUserFlag = reader.ReadString();
				string emailAddress = reader.ReadString();

				//We will use neverRun to make first run, based on various environmental factors, such as Windows firewall warning answers, before making a full scale license generation
				authFields.NeverRun = Convert.ToBoolean(reader.ReadString());
											
				// The order and content of this material must stay identical to _writeAuthFields,
				// LockApplication and UnlockApplication, or every existing file fails the hash
				// check.
				string[] authFileHashMaterial = {firstRunDateString, lastRunDateString, lockoutFlag, fullUserFlag, emailAddress, _privateKey};				
				string hash = CalculateHash(authFileHashMaterial);

				if(!hash.Equals(text))
					throw new SecurityException("License validation error");

				//If this is a first run, just return default AuthFields
				if(authFields.NeverRun)
				{					
					reader.Close();
					_GenerateDefaultAuthFile(InitializationType.TimeLimited);

					return authFields;					
				}
				else
				{						
					authFields.FileHash = text;
					authFields.FirstRunDate = Convert.ToDateTime(firstRunDateString);
					authFields.LastRunDate = Convert.ToDateTime(lastRunDateString);
					authFields.LockoutFlag = Convert.ToBoolean(lockoutFlag);
					authFields.FullUser = Convert.ToBoolean(fullUserFlag);
					authFields.EmailAddress = emailAddress;
				}
			}
			finally
			{
				if(reader != null)
				{
					reader.Close();
				}
				if(readStream != null)
				{
					readStream.Close();
				}
			}

			return authFields;
		}

		private void _writeAuthFields(AuthFields authFields_)
		{
			Stream writeStream = null;
			BinaryWriter writer = null;			

			try
			{
				// File.OpenWrite creates the file when it is missing.
				writeStream = File.OpenWrite(_authFileName);
				writer = new BinaryWriter(writeStream);

				// Long date strings in the current culture drop the time of day; reads parse them
				// back with Convert.ToDateTime, which gives midnight of that day.
				string firstRunDateString = authFields_.FirstRunDate.ToLongDateString();
				string lastRunDateString = authFields_.LastRunDate.ToLongDateString();
				string lockoutFlag = authFields_.LockoutFlag.ToString();
				string fullUserFlag = authFields_.FullUser.ToString();
				string emailAddress = authFields_.EmailAddress.ToString();

				string[]authFileHashMaterial = {firstRunDateString, lastRunDateString, lockoutFlag, fullUserFlag, emailAddress, _privateKey};
				string hash = CalculateHash(authFileHashMaterial);

				writer.Write(hash);
				writer.Write(firstRunDateString);
				writer.Write(lastRunDateString);
				writer.Write(lockoutFlag);
				writer.Write(fullUserFlag);
				writer.Write(emailAddress);

				writer.Write(authFields_.NeverRun.ToString());
			}
			finally
			{
				if(writer!=null)
					writer.Close();

				if(writeStream!=null)
					writeStream.Close();
			}
		}

		/// <summary>
		/// Joins the members in order, turns each char into one byte, hashes with MD5 and returns
		/// hex pairs joined by hyphens, so 16 bytes give a 47-character string such as "0F-A2-…". A
		/// char above 255 makes Convert.ToByte throw OverflowException.
		/// </summary>
		static public string CalculateHash(string[] hashMembers_)
		{
			string buffer = string.Empty;
			foreach(string s in hashMembers_)
				buffer += s;

			byte[] b = new byte[buffer.Length];

			for(int index = 0;index<b.Length;index++)
				b[index] = Convert.ToByte(buffer[index]);

			HashAlgorithm hashAlgorithm = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");			
			byte[] hash = hashAlgorithm.ComputeHash(b);

			return BitConverter.ToString(hash);
		}

		public void GenerateDefaultAuthFile(InitializationType initType_)
		{
			_GenerateDefaultAuthFile(initType_);
		}

		/// <summary>
		/// Time from the stored first-run day to now. For example, a first run stored three days
		/// ago, with the clock now at 10:00, gives about 3.42 days. SecurityException is thrown
		/// when the last-run day is not before now, when the first-run day is not before now, when
		/// the first run comes after the last run, or when the read fails.
		/// </summary>
		public TimeSpan GetElaspedTime()
		{
			try
			{
				AuthFields authFields = _readAuthFields();

				DateTime now = DateTime.Now;

				TimeSpan timeDispFromLastRun = now-authFields.LastRunDate;
				TimeSpan timeDispFromFirstRun = now-authFields.FirstRunDate;

				if(timeDispFromLastRun.TotalSeconds<=0)
				{
					throw new SecurityException("License validation error");
				}
				if( (timeDispFromFirstRun.TotalSeconds <= 0) || (timeDispFromFirstRun < timeDispFromLastRun) )
				{
					throw new SecurityException("License validation error");
				}


				return timeDispFromFirstRun;
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}
		}

		/// <summary>
		/// Reads the file again on each call; any failure, including a hash mismatch, becomes
		/// SecurityException.
		/// </summary>
		public bool IsFullUser()
		{
			bool isFullUser;

			try
			{
				isFullUser = _readAuthFields().FullUser;
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");				
			}

			return isFullUser;
		}

		public bool IsLockedOut()
		{
			bool isLockedOut;

			try
			{
				isLockedOut = _readAuthFields().LockoutFlag;
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}

			return isLockedOut;
		}

		/// <summary>
		/// Hashes the application key where the other overload takes an email, so this matches only
		/// the hash of the application key followed by the private key.
		/// </summary>
		public bool IsValidUnlockCode(string UnlockCode)
		{
			return IsValidUnlockCode(_applicationKey, UnlockCode);
		}		

		/// <summary>
		/// Valid only when UnlockCode equals CalculateHash of Email followed by the private key
		/// exactly, including the upper-case hex and the hyphens.
		/// </summary>
		public bool IsValidUnlockCode(string Email, string UnlockCode)
		{
			try
			{
				string[]hashMaterial = {Email, _privateKey};
				string validHash = CalculateHash(hashMaterial);

				if(validHash.Equals(UnlockCode)) return true;
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}

			return false;
		}
		
		/// <summary>
		/// Overwrites the file with both dates set to now, lockout on, full user off and the email
		/// cleared.
		/// </summary>
		public void LockApplication()
		{
			try
			{
				AuthFields authFields;				
				authFields.FirstRunDate = DateTime.Now;
				authFields.LastRunDate = DateTime.Now;
				authFields.LockoutFlag = true;
				authFields.FullUser = false;
				authFields.EmailAddress = string.Empty;

				string[]fileHashMaterial = {authFields.FirstRunDate.ToLongDateString(), 
											  authFields.LastRunDate.ToLongDateString(), 
											  authFields.LockoutFlag.ToString(),
											  authFields.FullUser.ToString(), 
											  authFields.EmailAddress, _privateKey};
				authFields.FileHash = CalculateHash(fileHashMaterial);
				authFields.NeverRun = false;

				_writeAuthFields(authFields);
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}
		}

		/// <summary>
		/// Overwrites the file as a full user with the given email, both dates set to now and
		/// lockout off. A null email fails inside _writeAuthFields and surfaces as
		/// SecurityException.
		/// </summary>
		public void UnlockApplication(string EmailAddress)
		{
			try
			{
				AuthFields authFields;
				authFields.FirstRunDate = DateTime.Now;
				authFields.LastRunDate = DateTime.Now;			
				authFields.LockoutFlag = false;
				authFields.FullUser = true;
				authFields.EmailAddress = EmailAddress;
			
				string[]fileHashMaterial = {authFields.FirstRunDate.ToLongDateString(), 
											  authFields.LastRunDate.ToLongDateString(), 
											  authFields.LockoutFlag.ToString(), 
											  authFields.FullUser.ToString(), 
											  authFields.EmailAddress, _privateKey};
				authFields.FileHash = CalculateHash(fileHashMaterial);
				authFields.NeverRun = false;

				_writeAuthFields(authFields);
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}
		}

		/// <summary>
		/// Read-modify-write: keeps every field and replaces only the last-run date with today.
		/// </summary>
		public void UpdateLastRunDate()
		{
			try
			{
				AuthFields authFields = _readAuthFields();
				authFields.LastRunDate = DateTime.Now;
				_writeAuthFields(authFields);
			}
			catch(Exception)
			{
				throw new SecurityException("License validation error");
			}
 		}
	}
}
