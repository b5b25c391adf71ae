/*
 * Pairs a paper source kind number with a display name; both are fixed at construction, and
 * ToString returns the name.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    public class PaperSourceItem
    {
        public int SourceKind { get; private set; }
        public string Name { get; private set; }

        public PaperSourceItem(int nKind, string sName)
        {
            SourceKind = nKind;
            Name = sName;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
