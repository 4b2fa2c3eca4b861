// Stand-in for the Redemption library (not to be had here): the session, the store, its folders
// and their item lists, with only the members that FrmMain calls. Debian's libpff1 reads the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Redemption
{
    public enum rdoMsgFileFormat { olMsgFileFormatUnicode, olMsgFileFormatAnsi }

    public enum rdoSaveAsType { olMSG, olRFC822, olHTML, olMHTML, olRTF, olTXT, olVCard, olVCal }

    public class RDOSession
    {
        IntPtr m_File;

        /// <summary>
        /// Opens an Outlook data file; the format asked for must be the file's own (32-bit ANSI or
        /// 64-bit Unicode), else it throws, as does a file that is no Outlook data file.
        /// </summary>
        public RDOPstStore LogonPstStore(string path, rdoMsgFileFormat format, object name, object password, object encryption)
        {
            // The stub opens only a file that already exists, and it never reads the name,
            // password or encryption arguments, whereas Redemption creates a new data file when
            // the path is missing and uses the display name and password it is given.
            IntPtr file = IntPtr.Zero, error = IntPtr.Zero;
            Pff.Ok(Pff.libpff_file_initialize(ref file, ref error), ref error);
            if (!Pff.Ok(Pff.libpff_file_open(file, path.Replace('\\', Path.DirectorySeparatorChar), 1, ref error), ref error))
            {
                Pff.libpff_file_free(ref file, ref error);
                throw new IOException(path + " is not an Outlook data file.");
            }
            byte type;
            Pff.Ok(Pff.libpff_file_get_type(file, out type, ref error), ref error);
            if ((type == 32) != (format == rdoMsgFileFormat.olMsgFileFormatAnsi))
            {
                Pff.libpff_file_close(file, ref error);
                Pff.libpff_file_free(ref file, ref error);
                throw new IOException(path + " is not in the " + format + " format.");
            }
            Logoff();
            m_File = file;
            return new RDOPstStore(file);
        }

        public void Logoff()
        {
            IntPtr error = IntPtr.Zero;
            if (m_File != IntPtr.Zero)
            {
                Pff.libpff_file_close(m_File, ref error);
                Pff.libpff_file_free(ref m_File, ref error);
            }
        }
    }

    public class RDOPstStore
    {
        internal readonly IntPtr File;
        internal readonly string DisplayName;
        internal readonly byte[] RecordKey;
        RDOFolder2 m_IPMRoot;
        RDOFolder2 m_SearchRoot;

        internal RDOPstStore(IntPtr file)
        {
            File = file;
            IntPtr store = IntPtr.Zero, root = IntPtr.Zero, error = IntPtr.Zero;
            if (Pff.Ok(Pff.libpff_file_get_message_store(file, ref store, ref error), ref error))
            {
                DisplayName = Pff.String(store, 0, 0x3001);
                RecordKey = Pff.Binary(store, 0, 0x0FF9);
                byte[] ipmEntryId = Pff.Binary(store, 0, 0x35E0);
                if (ipmEntryId != null && ipmEntryId.Length >= 24)
                {
                    root = Item(BitConverter.ToUInt32(ipmEntryId, 20));
                }
            }
            if (root == IntPtr.Zero)
            {
                Pff.Ok(Pff.libpff_file_get_root_folder(file, ref root, ref error), ref error);
            }
            m_IPMRoot = new RDOFolder2(this, root, null);
            DisplayName = DisplayName ?? m_IPMRoot.Name;
        }

        /// <summary>An item of the file by its identifier, or null.</summary>
        internal IntPtr Item(uint identifier)
        {
            IntPtr item = IntPtr.Zero, error = IntPtr.Zero;
            Pff.Ok(Pff.libpff_file_get_item_by_identifier(File, identifier, ref item, ref error), ref error);
            return item;
        }

        public RDOFolder IPMRootFolder
        {
            get { return m_IPMRoot; }
        }

        /// <summary>The folder that holds the search folders; they live in memory only.</summary>
        public RDOFolder SearchRootFolder
        {
            // This search root is an empty folder named "Finder" that is built in memory and never
            // read from the file, whereas Redemption gives the store's own search root folder.
            get { return m_SearchRoot ?? (m_SearchRoot = new RDOFolder2(this, IntPtr.Zero, null) { m_Name = "Finder" }); }
        }
    }

    public class RDOFolder
    {
        internal readonly RDOPstStore Store;
        internal readonly IntPtr Handle;
        internal readonly RDOFolder Parent;
        internal string m_Name;
        RDOFolders m_Folders;

        internal RDOFolder(RDOPstStore store, IntPtr handle, RDOFolder parent)
        {
            Store = store;
            Handle = handle;
            Parent = parent;
            if (handle != IntPtr.Zero)
            {
                m_Name = Pff.Utf8(Pff.Bytes(handle, Pff.libpff_folder_get_utf8_name_size, Pff.libpff_folder_get_utf8_name));
            }
        }

        public string Name
        {
            get { return m_Name ?? ""; }
        }

        /// <summary>"\\Store\Folder\Sub folder"; the IPM root is "\\Store".</summary>
        public string FolderPath
        {
            get { return Parent == null ? "\\\\" + Store.DisplayName : Parent.FolderPath + "\\" + Name; }
        }

        public virtual RDOItems Items
        {
            get { return new RDOItems(this); }
        }

        public RDOFolders Folders
        {
            get { return m_Folders ?? (m_Folders = new RDOFolders(this)); }
        }

        /// <summary>Takes the folder out of its parent's list; the file itself is never written.</summary>
        public void Delete()
        {
            // Redemption's Delete removes the folder from the store itself, but here the folder
            // only leaves the list in memory, and it comes back if the parent's folders are read
            // again.
            if (Parent != null)
            {
                Parent.Folders.m_List.Remove(this);
            }
        }
    }

    public class RDOFolder2 : RDOFolder
    {
        internal RDOFolder2(RDOPstStore store, IntPtr handle, RDOFolder parent) : base(store, handle, parent)
        {
        }
    }

    public class RDOFolders : IEnumerable
    {
        readonly RDOFolder m_Owner;
        internal readonly List<RDOFolder> m_List = new List<RDOFolder>();

        internal RDOFolders(RDOFolder owner)
        {
            m_Owner = owner;
            IntPtr error = IntPtr.Zero;
            int count = 0;
            if (owner.Handle != IntPtr.Zero)
            {
                Pff.Ok(Pff.libpff_folder_get_number_of_sub_folders(owner.Handle, out count, ref error), ref error);
            }
            for (int i = 0; i < count; i++)
            {
                IntPtr sub = IntPtr.Zero;
                if (Pff.Ok(Pff.libpff_folder_get_sub_folder(owner.Handle, i, ref sub, ref error), ref error))
                {
                    m_List.Add(new RDOFolder2(owner.Store, sub, owner));
                }
            }
        }

        public int Count
        {
            get { return m_List.Count; }
        }

        /// <summary>1-based, as in Outlook.</summary>
        public RDOFolder this[int index]
        {
            get { return m_List[index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_List.ToArray().GetEnumerator();
        }

        /// <summary>
        /// The type argument is never read, and the new folder exists only in this list in memory,
        /// whereas Redemption creates the search folder in the store.
        /// </summary>
        public RDOSearchFolder AddSearchFolder(string name, object type)
        {
            RDOSearchFolder folder = new RDOSearchFolder(m_Owner.Store, m_Owner) { m_Name = name };
            m_List.Add(folder);
            return folder;
        }
    }

    public class RDOItems : IEnumerable
    {
        readonly RDOFolder m_Folder;
        readonly List<RDOMail> m_List;

        internal RDOItems(RDOFolder folder)
        {
            m_Folder = folder;
        }

        internal RDOItems(List<RDOMail> list)
        {
            m_List = list;
        }

        public int Count
        {
            get
            {
                if (m_List != null)
                {
                    return m_List.Count;
                }
                IntPtr error = IntPtr.Zero;
                int count = 0;
                if (m_Folder.Handle != IntPtr.Zero)
                {
                    Pff.Ok(Pff.libpff_folder_get_number_of_sub_messages(m_Folder.Handle, out count, ref error), ref error);
                }
                return count;
            }
        }

        /// <summary>Reads the folder's messages one at a time, as the loop asks for them.</summary>
        public IEnumerator GetEnumerator()
        {
            if (m_List != null)
            {
                foreach (RDOMail mail in m_List)
                {
                    yield return mail;
                }
                yield break;
            }
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                IntPtr item = IntPtr.Zero, error = IntPtr.Zero;
                if (Pff.Ok(Pff.libpff_folder_get_sub_message(m_Folder.Handle, i, ref item, ref error), ref error))
                {
                    yield return RDOMail.Create(m_Folder.Store, item, m_Folder);
                }
            }
        }

        /// <summary>A new item of that class, in memory only: nothing saves it into the store.</summary>
        public RDOMail Add(string messageClass)
        {
            RDOMail mail = messageClass == "IPM.Contact" ? new RDOContactItem() : new RDOMail();
            mail.m_Parent = m_Folder;
            mail.m_MessageClass = messageClass;
            return mail;
        }
    }

    public class RDOSearchFolder : RDOFolder2
    {
        readonly List<RDOMail> m_Found = new List<RDOMail>();
        public readonly RDOSearchContainers SearchContainers = new RDOSearchContainers();
        public readonly RDOSearchCriteria SearchCriteria = new RDOSearchCriteria();
        public bool IsRecursiveSearch;
        public bool IsForegroundSearch;

        internal RDOSearchFolder(RDOPstStore store, RDOFolder parent) : base(store, IntPtr.Zero, parent)
        {
        }

        public override RDOItems Items
        {
            get { return new RDOItems(m_Found); }
        }

        /// <summary>A foreground search: done before it returns.</summary>
        public bool IsRebuild
        {
            get { return false; }
        }

        /// <summary>Collects the containers' items (and their sub-folders', when recursive) that match AsSQL.</summary>
        public void Start()
        {
            // IsForegroundSearch is never read: this stub always searches at once, on the calling
            // thread, by reading each message through libpff, whereas Redemption hands the
            // criteria to the store and lets the store run the search.
            SqlCondition condition = SqlCondition.Parse(SearchCriteria.AsSQL);
            m_Found.Clear();
            foreach (RDOFolder folder in SearchContainers.m_List)
            {
                Search(folder, condition);
            }
        }

        void Search(RDOFolder folder, SqlCondition condition)
        {
            foreach (RDOMail mail in folder.Items)
            {
                if (condition.Matches(mail))
                {
                    m_Found.Add(mail);
                }
            }
            if (IsRecursiveSearch)
            {
                foreach (RDOFolder sub in folder.Folders)
                {
                    Search(sub, condition);
                }
            }
        }
    }

    public class RDOSearchContainers
    {
        internal readonly List<RDOFolder> m_List = new List<RDOFolder>();

        public void Add(RDOFolder folder)
        {
            m_List.Add(folder);
        }
    }

    public class RDOSearchCriteria
    {
        public string AsSQL;
    }
}
