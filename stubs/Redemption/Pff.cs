// Stand-in for the Redemption library (not to be had here): the calls into Debian's libpff1
// (libpff.so.1), which reads the .pst and .ost files for it. Every out-handle goes in as
// IntPtr.Zero, as libpff refuses one that is already set.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Redemption
{
    internal static class Pff
    {
        const string Lib = "libpff.so.1";

        [DllImport(Lib)] internal static extern int libpff_file_initialize(ref IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_open(IntPtr file, string filename, int flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_close(IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_free(ref IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_type(IntPtr file, out byte type, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_message_store(IntPtr file, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_root_folder(IntPtr file, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_item_by_identifier(IntPtr file, uint id, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_identifier(IntPtr item, out uint id, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_number_of_record_sets(IntPtr item, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_utf8_string_size(IntPtr item, int set, uint type, out UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_utf8_string(IntPtr item, int set, uint type, byte[] value, UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_binary_data_size(IntPtr item, int set, uint type, out UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_binary_data(IntPtr item, int set, uint type, byte[] value, UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_filetime(IntPtr item, int set, uint type, out ulong value, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_32bit(IntPtr item, int set, uint type, out uint value, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_multi_value(IntPtr item, int set, uint type, ref IntPtr multi, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_multi_value_get_number_of_values(IntPtr multi, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_multi_value_get_value_binary_data_size(IntPtr multi, int index, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_multi_value_get_value_binary_data(IntPtr multi, int index, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name_size(IntPtr folder, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name(IntPtr folder, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_folders(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_sub_folder(IntPtr folder, int index, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_messages(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_sub_message(IntPtr folder, int index, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_plain_text_body_size(IntPtr message, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_plain_text_body(IntPtr message, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_html_body_size(IntPtr message, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_html_body(IntPtr message, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_number_of_attachments(IntPtr message, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_attachment(IntPtr message, int index, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_recipients(IntPtr message, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_attachment_get_type(IntPtr attachment, out int type, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_attachment_get_data_size(IntPtr attachment, out ulong size, ref IntPtr error);
        [DllImport(Lib)] internal static extern IntPtr libpff_attachment_data_read_buffer(IntPtr attachment, byte[] buffer, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_attachment_get_item(IntPtr attachment, ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_error_free(ref IntPtr error);

        /// <summary>Sets the error libpff reported free again and tells whether the call succeeded.</summary>
        internal static bool Ok(int result, ref IntPtr error)
        {
            if (error != IntPtr.Zero)
            {
                libpff_error_free(ref error);
                error = IntPtr.Zero;
            }
            return result == 1;
        }

        internal delegate int SizeOf(IntPtr item, out UIntPtr size, ref IntPtr error);
        internal delegate int Read(IntPtr item, byte[] value, UIntPtr size, ref IntPtr error);

        /// <summary>A value that libpff gives by its size first, then its bytes; null where the item lacks it.</summary>
        internal static byte[] Bytes(IntPtr item, SizeOf sizeOf, Read read)
        {
            IntPtr error = IntPtr.Zero;
            UIntPtr size;
            if (!Ok(sizeOf(item, out size, ref error), ref error))
            {
                return null;
            }
            byte[] data = new byte[(int)size];
            return Ok(read(item, data, size, ref error), ref error) ? data : null;
        }

        internal static string Utf8(byte[] data)
        {
            return data == null ? null : Encoding.UTF8.GetString(data).TrimEnd('\0');
        }

        /// <summary>A string property of one record set, or null where the item lacks it.</summary>
        internal static string String(IntPtr item, int set, uint type)
        {
            return Utf8(Bytes(item,
                (IntPtr i, out UIntPtr size, ref IntPtr error) => libpff_item_get_entry_value_utf8_string_size(i, set, type, out size, 0, ref error),
                (IntPtr i, byte[] value, UIntPtr size, ref IntPtr error) => libpff_item_get_entry_value_utf8_string(i, set, type, value, size, 0, ref error)));
        }

        internal static byte[] Binary(IntPtr item, int set, uint type)
        {
            return Bytes(item,
                (IntPtr i, out UIntPtr size, ref IntPtr error) => libpff_item_get_entry_value_binary_data_size(i, set, type, out size, 0, ref error),
                (IntPtr i, byte[] value, UIntPtr size, ref IntPtr error) => libpff_item_get_entry_value_binary_data(i, set, type, value, size, 0, ref error));
        }

        /// <summary>A time property as local time, or null where the item lacks it.</summary>
        internal static DateTime? Time(IntPtr item, uint type)
        {
            IntPtr error = IntPtr.Zero;
            ulong value;
            if (!Ok(libpff_item_get_entry_value_filetime(item, 0, type, out value, 0, ref error), ref error) || value == 0)
            {
                return null;
            }
            return DateTime.FromFileTime((long)value);
        }

        internal static uint? Number(IntPtr item, int set, uint type)
        {
            IntPtr error = IntPtr.Zero;
            uint value;
            return Ok(libpff_item_get_entry_value_32bit(item, set, type, out value, 0, ref error), ref error) ? value : (uint?)null;
        }
    }
}
