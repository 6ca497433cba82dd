/*
 * Derives an activation key from a computer name and holds the product code and computer name that
 * describe an activation. KeySeed turns the name into bytes in a range from 48 up, repeats it to
 * at least 35 characters and passes it to MaskCipher with the key mask. GeneratedKey folds that
 * seed into four hyphen-separated groups of eight letters and digits, then replaces the first
 * character with one taken from the default product code. MatchesComputerId regenerates the key
 * and compares it with a supplied ID. SerializedInfo writes the product code and computer name as
 * key=value pairs.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Security.Cryptography;
using System.Management;

namespace Activation
{
    class ActivationInfo
    {
        internal const string DefaultProductCode = "A";
        internal const string PairSeparator = ";";
        internal const string KeyValueSeparator = "=";

        private string productCode;
        internal string ProductCode
        {
            set
            {
                productCode = value;
            }
            get
            {
                return productCode;
            }
        }
        private string computerName;
        internal string ComputerName
        {
            set
            {
                computerName = value;
            }
            get
            {
                return computerName;
            }
        }
        private static ActivationInfo instance;
        internal static ActivationInfo Instance
        {
            get
            {
                // When the static field is null, a fresh instance for the local machine name is
                // returned.
                return instance ?? (new ActivationInfo());
            }
        }

        internal ActivationInfo()
        {
            ProductCode = DefaultProductCode;
            ComputerName = LocalMachineName;
        }

        /// <summary>
        /// Binds to a given computer name, so a key for another machine can be produced or checked.
        /// </summary>
        internal ActivationInfo(string sComputerName)
        {
            ProductCode = DefaultProductCode;
            ComputerName = sComputerName;
        }

        /// <summary>
        /// Recomputes the key from ComputerName on each call and compares ordinally, ignoring case.
        /// </summary>
        internal bool MatchesComputerId(string sComputerID)
        {
            return string.Equals(GeneratedKey, sComputerID,
                StringComparison.OrdinalIgnoreCase);
        }

        internal string GeneratedKey
        {
            get
            {
                // Convert the string character to a byte array
                byte[] result = Cipher.MaskCipher.CipherTextToBytes(KeySeed);

                // The sum starts at the byte count, so a 40-byte seed adds 40 to its byte total;
                // this one value shifts every output character.
                int len = result.Length; int sum = len;

                // Find the sum of all bytes
                for (int i = 0; i < len; i++)
                {
                    int byteAsInt = Convert.ToInt32(result[i]);
                    sum += byteAsInt;
                }

                // Perform a modulus operation on each byte
                byte[] rcpBytes = new byte[32];
                // Reads the first 32 seed bytes, so the seed must yield at least 32. Each value is
                // taken mod 36: 0 to 25 map to A to Z and 26 to 35 map to 0 to 9. A byte of 70
                // with a sum of 1000 gives 1070 % 36 = 26, which becomes '0'.
                for (int i = 0; i < 32; i++)
                {
                    int asciiValue,
                        temp = (Convert.ToInt32(result[i]) + sum) % 36;

                    if (temp >= 26)
                    {
                        temp -= 26;
                        asciiValue = 48 + (temp);
                    }
                    else
                    {
                        asciiValue = 65 + (temp);
                    }
                    rcpBytes[i] = Convert.ToByte(asciiValue);
                }

                int j = 0;
                byte[] finalBytes = new byte[35];
                // j runs ahead of k by the hyphens already written. After characters 7, 15 and 23
                // a '-' (45) goes in, so 32 characters fill all 35 slots as four groups of eight.
                for (int k = 0; k < 32; j++, k++)
                {
                    finalBytes[j] = rcpBytes[k];

                    switch (k)
                    {
                        case 7:
                        case 15:
                        case 23:
                            {
                                finalBytes[++j] = 45;
                                break;
                            }

                        default:
                            break;
                    }
                }
                // Overwrites the key's first character with the first byte MaskCipher yields for
                // the default product code.
                byte[] firstByte = Cipher.MaskCipher.CipherTextToBytes(DefaultProductCode);
                finalBytes[0] = firstByte[0];

                return Cipher.MaskCipher.BytesToCipherText(finalBytes);
            }
        }

        internal string SerializedInfo
        {
            get
            {
                // Produces "<product key name>=<code>;<computer key name>=<name>".
                return SettingNames.AppStrings.ProductKeyName + KeyValueSeparator
                       + ProductCode + PairSeparator + SettingNames.AppStrings.ComputerKeyName
                       + KeyValueSeparator + ComputerName;
            }
        }

        internal string LocalMachineName
        {
            get
            {
                return Environment.MachineName;
            }
        }

        internal string KeySource
        {
            get
            {
                return ComputerName;
            }
        }

        // Helper to Generate Activation Key
        private string KeySeed
        {
            get
            {
                // Convert the string character to a byte array
                byte[] result = Cipher.MaskCipher.CipherTextToBytes(KeySource);

                int len = result.Length;
                // Values above 122 are reduced mod 122, so 200 becomes 78. Values below 48 are
                // raised by 48, so a space (32) becomes 80. A remainder below 48 is raised too, so
                // 123 ends as 49.
                for (int i = 0; i < len; i++)
                {
                    int ascii = Convert.ToInt32(result[i]);
                    if (ascii > 122)
                    {
                        ascii = ascii % 122;
                    }

                    if (ascii < 48)
                    {
                        ascii = 48 + ascii;
                    }

                    result[i] = Convert.ToByte(ascii);
                }

                // Repeat the character sequence until it is at least 35 characters long
                string comstring = Cipher.MaskCipher.BytesToCipherText(result);
                // Doubling keeps the text a repetition of itself; a 10-character name grows to 20,
                // then 40.
                while (comstring.Length < 35)
                {
                    comstring += comstring;
                }

                // The padded text is combined with the application's key mask, and GeneratedKey
                // reads its bytes from the result.
                return Cipher.MaskCipher.ProcessWithChecksum(comstring,
                                             SettingNames.AppStrings.KeyMask, true);
            }
        }
    }
}
