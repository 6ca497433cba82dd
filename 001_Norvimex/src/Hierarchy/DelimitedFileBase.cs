namespace Hierarchy
{
    /// <summary>
    /// Settings given as delimited text, each either "NAME=VALUE" or the name directly followed by
    /// its value, e.g. "CP1252;DELIM=TAB".
    /// </summary>
    internal class DelimitedFileBase : Norvimex.Reporting.DelimitedPropertyList
    {
        internal DelimitedFileBase(string sDefinitionText, char delimiter) : base(sDefinitionText, delimiter) { }

        internal string DefinitionText => ListText;

        internal string GetValue(string sName)
        {
            if (string.IsNullOrEmpty(ListText)) return null;
            string sValue = GetProperty(sName);
            if (sValue != null) return sValue;
            foreach (string sSetting in ListText.Split(DelimiterAsChar))
            {
                if (sSetting.StartsWith(sName) && !sSetting.Contains("=")) return sSetting.Substring(sName.Length);
            }
            return null;
        }
    }
}
