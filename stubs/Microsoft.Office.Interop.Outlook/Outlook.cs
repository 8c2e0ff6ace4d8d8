// Stand-in for the Outlook COM interop assembly (Outlook itself is a host program not rebuilt here):
// only the members galveTix's about box calls. There is no Outlook on this machine, so no mail is made.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }

    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }

    public class Attachments
    {
        public object Add(object Source, object Type, object Position, object DisplayName)
        {
            throw new NotSupportedException("Outlook is not installed.");
        }
    }

    public interface _MailItem
    {
        void Display(object Modal);
    }

    public interface MailItem : _MailItem
    {
        string Subject { get; set; }
        string Body { get; set; }
        OlImportance Importance { get; set; }
        Attachments Attachments { get; }
    }

    public class Application
    {
        public object CreateItem(OlItemType ItemType)
        {
            throw new NotSupportedException("Outlook is not installed.");
        }
    }
}
