/*
 * States of a manager: idle, running, finished, or finished with an error.
 */
namespace MIVEFEN.Shared
{
    public enum EManagerState
    {
        idle,
        running,
        finished,
        finishedWithError
    }
}
