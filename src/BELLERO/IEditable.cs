/*
 * Edit commands, each paired with a Can query that reports whether the command applies.
 */
namespace BELLERO
{
    public interface IEditable
    {
        bool CanCut();
        void Cut();

        bool CanCopy();
        void Copy();

        bool CanDelete();
        void Delete();

        bool CanPaste();
        void Paste();

        bool CanPasteLink();
        void PasteLink();
    }
}
