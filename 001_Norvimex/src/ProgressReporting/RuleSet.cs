namespace ProgressReporting
{
    /// <summary>
    /// An XML document of connection rules (metamodel quick links), parsed from text or loaded
    /// from a file.
    /// </summary>
    internal class RuleSet : Norvimex.Reporting.XmlDocumentFile
    {
        internal RuleSet() { }
        internal RuleSet(string sXml) : base(sXml) { }

        internal bool LoadFromFile(string sFilePath, string sDescription) => Load(sFilePath, sDescription);
    }
}
