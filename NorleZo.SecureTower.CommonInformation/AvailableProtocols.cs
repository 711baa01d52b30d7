/*
 * Pairs each supported capture protocol with a fixed identifier string and a display name, and
 * groups the names into mail, messenger and complete lists. The identifier constants and the name
 * constants are separate members, and nothing here maps one to the other, so code that needs both
 * must pick the matching pair itself. The three lists hold names only, never the identifier
 * strings.
 */
using System.Collections.Generic;

namespace NorleZo.SecureTower.CommonInformation
{
    public static class AvailableProtocols
    {
        #region GUIDs

        /// <summary>
        /// Identifiers are plain string constants, not Guid values, and they mix upper and lower
        /// case, so comparing them with Guid.ToString() output, which is lower case, needs a
        /// case-insensitive comparison.
        /// </summary>
        public const string POP3Protocol = @"8B0C4BC6-66CD-4d6d-A2F4-09B00E22E837";

        /// <summary>
        /// Other assemblies that use a const keep the value they were compiled with until they are
        /// rebuilt, so renaming a protocol here changes those callers only after a rebuild.
        /// </summary>
        public const string POP3ProtocolName = @"POP3";

        public const string SMTPProtocol = @"2525C4F2-BC1E-4bba-A08F-E358FA3AADEB";

        public const string SMTPProtocolName = @"SMTP";

        public const string IMAPProtocol = @"98F2C35D-5714-4587-A5FA-CF141E1E70D4";

        public const string IMAPProtocolName = @"IMAP";

        public const string OSCARProtocol = @"BD327130-8CC4-4959-955B-C1DC7239B8E5";

        public const string OSCARProtocolName = @"OSCAR";

        public const string MSNProtocol = @"F627CFCF-02EB-4993-AD6B-0B5FEFD300B9";

        public const string MSNProtocolName = @"MSN";

        public const string SkypeProtocol = @"33078AEF-0595-4e2d-ADDF-826E4AFAEA3F";

        public const string SkypeProtocolName = @"Skype";

        public const string HTTPProtocol = @"C7805B85-458B-40e1-9168-8C2C7DB2F913";

        public const string HTTPProtocolName = @"HTTP";

        public const string FTPProtocol = @"B4AD4606-B27A-4e42-9237-6DC935CABF22";

        public const string FTPProtocolName = @"FTP";

        #endregion GUIDs

        /// <summary>
        /// Mail group of three names in POP3, SMTP, IMAP order; a Contains check on it can tell
        /// whether a protocol name is a mail protocol.
        /// </summary>
        public static IList<string> MailProtocolNames = new List<string>
                                                                    {
                                                                        POP3ProtocolName, 
                                                                        SMTPProtocolName, 
                                                                        IMAPProtocolName
                                                                    };

        /// <summary>
        /// Messenger group, also three names; HTTP and FTP belong to neither group.
        /// </summary>
        public static IList<string> MessengerProtocolNames = new List<string>
                                                                    {
                                                                        OSCARProtocolName,
                                                                        MSNProtocolName, 
                                                                        SkypeProtocolName
                                                                    };

        /// <summary>
        /// All eight names: mail first, then messenger, then HTTP and FTP. Keeping it in step is
        /// manual, so adding a protocol means adding its two constants, its name here and, where it
        /// fits, its name in one of the groups above.
        /// </summary>
        public static IList<string> AllProtocols = new List<string>
                                                                    {
                                                                        POP3ProtocolName, 
                                                                        SMTPProtocolName, 
                                                                        IMAPProtocolName, 
                                                                        OSCARProtocolName,
                                                                        MSNProtocolName, 
                                                                        SkypeProtocolName,
                                                                        HTTPProtocolName,
                                                                        FTPProtocolName
                                                                    };
    }
}
