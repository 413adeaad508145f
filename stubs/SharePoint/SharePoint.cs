// Stand-in for the SharePoint object model (Microsoft.SharePoint): the context web comes from the host's appSettings
// ("SharePointSiteUrl" for its URL, "SharePointSiteFolder" for the local folder holding the site's files);
// a list is a sub-folder of the site, an item a file in it (ids 1.. in name order, UniqueId a stable GUID of its path).
namespace Microsoft.SharePoint
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    public class SPWeb
    {
        private readonly string _folder;

        internal SPWeb(string url, string folder)
        {
            this.Url = url.TrimEnd('/');
            this._folder = folder;
        }

        public string Url { get; private set; }

        /// <summary>The list kept in the site's sub-folder of that name (the web-relative URL of the list).</summary>
        public SPList GetList(string listUrl)
        {
            string folder = Path.Combine(this._folder, listUrl.Trim('/'));
            if (!Directory.Exists(folder))
            {
                throw new FileNotFoundException("List not found: " + listUrl);
            }
            return new SPList(listUrl.Trim('/'), folder);
        }
    }

    public class SPList
    {
        private readonly string _folder;

        internal SPList(string rootFolder, string folder)
        {
            this.RootFolder = rootFolder;
            this._folder = folder;
        }

        /// <summary>Web-relative folder of the list.</summary>
        internal string RootFolder { get; private set; }

        /// <summary>The id-th file of the folder in name order, or null when there is none.</summary>
        public SPListItem GetItemById(int id)
        {
            string[] files = Directory.GetFiles(this._folder).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray();
            if (id < 1 || id > files.Length)
            {
                return null;
            }
            return new SPListItem(this, id, Path.GetFileName(files[id - 1]));
        }
    }

    public class SPListItem
    {
        internal SPListItem(SPList list, int id, string name)
        {
            this.ID = id;
            this.Name = name;
            this.Url = list.RootFolder + "/" + name;
            this.File = new SPFile(name);
            using (MD5 md5 = MD5.Create())
            {
                this.UniqueId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(this.Url.ToLowerInvariant())));
            }
        }

        public int ID { get; private set; }

        public Guid UniqueId { get; private set; }

        /// <summary>The file name without its extension.</summary>
        public string Title
        {
            get { return Path.GetFileNameWithoutExtension(this.Name); }
        }

        public string Name { get; private set; }

        /// <summary>Web-relative URL of the item's file.</summary>
        public string Url { get; private set; }

        public SPFile File { get; private set; }
    }

    public class SPFile
    {
        internal SPFile(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    using System.Configuration;
    using System.Web;

    public class SPControl
    {
        public static SPWeb GetContextWeb(HttpContext context)
        {
            return new SPWeb(ConfigurationManager.AppSettings["SharePointSiteUrl"], ConfigurationManager.AppSettings["SharePointSiteFolder"]);
        }
    }
}
