// Stand-in for the ASP.NET membership store: a MembershipProvider that reads its users from a text file of
// "user:email" lines, named by the provider's "usersFile" attribute in the host's config. Only user look-up is served.
namespace PPTshare.Membership
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Web.Security;

    public class FileMembershipProvider : MembershipProvider
    {
        private string _usersFile;

        public override void Initialize(string name, NameValueCollection config)
        {
            this._usersFile = config["usersFile"];
            config.Remove("usersFile");
            base.Initialize(name, config);
        }

        /// <summary>The user of that name from the file, or null when the file has none.</summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            foreach (string line in File.ReadAllLines(this._usersFile))
            {
                int i = line.IndexOf(':');
                if (i > 0 && string.Equals(line.Substring(0, i).Trim(), username, StringComparison.OrdinalIgnoreCase))
                {
                    DateTime now = DateTime.Now;
                    // Every date is the time of this call and the provider user key is null,
                    // unlike SqlMembershipProvider, which returns the stored dates and the user's
                    // key.
                    return new MembershipUser(this.Name, line.Substring(0, i).Trim(), null, line.Substring(i + 1).Trim(), null, null, true, false, now, now, now, now, now);
                }
            }
            return null;
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return 0; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
        public override int MinRequiredPasswordLength { get { return 0; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override string PasswordStrengthRegularExpression { get { return null; } }
        /// <summary>
        /// Each member from here down throws NotSupportedException, unlike SqlMembershipProvider,
        /// which serves them from its database. ValidateUser is among them, so this stub cannot
        /// check passwords.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool ValidateUser(string username, string password) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
