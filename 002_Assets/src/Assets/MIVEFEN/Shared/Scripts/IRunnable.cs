/*
 * A single parameterless Run method for anything that can be started.
 */
namespace MIVEFEN.Shared
{
    public interface IRunnable
    {
        void Run();
    }
}
