/*
 * Sends one plain-text or HTML message over SMTP, using the host, port, credentials and SSL flag
 * held by the shared SmtpServerConfiguration instance, and checks whether a string is a bare email
 * address. A blank sender or recipient list makes SendMail return without sending or logging. Any
 * failure while building or sending the message is logged rather than thrown.
 */
using System;
using System.Net.Mail;
using System.Net;

namespace Norvimex.Mail
{
    class MailSender
    {
        internal static void SendMail(string sSender, string sRecipients, string sSubject, string sBody, bool bIsHtml, bool bVerbose = true)
        {
            if (string.IsNullOrWhiteSpace(sSender) || string.IsNullOrWhiteSpace(sRecipients))
            {
                return;
            }

            // A blank subject or body becomes an empty string, so the message is still sent.
            if (string.IsNullOrWhiteSpace(sSubject))
            {
                sSubject = "";
            }

            if (string.IsNullOrWhiteSpace(sBody))
            {
                sBody = "";
            }

            Norvimex.Mail.SmtpServerConfiguration smtpServerConfiguration = Norvimex.Mail.SmtpServerConfiguration.Instance;

            string sLetterIndent = "   ";
            try
            {
                var client = new SmtpClient();

                client.Host = smtpServerConfiguration.Host;
                client.Port = smtpServerConfiguration.ClientPort;
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.UseDefaultCredentials = false;
                client.Credentials = new NetworkCredential(smtpServerConfiguration.UserName, smtpServerConfiguration.Password);
                client.EnableSsl = smtpServerConfiguration.EnableSSL;

                // The recipients string may hold several addresses separated by commas, which
                // MailMessage accepts.
                var message = new MailMessage(sSender, sRecipients);
                message.Subject = sSubject;
                message.Body = sBody;
                message.IsBodyHtml = bIsHtml;

                if (bVerbose)
                {
                    // The logged settings come from ToDisplayString, which shows a placeholder in
                    // place of the password.
                    Norvimex.Logging.Logger.LogInfo("Sending error message" + 
                        "\r\n" + sLetterIndent + "From: " + sSender + 
                        "\r\n" + sLetterIndent + "To: " + sRecipients +
                        "\r\nSMTP Server Configuration\r\n" + sLetterIndent + "Smtp Delivery Method: Network\r\n" + smtpServerConfiguration.ToDisplayString(sLetterIndent), true, false);
                }
                client.Send(message);
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError("Could not send message. Detailed Error:\r\n" + Norvimex.Logging.Logger.FormatExceptionChain(ex, sLetterIndent), false);
            }
        }

        internal static bool IsValidEmail(string email)
        {
            try
            {
                MailAddress m = new MailAddress(email);

                return (m.Address == email);
            }
            catch
            {
                return false;
            }
        }
    }
}
