/*
 * Pairs a remote library folder with a local folder and works out what synchronising them
 * requires. GetLorvaViaFolder authenticates, checks that the remote folder exists and replaces
 * OnlineFolder with the tree returned by the web service, which Compare then walks. At whichever
 * of those steps fails, it throws an exception tagged LOGIN, FOLDEREXISTANCE or GETFOLDER in
 * Source. Compare matches both trees by name, setting each remote file's status from the
 * timestamps and marking local files absent online for deletion. The service calls send the
 * credential or cookies that AuthenticateUser stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

using Valbetro.PPTshare.Desktop;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.WSSAuthentication;
using Valbetro.PPTshare.Desktop.LorvaViaService;

namespace LorvaVia.Sync
{
    public class OnlineLocation
    {
        private String _id;
        private OnlineLibraryFolder _onlineFolder;
        private LocalLibraryFolder _localFolder;
        private List<OnlineLibraryFile> _updateFilesList = new List<OnlineLibraryFile>();
        private string _userName;
        private string _userPassword;
        private string _domain;
        private SyncTypes.Authentication _authentication;
        private CookieContainer _WSScookieContainer;
        private NetworkCredential _netCredential;
        private SyncTypes.Location _locationType;
        private string _serviceUrl;

        #region Public properties
        public String Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public OnlineLibraryFolder OnlineFolder
        {
            get { return _onlineFolder; }
            set { _onlineFolder = value; }
        }

        public LocalLibraryFolder LocalFolder
        {
            get { return _localFolder; }
            set { _localFolder = value; }
        }

        public List<OnlineLibraryFile> UpdateFilesList
        {
            get { return _updateFilesList; }
            set { _updateFilesList = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string UserPassword
        {
            get { return _userPassword; }
            set { _userPassword = value; }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public SyncTypes.Authentication Authentication
        {
            get { return _authentication; }
            set { _authentication = value; }
        }

        public CookieContainer WSSCookieContainer
        {
            get { return _WSScookieContainer; }
            set { _WSScookieContainer = value; }
        }

        public NetworkCredential NetCredential
        {
            get { return _netCredential; }
            set { _netCredential = value; }
        }

        public SyncTypes.Location LocationType
        {
            get { return _locationType; }
            set { _locationType = value; }
        }

        public string ServiceUrl
        {
            get { return _serviceUrl; }
            set { _serviceUrl = value; }
        }
        #endregion Public properties

        public OnlineLocation()
        { 
        }

        public OnlineLocation(String LibraryId, String LocalPath,
            string RemoteUrl, string RemoteFolderUrl, 
            string UserName, string Password, string Domain, 
            SyncTypes.Authentication authenticationType, SyncTypes.Location locationType)
        {
            _id = LibraryId;
            _userName = UserName;
            _userPassword = Password;
            _domain = Domain;
            _authentication = authenticationType;
            _locationType = locationType;

            // With an empty LocalPath no local folder is created and LocalFolder stays null, so
            // Compare would throw until one is assigned.
            if (LocalPath != string.Empty)
                _localFolder = new LocalLibraryFolder(LocalPath);
            // The remote folder URL is RemoteUrl joined with RemoteFolderUrl by
            // SyncUtil.CombineUrl, while RemoteUrl alone is kept as the base for the SharePoint
            // service endpoints.
            _onlineFolder = new OnlineLibraryFolder(SyncUtil.CombineUrl(RemoteUrl, RemoteFolderUrl));

            _serviceUrl = RemoteUrl;
        }

        public Boolean AuthenticateUser()
        {
            switch (_authentication)
            {
                case SyncTypes.Authentication.Forms:
                    Valbetro.PPTshare.Desktop.WSSAuthentication.Authentication authen = new Valbetro.PPTshare.Desktop.WSSAuthentication.Authentication();
                    authen.CookieContainer = new System.Net.CookieContainer();
                    authen.AllowAutoRedirect = true;
                    // For SharePoint locations the endpoint is the site's authentication.asmx
                    // under _vti_bin; otherwise the URL already set on the proxy is used.
                    if (_locationType == SyncTypes.Location.SharePoint)
                        authen.Url = _serviceUrl + "/_vti_bin/authentication.asmx";

                    LoginResult result = authen.Login(_userName, _userPassword);
                    if (result.ErrorCode == LoginErrorCode.NoError)
                    {
                        // The cookie container is stored only on success; it is what
                        // GetOnlineFolder and DoesOnlineLibraryFolderExist send when
                        // authentication is not Windows.
                        _WSScookieContainer = authen.CookieContainer;
                        return true;
                    }
                    return false;

                case SyncTypes.Authentication.Windows:
                    // Windows mode only builds the credential and reports success without
                    // contacting the server, so wrong credentials surface at the first service
                    // call.
                    _netCredential = new NetworkCredential(_userName, _userPassword, _domain);
                    return true;

                default:
                    return false;
            }
        }

        private Boolean GetOnlineFolder()
        {
            try
            {
                Valbetro.PPTshare.Desktop.LorvaViaService.LorvaViaService service = new Valbetro.PPTshare.Desktop.LorvaViaService.LorvaViaService();
                // DoesOnlineLibraryFolderExist uses the same credential choice and SharePoint
                // endpoint rule; both depend on AuthenticateUser having filled _netCredential or
                // _WSScookieContainer.
                if (_authentication == SyncTypes.Authentication.Windows)
                    service.Credentials = _netCredential;
                else
                    service.CookieContainer = _WSScookieContainer;
                if (_locationType == SyncTypes.Location.SharePoint)
                    service.Url = _serviceUrl + @"/_vti_bin/LorvaViaService.asmx";

                Valbetro.PPTshare.Desktop.LorvaViaService.OnlineLibraryFolder folder = service.GetFolder(_onlineFolder.Url);
                // The folder built in the constructor from the URL is replaced by one built from
                // the service result, and that is the tree Compare walks.
                _onlineFolder = new OnlineLibraryFolder(folder);
                return true;
            }
            catch (Exception ex)
            {
                // Any error is shown to the user and reported as false, which GetLorvaViaFolder
                // turns into a GETFOLDER exception.
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        private Boolean DoesOnlineLibraryFolderExist()
        {
            Valbetro.PPTshare.Desktop.LorvaViaService.LorvaViaService service = new Valbetro.PPTshare.Desktop.LorvaViaService.LorvaViaService();
            if (_authentication == SyncTypes.Authentication.Windows)
                service.Credentials = _netCredential;
            else
                service.CookieContainer = _WSScookieContainer;
            if (_locationType == SyncTypes.Location.SharePoint)
                service.Url = _serviceUrl + @"/_vti_bin/LorvaViaService.asmx";

            // There is no try block here, so a service error leaves GetLorvaViaFolder as is rather
            // than as one of its tagged exceptions.
            return service.DoesFolderExists(_onlineFolder.Url);
        }

        public void GetLorvaViaFolder()
        {
            if (AuthenticateUser())
            {
                if (DoesOnlineLibraryFolderExist())
                {
                    if (GetOnlineFolder()) return;
                    else
                    {
                        Exception ex = new Exception("Failed to get folder information");
                        ex.Source = "GETFOLDER";
                        throw ex;
                    }
                }
                else
                {
                    Exception ex = new Exception("The LorvaVia folder location "
                        + _onlineFolder.Url + " is invalid.\nPlease recheck your information");
                    ex.Source = "FOLDEREXISTANCE";
                    throw ex;
                }
            }
            else
            {
                Exception ex = new Exception("Login failed to authenticate");
                ex.Source = "LOGIN";
                throw ex;
            }
        }

        public void Compare()
        {
            // The online-to-local pass sets statuses on remote files; the local-to-online pass
            // only marks local files missing online. Overload resolution by argument types picks
            // each pass.
            Compare(_onlineFolder, _localFolder);
            Compare(_localFolder, _onlineFolder);
        }

        private void Compare(OnlineLibraryFolder onlineFolder, LocalLibraryFolder localFolder)
        {
            foreach (OnlineLibraryFile file in onlineFolder.Files.Values)
            {
                if (localFolder.Files.ContainsKey(file.Name))
                {
                    // The local time is copied onto the remote file before comparing. A local copy
                    // at 10:00 against a remote 11:00 gives Updated, the reverse gives Older, and
                    // equal times give Current; a name missing locally gives New.
                    file.LocalTimeLastModified = localFolder.Files[file.Name].TimeLastModified;

                    if (localFolder.Files[file.Name].TimeLastModified < file.TimeLastModified)
                        file.Status = OnlineLibraryFile.SyncStatus.Updated;
                    else if (localFolder.Files[file.Name].TimeLastModified > file.TimeLastModified)
                        file.Status = OnlineLibraryFile.SyncStatus.Older;
                    else
                        file.Status = OnlineLibraryFile.SyncStatus.Current;
                }
                else
                {
                    file.Status = OnlineLibraryFile.SyncStatus.New;
                }
            }

            foreach (OnlineLibraryFolder folder in onlineFolder.SubFolders.Values)
            {
                // A remote subfolder with no local counterpart has every file in it and below it
                // marked New.
                if (localFolder.SubFolders.ContainsKey(folder.Name))
                    Compare(folder, localFolder.SubFolders[folder.Name]);
                else
                    MarkFolderFilesAsNew(folder);
            }
        }

        private void Compare(LocalLibraryFolder localFolder, OnlineLibraryFolder onlineFolder)
        {
            foreach (LocalLibraryFile file in localFolder.Files.Values)
            {
                // Local files found online keep their status; only the missing ones are set to
                // Delete.
                if (!onlineFolder.Files.ContainsKey(file.Name))
                    file.Status = LocalLibraryFile.SyncStatus.Delete;
            }

            foreach (LocalLibraryFolder folder in localFolder.SubFolders.Values)
            {
                // Local subfolders absent online are not visited, so their files are not marked
                // Delete.
                if (onlineFolder.SubFolders.ContainsKey(folder.Name))
                    Compare(folder, onlineFolder.SubFolders[folder.Name]);
            }
        }

        private void MarkFolderFilesAsNew(OnlineLibraryFolder folder)
        {
            foreach (OnlineLibraryFile file in folder.Files.Values)
            {
                file.Status = OnlineLibraryFile.SyncStatus.New;
            }

            foreach (OnlineLibraryFolder subFolder in folder.SubFolders.Values)
            {
                // Recursion carries the New status down through every nested subfolder of a
                // missing branch.
                MarkFolderFilesAsNew(subFolder);
            }
        }
    }
}
