// Stand-in for the Redemption library (not to be had here): one item of the store and its
// SaveAs. MsgKit writes .msg, MimeKit writes .eml and .mht; the other types are plain text
// files written here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MimeKit;

namespace Redemption
{
    public class RDOMail
    {
        internal RDOPstStore m_Store;
        internal IntPtr m_Item;
        internal RDOFolder m_Parent;
        internal string m_MessageClass;
        static readonly Encoding Plain = new UTF8Encoding(false);
        string m_Body;
        string m_HTMLBody;

        /// <summary>An RDOContactItem for IPM.Contact, an RDODistListItem for IPM.DistList.</summary>
        internal static RDOMail Create(RDOPstStore store, IntPtr item, RDOFolder parent)
        {
            string messageClass = Pff.String(item, 0, 0x001A) ?? "IPM.Note";
            RDOMail mail = messageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase) ? new RDOContactItem()
                : messageClass.StartsWith("IPM.DistList", StringComparison.OrdinalIgnoreCase) ? new RDODistListItem() : new RDOMail();
            mail.m_Store = store;
            mail.m_Item = item;
            mail.m_Parent = parent;
            mail.m_MessageClass = messageClass;
            return mail;
        }

        internal string Text(uint type)
        {
            return m_Item == IntPtr.Zero ? null : Pff.String(m_Item, 0, type);
        }

        internal DateTime? Time(uint type)
        {
            return m_Item == IntPtr.Zero ? null : Pff.Time(m_Item, type);
        }

        public string MessageClass
        {
            get { return m_MessageClass; }
        }

        /// <summary>The subject without the prefix marker that the file may store before it.</summary>
        public string Subject
        {
            get
            {
                string subject = Text(0x0037);
                return subject != null && subject.Length > 1 && subject[0] == '\u0001' ? subject.Substring(2) : subject;
            }
        }

        public string SenderName
        {
            get { return Text(0x0C1A); }
        }

        public string SenderEmailAddress
        {
            get { return Text(0x5D01) ?? Text(0x0C1F); }
        }

        /// <summary>The delivery time; an item that has none answers 1 Jan 4501, as Outlook does.</summary>
        public DateTime ReceivedTime
        {
            get { return Time(0x0E06) ?? new DateTime(4501, 1, 1); }
        }

        public DateTime CreationTime
        {
            get { return Time(0x3007) ?? new DateTime(4501, 1, 1); }
        }

        /// <summary>The store's record key and the item's identifier, in hex.</summary>
        public string EntryID
        {
            get
            {
                uint id = 0;
                IntPtr error = IntPtr.Zero;
                Pff.Ok(Pff.libpff_item_get_identifier(m_Item, out id, ref error), ref error);
                return "00000000" + BitConverter.ToString(m_Store.RecordKey ?? new byte[0]).Replace("-", "") + BitConverter.ToString(BitConverter.GetBytes(id)).Replace("-", "");
            }
        }

        public RDOFolder Parent
        {
            get { return m_Parent; }
        }

        public string Body
        {
            get
            {
                if (m_Body == null && m_Item != IntPtr.Zero)
                {
                    m_Body = Pff.Utf8(Pff.Bytes(m_Item, Pff.libpff_message_get_plain_text_body_size, Pff.libpff_message_get_plain_text_body));
                }
                return m_Body ?? "";
            }
            set { m_Body = value; }
        }

        /// <summary>The HTML body in the message's own code page; a plain-text message gives its text as HTML.</summary>
        public string HTMLBody
        {
            get
            {
                byte[] data = m_HTMLBody == null && m_Item != IntPtr.Zero ? Pff.Bytes(m_Item, Pff.libpff_message_get_html_body_size, Pff.libpff_message_get_html_body) : null;
                if (data != null)
                {
                    uint? codePage = Pff.Number(m_Item, 0, 0x3FDE);
                    m_HTMLBody = (codePage.HasValue ? Encoding.GetEncoding((int)codePage.Value) : Encoding.UTF8).GetString(data).TrimEnd('\0');
                }
                return m_HTMLBody ?? "<html><body>" + WebUtility.HtmlEncode(Body).Replace("\r\n", "\n").Replace("\n", "<br/>\n") + "</body></html>";
            }
            set { m_HTMLBody = value; }
        }

        public RDOAttachments Attachments
        {
            get { return new RDOAttachments(this); }
        }

        /// <summary>(name, address, type: 1 To, 2 Cc, 3 Bcc) of each recipient.</summary>
        internal List<Tuple<string, string, uint>> Recipients()
        {
            List<Tuple<string, string, uint>> list = new List<Tuple<string, string, uint>>();
            IntPtr recipients = IntPtr.Zero, error = IntPtr.Zero;
            int count;
            if (m_Item == IntPtr.Zero || !Pff.Ok(Pff.libpff_message_get_recipients(m_Item, ref recipients, ref error), ref error)
                || !Pff.Ok(Pff.libpff_item_get_number_of_record_sets(recipients, out count, ref error), ref error))
            {
                return list;
            }
            for (int i = 0; i < count; i++)
            {
                list.Add(Tuple.Create(Pff.String(recipients, i, 0x3001), Pff.String(recipients, i, 0x39FE) ?? Pff.String(recipients, i, 0x3003), Pff.Number(recipients, i, 0x0C15) ?? 1));
            }
            return list;
        }

        internal string RecipientLine(uint type)
        {
            List<string> names = new List<string>();
            foreach (Tuple<string, string, uint> recipient in Recipients())
            {
                if (recipient.Item3 == type)
                {
                    names.Add(recipient.Item1 ?? recipient.Item2);
                }
            }
            return string.Join("; ", names.ToArray());
        }

        public void SaveAs(string path, rdoSaveAsType type)
        {
            switch (type)
            {
                case rdoSaveAsType.olMSG:
                    // MsgKit builds this .msg as a new e-mail holding only the sender, recipients,
                    // received time, both bodies and the attachments. A contact, appointment or
                    // task therefore becomes an e-mail and loses its own properties, unlike
                    // Redemption's olMSG save, which copies the item with its message class and
                    // all its properties.
                    SaveMsg(path);
                    break;
                case rdoSaveAsType.olRFC822:
                    Mime(false).WriteTo(path);
                    break;
                case rdoSaveAsType.olMHTML:
                    Mime(true).WriteTo(path);
                    break;
                case rdoSaveAsType.olHTML:
                    File.WriteAllText(path, HTMLBody, Plain);
                    break;
                case rdoSaveAsType.olRTF:
                    // This RTF is made from the plain-text body, so any formatting the item holds
                    // is lost, unlike Redemption, which saves from the item's formatted body.
                    File.WriteAllText(path, Rtf(Body), Encoding.ASCII);
                    break;
                case rdoSaveAsType.olTXT:
                    File.WriteAllText(path, "From:\t" + SenderName + Environment.NewLine + "Sent:\t" + ReceivedTime + Environment.NewLine
                        + "To:\t" + RecipientLine(1) + Environment.NewLine + "Subject:\t" + Subject + Environment.NewLine + Environment.NewLine + Body, Plain);
                    break;
                case rdoSaveAsType.olVCard:
                    File.WriteAllText(path, VCard(), Plain);
                    break;
                case rdoSaveAsType.olVCal:
                    File.WriteAllText(path, VCal(), Plain);
                    break;
            }
        }

        void SaveMsg(string path)
        {
            using (MsgKit.Email email = new MsgKit.Email(new MsgKit.Sender(SenderEmailAddress ?? "", SenderName ?? ""), Subject ?? ""))
            {
                foreach (Tuple<string, string, uint> recipient in Recipients())
                {
                    if (recipient.Item3 == 2)
                        email.Recipients.AddCc(recipient.Item2 ?? "", recipient.Item1 ?? "");
                    else if (recipient.Item3 == 3)
                        email.Recipients.AddBcc(recipient.Item2 ?? "", recipient.Item1 ?? "");
                    else
                        email.Recipients.AddTo(recipient.Item2 ?? "", recipient.Item1 ?? "");
                }
                email.SentOn = ReceivedTime;
                email.ReceivedOn = ReceivedTime;
                email.BodyText = Body;
                email.BodyHtml = HTMLBody;
                List<string> names = new List<string>();
                foreach (RDOAttachment attachment in Attachments)
                {
                    // MsgKit takes each file name once only.
                    string name = attachment.FileName;
                    for (int i = 1; names.Contains(name.ToLowerInvariant()); i++)
                    {
                        name = Path.GetFileNameWithoutExtension(attachment.FileName) + "(" + i + ")" + Path.GetExtension(attachment.FileName);
                    }
                    names.Add(name.ToLowerInvariant());
                    email.Attachments.Add(new MemoryStream(attachment.Data()), name);
                }
                email.Save(path);
            }
        }

        static MailboxAddress Address(string name, string address)
        {
            MailboxAddress parsed;
            return MailboxAddress.TryParse(address ?? "", out parsed) ? new MailboxAddress(name ?? "", parsed.Address) : new MailboxAddress(name ?? "", "unknown@invalid");
        }

        /// <summary>The item as a MIME message; htmlOnly gives a MIME HTML (.mht) page.</summary>
        MimeMessage Mime(bool htmlOnly)
        {
            MimeMessage message = new MimeMessage();
            message.From.Add(Address(SenderName, SenderEmailAddress));
            foreach (Tuple<string, string, uint> recipient in Recipients())
            {
                (recipient.Item3 == 2 ? message.Cc : recipient.Item3 == 3 ? message.Bcc : message.To).Add(Address(recipient.Item1, recipient.Item2));
            }
            message.Subject = Subject ?? "";
            message.Date = new DateTimeOffset(ReceivedTime.Year > 4000 ? CreationTime : ReceivedTime);
            BodyBuilder builder = new BodyBuilder();
            builder.HtmlBody = HTMLBody;
            if (!htmlOnly)
            {
                builder.TextBody = Body;
                foreach (RDOAttachment attachment in Attachments)
                {
                    builder.Attachments.Add(attachment.FileName, attachment.Data());
                }
            }
            message.Body = builder.ToMessageBody();
            return message;
        }

        static string Rtf(string text)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            foreach (char c in text.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append("\\par\r\n");
                else if (c > 127)
                    rtf.Append("\\u").Append((int)(short)c).Append('?');
                else
                    rtf.Append(c);
            }
            return rtf.Append('}').ToString();
        }

        internal virtual string VCard()
        {
            return "BEGIN:VCARD\r\nVERSION:2.1\r\nFN:" + Subject + "\r\nEND:VCARD\r\n";
        }

        static string VText(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\n").Replace("\n", "\\n");
        }

        /// <summary>A vCalendar 1.0 event: start, end, subject, location and body, times in UTC.</summary>
        string VCal()
        {
            StringBuilder cal = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:1.0\r\nBEGIN:VEVENT\r\n");
            DateTime? start = Time(0x820D), end = Time(0x820E);
            if (start.HasValue) cal.Append("DTSTART:").Append(start.Value.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'")).Append("\r\n");
            if (end.HasValue) cal.Append("DTEND:").Append(end.Value.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'")).Append("\r\n");
            cal.Append("SUMMARY:").Append(VText(Subject)).Append("\r\n");
            string location = Text(0x8208);
            if (!string.IsNullOrEmpty(location)) cal.Append("LOCATION:").Append(VText(location)).Append("\r\n");
            cal.Append("DESCRIPTION:").Append(VText(Body)).Append("\r\n");
            return cal.Append("END:VEVENT\r\nEND:VCALENDAR\r\n").ToString();
        }

        /// <summary>A property by the name a search condition gives it; null where the item lacks it.</summary>
        internal object Field(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "RECEIVEDTIME": return Time(0x0E06);
                case "CREATIONTIME": return Time(0x3007);
                case "START": return Time(0x820D);
                case "STARTDATE": return Time(0x8104);
                case "MESSAGECLASS": return MessageClass;
            }
            throw new ArgumentException("Unknown property " + name + " in the search condition.");
        }
    }

    public class RDOContactItem : RDOMail
    {
        string m_FullName;
        string m_Email1Address;

        public string FullName
        {
            get { return m_FullName ?? Text(0x3001) ?? Subject; }
            set { m_FullName = value; }
        }

        public string Email1Address
        {
            get { return m_Email1Address ?? Text(0x8083); }
            set { m_Email1Address = value; }
        }

        /// <summary>A vCard 2.1: name, e-mail, and the phones and company where present.</summary>
        internal override string VCard()
        {
            StringBuilder card = new StringBuilder("BEGIN:VCARD\r\nVERSION:2.1\r\n");
            card.Append("N:").Append(VPart(Text(0x3A11))).Append(';').Append(VPart(Text(0x3A06))).Append("\r\n");
            card.Append("FN:").Append(VPart(FullName)).Append("\r\n");
            string[,] optional = { { "ORG:", Text(0x3A16) }, { "TEL;WORK;VOICE:", Text(0x3A08) }, { "TEL;HOME;VOICE:", Text(0x3A09) }, { "TEL;CELL;VOICE:", Text(0x3A1C) }, { "EMAIL;PREF;INTERNET:", Email1Address } };
            for (int i = 0; i < optional.GetLength(0); i++)
            {
                if (!string.IsNullOrEmpty(optional[i, 1]))
                {
                    card.Append(optional[i, 0]).Append(VPart(optional[i, 1])).Append("\r\n");
                }
            }
            return card.Append("END:VCARD\r\n").ToString();
        }

        static string VPart(string text)
        {
            return (text ?? "").Replace(";", "\\;").Replace("\r", "").Replace("\n", " ");
        }
    }

    public class RDODistListItem : RDOMail
    {
        public string DLName
        {
            get { return Text(0x8053) ?? Subject; }
        }

        /// <summary>The members' entry IDs (PidLidDistributionListMembers).</summary>
        public IEnumerable Members
        {
            get
            {
                List<RDOAddressEntry> members = new List<RDOAddressEntry>();
                IntPtr multi = IntPtr.Zero, error = IntPtr.Zero;
                int count = 0;
                if (Pff.Ok(Pff.libpff_item_get_entry_multi_value(m_Item, 0, 0x8055, ref multi, 0, ref error), ref error))
                {
                    Pff.Ok(Pff.libpff_multi_value_get_number_of_values(multi, out count, ref error), ref error);
                }
                for (int i = 0; i < count; i++)
                {
                    UIntPtr size;
                    Pff.Ok(Pff.libpff_multi_value_get_value_binary_data_size(multi, i, out size, ref error), ref error);
                    byte[] entryId = new byte[(int)size];
                    Pff.Ok(Pff.libpff_multi_value_get_value_binary_data(multi, i, entryId, size, ref error), ref error);
                    members.Add(new RDOAddressEntry(m_Store, entryId));
                }
                return members;
            }
        }
    }

    /// <summary>
    /// A member of a distribution list: a wrapped entry ID (provider C091ADD3..., then a type byte and
    /// the contact's own entry ID, whose last four bytes are its identifier in the file) or a one-off
    /// address (provider 812B1FA4...: flags, then the name, address type and address in UTF-16).
    /// </summary>
    public class RDOAddressEntry
    {
        readonly RDOPstStore m_Store;
        readonly RDOContactItem m_Contact;
        public readonly string Name;
        public readonly string SMTPAddress;

        internal RDOAddressEntry(RDOPstStore store, byte[] entryId)
        {
            m_Store = store;
            string provider = entryId.Length >= 20 ? BitConverter.ToString(entryId, 4, 16).Replace("-", "") : "";
            if (provider == "C091ADD3519DCF11A4A900AA0047FAA4" && entryId.Length >= 25)
            {
                IntPtr item = store.Item(BitConverter.ToUInt32(entryId, entryId.Length - 4));
                // The contact is created with no parent folder, so its Parent is null in this
                // stub, unlike Redemption, which gives the folder that holds the contact.
                m_Contact = item == IntPtr.Zero ? null : RDOMail.Create(store, item, null) as RDOContactItem;
                if (m_Contact != null)
                {
                    Name = m_Contact.FullName;
                    SMTPAddress = m_Contact.Email1Address;
                }
            }
            else if (provider == "812B1FA4BEA310199D6E00DD010F5402" && entryId.Length > 24)
            {
                string[] parts = Encoding.Unicode.GetString(entryId, 24, entryId.Length - 24).Split('\0');
                Name = parts[0];
                SMTPAddress = parts.Length > 2 ? parts[2] : null;
            }
        }

        public RDOContactItem GetContact()
        {
            return m_Contact;
        }
    }

    public class RDOAttachments : IEnumerable
    {
        readonly RDOMail m_Mail;

        internal RDOAttachments(RDOMail mail)
        {
            m_Mail = mail;
        }

        public int Count
        {
            get
            {
                IntPtr error = IntPtr.Zero;
                int count = 0;
                if (m_Mail.m_Item != IntPtr.Zero)
                {
                    Pff.Ok(Pff.libpff_message_get_number_of_attachments(m_Mail.m_Item, out count, ref error), ref error);
                }
                return count;
            }
        }

        public IEnumerator GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                IntPtr item = IntPtr.Zero, error = IntPtr.Zero;
                if (Pff.Ok(Pff.libpff_message_get_attachment(m_Mail.m_Item, i, ref item, ref error), ref error))
                {
                    yield return new RDOAttachment(m_Mail, item, i);
                }
            }
        }
    }

    public class RDOAttachment
    {
        readonly RDOMail m_Mail;
        readonly IntPtr m_Item;
        public readonly string FileName;

        internal RDOAttachment(RDOMail mail, IntPtr item, int index)
        {
            m_Mail = mail;
            m_Item = item;
            FileName = Pff.String(item, 0, 0x3707) ?? Pff.String(item, 0, 0x3704) ?? Pff.String(item, 0, 0x3001) ?? "Attachment" + (index + 1);
            if (Type == 'i' && !FileName.EndsWith(".msg", StringComparison.OrdinalIgnoreCase))
            {
                FileName += ".msg";
            }
        }

        int Type
        {
            get
            {
                int type;
                IntPtr error = IntPtr.Zero;
                return Pff.Ok(Pff.libpff_attachment_get_type(m_Item, out type, ref error), ref error) ? type : 0;
            }
        }

        /// <summary>The attached file's bytes; an attached item is given as its .msg.</summary>
        internal byte[] Data()
        {
            IntPtr error = IntPtr.Zero;
            if (Type == 'i')
            {
                IntPtr item = IntPtr.Zero;
                Pff.Ok(Pff.libpff_attachment_get_item(m_Item, ref item, ref error), ref error);
                string temp = Path.GetTempFileName();
                RDOMail.Create(m_Mail.m_Store, item, m_Mail.m_Parent).SaveAs(temp, rdoSaveAsType.olMSG);
                byte[] msg = File.ReadAllBytes(temp);
                File.Delete(temp);
                return msg;
            }
            ulong size;
            if (Type != 'd' || !Pff.Ok(Pff.libpff_attachment_get_data_size(m_Item, out size, ref error), ref error))
            {
                return new byte[0];
            }
            byte[] data = new byte[size];
            Pff.libpff_attachment_data_read_buffer(m_Item, data, (UIntPtr)size, ref error);
            Pff.Ok(0, ref error);
            return data;
        }

        public void SaveAsFile(string path)
        {
            File.WriteAllBytes(path, Data());
        }
    }
}
