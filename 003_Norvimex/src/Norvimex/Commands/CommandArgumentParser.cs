using System;

namespace Norvimex.Commands
{
    /// <summary>
    /// Parse commands along the lines of :: "key=value" or "switch" or "/switch" 
    /// </summary>
    class CommandArgumentParser
    {
        /// <summary>
        /// Returns true if <paramref name="sArgument"/> begins with a key that matches the name of a member of
        /// <paramref name="enumType"/> 
        /// </summary>
        /// <param name="sArgument">String Identifier</param>
        /// <param name="enumType">Enum to search in</param>
        /// <param name="sEnumValue">The name of the matching enum member</param>
        /// <param name="value">The value which follows after the '=' char (can be empty)</param>
        /// <param name="bShowError">Indicates whether to log an error in case this method fails.</param>
        /// <returns></returns>
        internal static bool TryParseArgument(string sArgument,
                                              Type enumType,
                                              out string sEnumValue,
                                              out string value,
                                              bool bShowError=false)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Provided type must be an Enum", "enumType");
            }
            sEnumValue = "";
            value = "";

            if (string.IsNullOrWhiteSpace(sArgument))
            {
                return false;
            }
            // Only the text before the first '=' is the key, and only up to the second '=' is the
            // value. "A=b=c" gives value "b".
            var split = sArgument.Split('=');

            try
            {
                string key = split[0];

                bool hArgIntoEnum = false;
                foreach ( var s in Enum.GetNames(enumType))
                {
                    if (s.Equals( key, System.StringComparison.OrdinalIgnoreCase))
                    {
                        sEnumValue = s;
                        hArgIntoEnum = true;
                        break;
                    }
                }
                if ( !hArgIntoEnum)
                {
                    ShowInvalidArgumentIfRequired(sArgument, bShowError);
                    return false;
                }
                // Also allow the argument to be just the key without a value.
                if (split.Length > 1)
                {
                    value = split[1];
                }
            }
            catch
            {
                ShowInvalidArgumentIfRequired(sArgument, bShowError);
                return false;
            }
            return true;
        }

        private static void ShowInvalidArgumentIfRequired(string sArgument,
                                                          bool bShowError)
        {
            if (bShowError)
            {
                Logging.Logger.LogError("Invalid argument '" + sArgument + "'", false);
            }
        }
    }
}
