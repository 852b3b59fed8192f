/*
 * Drag button codes, with None as zero so a default-initialised value reads as None.
 */
namespace BELLERO
{
    public enum DragMouseButton
    {
        None = 0,
        L = 1,
        R = 2,
        M = 3,
        Multi = 4
    }
}
