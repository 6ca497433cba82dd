/*
 * Plain data holder for one quick-link rule: source, target and link stereotypes, direction,
 * caption and a create flag.
 */
using System.Data.SQLite;

namespace Norvimex.Startup
{
    class QuickLinkRow
    {
        public string SourceStereotype;
        public string TargetStereotype;
        public string LinkStereotype;
        public string LinkDirection;
        public string LinkCaption;
        public bool CreateLink;
    }
}
