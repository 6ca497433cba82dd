/*
 * Holds SMTP connection settings as public fields, so XmlSerializer can write them to a file and
 * read them back, and keeps one shared instance that MailSender reads. Each constructor call,
 * including the one XmlSerializer makes while loading, replaces the shared instance, and Load then
 * stores the loaded object there again. Instance builds an empty configuration on first use if
 * none has been built or loaded.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace Norvimex.Mail
{
    public class SmtpServerConfiguration
    {
        private static SmtpServerConfiguration instance;
        public string Host;
        public int ClientPort;
        public bool EnableSSL;
        public string UserName;
        public string Password;

        internal static SmtpServerConfiguration Instance
        {
            get
            {
                // Without Load, this object has a null Host and null credentials, and port 0.
                if (instance == null)
                {
                    instance = new SmtpServerConfiguration();
                }
                return instance;
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and each call makes the new
        /// object the shared one.
        /// </summary>
        public SmtpServerConfiguration()
        {
            instance = this;
        }

        public void Save(string filename)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(SmtpServerConfiguration));
            TextWriter textWriter = new StreamWriter(filename);
            formatter.Serialize(textWriter, this);
            textWriter.Close();
        }

        internal string ToDisplayString(string sLinePrefix = "")
        {
            string s = "";
            s += sLinePrefix + "Host: " + Host + "\r\n";
            s += sLinePrefix + "Client Port: " + ClientPort + "\r\n";
            s += sLinePrefix + "Enable SSL: " + EnableSSL + "\r\n";
            s += sLinePrefix + "User Name: " + UserName + "\r\n";
            // The password value is never included in the display text.
            s += sLinePrefix + "Password: [See configuration]";

            return s;
        }

        public static SmtpServerConfiguration Load(string filename)
        {
            Norvimex.Logging.Logger.LogInfo("Loading smtp server configuration.", true, false);
            // A missing file returns null before any deserialization.
            if (!Norvimex.Logging.FileHelper.ValidateFileExists(filename))
            {
                return null;
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SmtpServerConfiguration));
                try
                {
                    FileStream myFileStream = new FileStream(filename, FileMode.Open);
                    SmtpServerConfiguration mSmtpServerConfiguration = (SmtpServerConfiguration)serializer.Deserialize(myFileStream);
                    myFileStream.Close();
                    // From here on, MailSender uses these loaded settings.
                    instance = mSmtpServerConfiguration;
                    return instance;
                }
                catch (FileNotFoundException)
                {
                    Norvimex.Logging.Logger.LogError("Could not read file: " + filename, false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Malformed XML ends here, because XmlSerializer reports it with an exception, and
                // Load returns null.
                Norvimex.Logging.Logger.LogError("Invalid SMTP Server configuration file: " + filename + "\r\n" + ex.Message, false);
                return null;
            }
        }
    }
}
