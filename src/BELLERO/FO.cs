/*
 * Shell file operation codes; FO_EX repeats the four FO values as int and adds LINK as 5.
 */
namespace BELLERO
{
    public enum FO : uint
    {
        MOVE = 0x0001,
        COPY = 0x0002,
        DELETE = 0x0003,
        RENAME = 0x0004
    }

    public enum FO_EX : int
    {
        MOVE = 0x0001,
        COPY = 0x0002,
        DELETE = 0x0003,
        RENAME = 0x0004,
        LINK = 0x0005
    }
}
