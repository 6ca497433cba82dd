namespace QuickLinksExport
{
    /// <summary>
    /// The Norvimex MDG technology of the session: MdgProfileDocument.Instance where one is set,
    /// or else the add-in's embedded MDG. Callers keep it in NorvimexModel once loaded.
    /// </summary>
    internal static class Current2
    {
        internal static Norvimex.Startup.MdgProfileDocument NorvimexModel;

        /// <summary>
        /// Null when no MDG is loaded and the embedded MDG cannot be read.
        /// </summary>
        internal static Norvimex.Startup.MdgProfileDocument Getcosep_NorvimexModel()
        {
            return Norvimex.Startup.MdgProfileDocument.Instance ?? Norvimex.Startup.MdgProfileDocument.TryCreate();
        }

        /// <summary>
        /// MdgProfileDocument.Instance: null until one is set.
        /// </summary>
        internal static Norvimex.Startup.MdgProfileDocument MdgTechnology
        {
            get { return Norvimex.Startup.MdgProfileDocument.Instance; }
        }
    }
}
