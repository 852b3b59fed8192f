/*
 * Contract for objects whose count is stepped up or down by calls.
 */
namespace BELLERO
{
    public interface ICounter
    {
        void Increment();
        void Decrement();
    }
}
