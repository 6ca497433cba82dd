/*
 * Derives a formatted computer ID from a machine name and builds an identity string of version and
 * computer name. EncryptedName normalises the name byte by byte, repeats it to at least 35
 * characters and passes it to MaskCipher.ProcessWithChecksum with the configured key. ComputerId
 * folds the result into 32 codes, inserts three separators and stamps the version marker first.
 * MatchesComputerId compares that ID with a supplied one, ignoring case.
 */
using System;
using System.Text;
using ConfigKeys;

namespace MachineIdentity
{
    class MachineIdentity2
    {
        internal const string DefaultVersion = "A";

        internal const string PairSeparator = ";";

        internal const string PairAssignment = "=";

        private string version; // Encription version
                                // Pode ser utilizado em uma futura alteração no processo de criptografia

        private string computerName; // Name of the protected computer

        private static MachineIdentity2 instance;

        internal MachineIdentity2()
        {
            this.Version = DefaultVersion;
            this.ComputerName = LocalMachineName;
        }

        /// <summary>
        /// Criptographic version
        /// </summary>
        internal string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }


        /// <summary>
        /// Name of the protected computer
        /// </summary>
        internal string ComputerName
        {
            get
            {
                return this.computerName;
            }
            set
            {
                this.computerName = value;
            }
        }

        internal static MachineIdentity2 Instance
        {
            get
            {
                // The stored instance is returned when set; otherwise the call builds a new
                // MachineIdentity2 for the local machine.
                if (null != instance)
                    return instance;
                else
                    return new MachineIdentity2();
            }
        }

        internal MachineIdentity2(string sComputerName)
        {
            this.Version = MachineIdentity2.DefaultVersion;

            this.ComputerName = sComputerName;
        }

        /// <summary>
        /// Compare if computer ID is equal to the protected serial number
        /// </summary>
        /// <param name="sComputerID"></param>
        /// <returns>
        /// True if it is equal and false if it is not equal
        /// </returns>
        internal bool MatchesComputerId(string sComputerID)
        {
            return string.Equals(ComputerId, sComputerID, StringComparison.OrdinalIgnoreCase);
        }

        internal string ComputerId
        {
            get
            {
                byte[] bytes = Cipher.MaskCipher.CipherTextToBytes(this.EncryptedName);
                int iCount = bytes.Length;

                // iLength starts at the byte count and adds every byte value: 35 bytes summing to
                // 3000 give 3035.
                int iLength = iCount;

                // Converte cada byte em um inteiro e soma os números
                for (int i = 0; i < iCount; i++)
                {
                    int int_aux = Convert.ToInt32(bytes[i]);
                    iLength = iLength + int_aux;
                }

                byte[] serialKey = new byte[32];

                // Reads bytes[0] to bytes[31], so the cipher text must decode to at least 32
                // bytes.
                for (int i = 0; i < 32; i++)
                {
                    int int_aux;

                    // With iLength 3035, byte 70 gives 3105 % 36 = 9 and becomes 65+9 = 74; a
                    // remainder of 30 becomes 48+4 = 52, the ASCII letter and digit ranges the
                    // note counts.
                    int val = (Convert.ToInt32(bytes[i]) + iLength) % 36; //36 = 10 números + 26 letras do alfabeto

                    if (val >= 26)
                    {
                        val = val - 26;
                        int_aux = 48 + val;
                    }
                    else
                    {
                        int_aux = 65 + val;
                    }

                    serialKey[i] = Convert.ToByte(int_aux);
                }

                int count = 0;
                byte[] serial = new byte[35];

                // Copies the 32 codes into 35 slots, adding byte 0x2d after positions 7, 15 and
                // 23, so the serial splits into four groups of eight.
                for (int i = 0; i < 32; i++, count++)
                {
                    serial[count] = serialKey[i];

                    if (i == 7 || i == 15 || i == 23)
                        serial[++count] = 0x2d;
                }
                
                byte[] cripto_ = Cipher.MaskCipher.CipherTextToBytes(DefaultVersion);
                
                // The first code is then overwritten with the first byte of DefaultVersion, so the
                // ID begins with the version marker.
                serial[0] = cripto_[0];

                return Cipher.MaskCipher.BytesToCipherText(serial);
            }
        }

        internal string IdentityString
        {
            get
            {
                // Produces key=value pairs joined by the separator, version first and then
                // computer name.
                return ConfigNames.VersionKey + PairAssignment + this.Version + PairSeparator +
                       ConfigNames.ComputerNameKey + PairAssignment + this.ComputerName;
            }
        }

        /// <summary>
        /// To use only to write or protect serial number
        /// </summary>
        internal string LocalMachineName
        {
            get
            {
                return Environment.MachineName;
            }
        }

        internal string ProtectedName
        {
            get
            {
                return this.ComputerName;
            }
        }

        private string EncryptedName
        {
            get
            {
                byte[] bytes = Cipher.MaskCipher.CipherTextToBytes(ProtectedName);
                int iCount = bytes.Length;

                for (int i = 0; i < iCount; i++)
                {
                    // Values above 122 wrap by modulo 122 first, then anything below 48 is raised
                    // by 48: 200 becomes 78, 123 becomes 1 and then 49, and 10 becomes 58.
                    int int_aux = Convert.ToInt32(bytes[i]);

                    //Garanti ASCII válido
                    if (int_aux > 122)
                        int_aux = int_aux % 122;

                    //Garanti não é caractere especial
                    if (int_aux < 48)
                        int_aux = 48 + int_aux;

                    bytes[i] = Convert.ToByte(int_aux);
                }

                String cString = Cipher.MaskCipher.BytesToCipherText(bytes);

                // Doubles the text until it reaches at least 35 characters: a length of 7 becomes
                // 14, 28, then 56.
                while (cString.Length < 35)
                {
                    cString = cString + cString;
                }

                return Cipher.MaskCipher.ProcessWithChecksum(cString, ConfigNames.EncryptionKey, true);
            }
        }
    }
}
