/*
 * Holds two sets of shared string constants, short format keys and type/subtype strings, so
 * callers share one spelling instead of repeating literals.
 */
namespace NorleZo.SecureTower.CommonInformation {
    /// <summary>
    /// Short keys, several echoing a MimeTypes value without its prefix, e.g. HttpGet "http-rcv"
    /// against "text/http-rcv".
    /// </summary>
    public static class InternalViewerFormats {
        public const string Oscar = "oscar";
        public const string Msn = "msn";
        public const string Skype = "skype";
        public const string SkypeVoice = "skype-voice";
        public const string SkypeSMS = "skype-sms";
        public const string MailMessage = "msg";
        public const string HttpGet = "http-rcv";
        public const string HttpPost = "http-post";
    }

    /// <summary>
    /// Only MailRfc822 matches a standard media type; the others are custom type/subtype pairs that
    /// generic MIME lookups won't produce.
    /// </summary>
    public static class MimeTypes {
        public const string Oscar = "text/oscar";
        public const string Msn = "text/msn";
        public const string MailRfc822 = "message/rfc822";
        public const string MailEncryptedSession = "error/encrypted";
        public const string HtmlText = "html/text";
        public const string HtmlXml = "html/xml";
        public const string HttpGet = "text/http-rcv";
        public const string HttpPostRaw = "postform/xml";
        public const string HttpPostStructText = "postform/plain";
        public const string HttpPostStructHtml = "postform/html";
        public const string SkypeP2PCall = "call-p2p/skype";
        public const string SkypePstnCall = "call-pstn/skype";
        public const string SkypeSms = "sms/skype";
        public const string SkypeText = "text/skype";
    }
}
