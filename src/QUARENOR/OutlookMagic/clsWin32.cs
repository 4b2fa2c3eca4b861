/*
 * Creates nested destination folders and moves files into them through Win32 calls that use the
 * \\?\ long-path prefix. MoveMSG joins the destination with a relative subpath and asks CreateDirW
 * to create each level and return the prefixed folder. It then moves the temporary file there, and
 * a failed move is only logged. Folder paths already built are remembered in a list kept per
 * instance.
 */
using log4net;

namespace QUARENOR.OutlookMagic
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Runtime.InteropServices;

    internal class clsWin32
    {
        // Import the function
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Unicode)]
        private static extern bool CreateDirectoryW(string lpPathName, IntPtr lpSecurityAttributes);

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool MoveFile(string src, string dst);

        private log4net.ILog m_LogFile;
        /// <summary>
        /// Records the prefixed folder paths that CreateDirW returns for this instance.
        /// </summary>
        private System.Collections.ArrayList m_arrpath;
        public clsWin32() 
        {
            this.m_LogFile = LogManager.GetLogger(typeof(clsWin32));
            this.m_arrpath = new ArrayList();
        }
       

        public string SpecialChar(string path) 
        {
            return null;
        }

        /// <summary>
        /// Returns the created folder in \\?\ form, or null when an exception occurs before the
        /// result is set; exceptions are swallowed.
        /// </summary>
        private string CreateDirW(string p_folderPath,bool p_browser) 
        {
            string _path = "\\\\?";
                string _f_path = null;
                try
                {
                    if (p_browser)
                    {
                        string[] arrPath = p_folderPath.Split('\\');
                        for (int i = 0; i < arrPath.Length; i++)
                        {
                            if (arrPath[i] != "")
                            {
                                _path = _path + arrPath[i];
                                CreateDirectoryW(_path, IntPtr.Zero);
                            }
                        }
                    }
                    else
                    {
                        string[] str = p_folderPath.Split('\\');
                        if (m_arrpath == null)
                        {
                            this.m_arrpath.Add("start");
                        }
                        // A path already in the list is returned as given, without creating
                        // anything.
                        if (this.m_arrpath.Contains(p_folderPath))
                        {
                            _path = p_folderPath;
                        }
                        else
                        {
                            // Each non-empty segment is appended after a backslash, so "C:\a\b"
                            // creates \\?\C:, \\?\C:\a and \\?\C:\a\b in that order; a share
                            // "\\server\share\a" takes the UNC form, \\?\UNC\server\share\a.
                            if (p_folderPath.StartsWith("\\\\"))
                            {
                                _path = _path + "\\UNC";
                            }
                            for (int i = 0; i < str.Length; i++)
                            {
                                if (str[i] != "")
                                {
                                    _path = _path + "\\" + str[i];
                                    // The result of each CreateDirectoryW call is ignored, so
                                    // levels that already exist fail quietly and the loop goes on
                                    // to the deeper ones.
                                    CreateDirectoryW(_path, IntPtr.Zero);
                                }
                            }
                        }

                    }
                    _f_path = _path;
                    if (!this.m_arrpath.Contains(p_folderPath))
                    {
                        m_arrpath.Add(_path);
                    }
                }
                catch (Exception ex)
                    {
                    }
                return _f_path;
            
        }


        internal  void MoveMSG(string p_TempFilePath, string p_Destination, string p_appendedstr)
        {
            // Leading backslashes are trimmed so that joining never doubles the separator:
            // destination D:\out with \Inbox\x gives D:\out\Inbox\x.
            p_appendedstr = p_appendedstr.TrimStart('\\');
            if (p_Destination.EndsWith("\\"))
            {
                p_Destination = p_Destination + p_appendedstr;
            }
            else
            {
                p_Destination = p_Destination + "\\" + p_appendedstr;
            }
            string _filename = Path.GetFileName(p_TempFilePath);
            string folderPath = CreateDirW(p_Destination, false);
            String new_location_destination = folderPath + "\\" + _filename;

            // Doubled separators are collapsed because a \\?\ path is passed on without
            // normalization; a share path, left with one leading backslash, takes the UNC form.
            p_TempFilePath = p_TempFilePath.Replace("\\\\", "\\");
            // For example, C:\tmp\a.msg becomes \\?\C:\tmp\a.msg, and \\srv\s\a.msg, collapsed to
            // \srv\s\a.msg, becomes \\?\UNC\srv\s\a.msg.
            String sourcePath = (p_TempFilePath.StartsWith("\\") ? "\\\\?\\UNC" : "\\\\?\\") + p_TempFilePath;

            // When MoveFile fails, the file stays at its source and only an error is logged; the
            // caller gets no signal.
            if (!MoveFile(sourcePath, new_location_destination))
            {
                m_LogFile.Error("File not moved and will be found at the location :"+sourcePath);

            }
        }
    }
}
