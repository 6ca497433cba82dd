using System;

namespace QuickLinksExport
{
    [MarkerUsage.ExtensionMarkerAttribute]
    internal readonly struct RedirectMapping : IEquatable<RedirectMapping>
    {
        public readonly string Src, Link, Target;
        /// <summary>
        /// Null arguments become empty strings, so a mapping built with null equals one built with
        /// "".
        /// </summary>
        public RedirectMapping(string src, string link, string tgt)
        {
            Src = src ?? ""; Link = link ?? ""; Target = tgt ?? "";
        }
        /// <summary>
        /// Ordinal comparison, so each field must match exactly, case included.
        /// </summary>
        public bool Equals(RedirectMapping other) =>
            string.Equals(Src, other.Src, StringComparison.Ordinal) &&
            string.Equals(Link, other.Link, StringComparison.Ordinal) &&
            string.Equals(Target, other.Target, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is RedirectMapping o && Equals(o);
        /// <summary>
        /// The null checks cover default(RedirectMapping), whose fields stay null, and unchecked
        /// lets the multiply-by-31 combination wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode() => unchecked((((17 * 31) + (Src?.GetHashCode() ?? 0)) * 31 + (Link?.GetHashCode() ?? 0)) * 31 + (Target?.GetHashCode() ?? 0));
    }
}
