using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Настройки оповещений по e-mail: the SMTP server that the Security Center server sends
    /// alerts through. Two settings are equal when all their values are.
    /// </summary>
    [Serializable]
    public class EMailNotifierSettings
    {
        public EMailNotifierSettings()
        {
            SMTPServer = string.Empty;
            EMailFrom = string.Empty;
            SMTPLogin = string.Empty;
            SMTPPassword = string.Empty;
        }

        /// <summary>
        /// Host name, or host name and port as "host:port".
        /// </summary>
        public string SMTPServer { get; set; }

        public string EMailFrom { get; set; }

        public bool IsSMTPServerAuthentication { get; set; }

        public string SMTPLogin { get; set; }

        public string SMTPPassword { get; set; }

        public bool IsSSL { get; set; }

        public override bool Equals(object obj)
        {
            var settings = obj as EMailNotifierSettings;
            return settings != null && settings.SMTPServer == SMTPServer && settings.EMailFrom == EMailFrom &&
                   settings.IsSMTPServerAuthentication == IsSMTPServerAuthentication && settings.SMTPLogin == SMTPLogin &&
                   settings.SMTPPassword == SMTPPassword && settings.IsSSL == IsSSL;
        }

        public override int GetHashCode()
        {
            return (SMTPServer + "|" + EMailFrom + "|" + SMTPLogin).GetHashCode();
        }

        public static bool operator ==(EMailNotifierSettings first, EMailNotifierSettings second)
        {
            return Equals(first, second);
        }

        public static bool operator !=(EMailNotifierSettings first, EMailNotifierSettings second)
        {
            return !Equals(first, second);
        }
    }
}
