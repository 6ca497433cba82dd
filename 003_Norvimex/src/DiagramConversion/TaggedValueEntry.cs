namespace DiagramConversion
{
    // just an helper class avoiding to type below cast everywhere
    internal class TaggedValueEntry
    {
        internal EA.TaggedValue TaggedValue;
        internal string Name;
        internal bool IsProtected;

        internal TaggedValueEntry(EA.TaggedValue aTV)
        {
            TaggedValue = aTV;
            Name = TaggedValue.Name;
            IsProtected = TagProperty.IsMemoValue(TaggedValue);
        }
    }
}
