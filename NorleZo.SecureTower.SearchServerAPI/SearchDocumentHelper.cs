using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// What the user sees of a document before it is opened: its name, its picture and the format
    /// that chooses its viewer.
    /// </summary>
    public static class SearchDocumentHelper
    {
        /// <summary>
        /// The name of the original content, else the subject, else the kind of the document.
        /// </summary>
        public static string DocumentUserFriendlyName(ISearchDocumentBase searchDocument)
        {
            // A null or empty name falls through to the subject.
            string name = searchDocument.Name(WithContentTypes.Original);
            if (!string.IsNullOrEmpty(name))
                return name;

            name = searchDocument.FieldValue("subject");
            if (!string.IsNullOrEmpty(name))
                return name;

            // Skype and unknown formats have no case here and end as Unknown.
            switch (FormatByMimeType(searchDocument.MimeType(WithContentTypes.Original)))
            {
                case InternalViewerFormats.MailMessage:
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMailMessage");
                case InternalViewerFormats.Oscar:
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeICQConversation");
                case InternalViewerFormats.Msn:
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMSNConversation");
                case InternalViewerFormats.HttpGet:
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeHTTPUrls");
                case InternalViewerFormats.HttpPost:
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeHTTPPOST");
            }
            return TranslationManager.Instance.Translate("Client.SearchDocument.Unknown");
        }

        /// <summary>
        /// The picture of the kind of the document, 32 pixels large where there is one, else 16.
        /// </summary>
        public static ImageSource DocumentUserFriendlyImage(ISearchDocumentBase searchDocument, bool large)
        {
            Uri image;
            // The picture depends only on the MIME type of the original content.
            switch (FormatByMimeType(searchDocument.MimeType(WithContentTypes.Original)))
            {
                case InternalViewerFormats.MailMessage:
                    image = large ? Images.Image32_Mail : Images.Image16_Mail;
                    break;
                case InternalViewerFormats.Oscar:
                    image = large ? Images.Image32_Icq : Images.Image16_Icq;
                    break;
                case InternalViewerFormats.Msn:
                    image = large ? Images.Image32_Msn : Images.Image16_Msn;
                    break;
                case InternalViewerFormats.Skype:
                case InternalViewerFormats.SkypeVoice:
                case InternalViewerFormats.SkypeSMS:
                    image = large ? Images.Image32_Skype : Images.Image16_Skype;
                    break;
                case InternalViewerFormats.HttpGet:
                    // GET and POST share the 32-pixel picture but differ at 16 pixels.
                    image = large ? Images.Image32_Http : Images.Image16_HttpGet;
                    break;
                case InternalViewerFormats.HttpPost:
                    image = large ? Images.Image32_Http : Images.Image16_HttpPost;
                    break;
                default:
                    // Unknown formats get the 16-pixel files picture even when large is asked.
                    image = Images.Image16_Files;
                    break;
            }
            return new BitmapImage(image);
        }

        /// <summary>
        /// A format of InternalViewerFormats for the traffic that has its own viewer, else the
        /// extension of the original content without its dot, e.g. "html" or "png".
        /// </summary>
        public static string RecognizeDocumentFormat(ISearchDocument searchDocument)
        {
            // A recognised MIME type wins over the name: an HTML document gives "html" whatever
            // its extension.
            string format = FormatByMimeType(searchDocument.MimeType(WithContentTypes.Original));
            if (format != null)
                return format;

            // If the original has no name, the stored file name is used. "Report.PNG" gives "png",
            // and a name without an extension gives an empty format.
            string name = searchDocument.Name(WithContentTypes.Original);
            if (string.IsNullOrEmpty(name))
                name = searchDocument.FileName(WithContentTypes.Original);
            return Path.GetExtension(name).TrimStart('.').ToLower();
        }

        private static string FormatByMimeType(string mimeType)
        {
            // Matching ignores the MIME type's case, as long as the constants are lower case.
            switch (mimeType.ToLower())
            {
                case MimeTypes.Oscar:
                    return InternalViewerFormats.Oscar;
                case MimeTypes.Msn:
                    return InternalViewerFormats.Msn;
                case MimeTypes.MailRfc822:
                case MimeTypes.MailEncryptedSession:
                    return InternalViewerFormats.MailMessage;
                case MimeTypes.SkypeText:
                    return InternalViewerFormats.Skype;
                case MimeTypes.SkypeP2PCall:
                case MimeTypes.SkypePstnCall:
                    return InternalViewerFormats.SkypeVoice;
                case MimeTypes.SkypeSms:
                    return InternalViewerFormats.SkypeSMS;
                case MimeTypes.HtmlText:
                case MimeTypes.HtmlXml:
                    // A plain extension, not a format of InternalViewerFormats, so HTML traffic
                    // goes to the same viewer as .html files.
                    return "html";
                case MimeTypes.HttpGet:
                    return InternalViewerFormats.HttpGet;
                case MimeTypes.HttpPostRaw:
                case MimeTypes.HttpPostStructText:
                case MimeTypes.HttpPostStructHtml:
                    return InternalViewerFormats.HttpPost;
            }
            // Null means no format of its own. RecognizeDocumentFormat then uses the extension,
            // and the name and picture fall to their defaults.
            return null;
        }
    }
}
