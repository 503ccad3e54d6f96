/*
 * Singleton holding the log level; Requester logs each URL only under Verbose.
 */
namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public class AuthManager : MonoSingleton<AuthManager>
    {
        public enum LogLevel
        {
            Verbose,
            Warnings
        }

        public LogLevel logLevel = LogLevel.Warnings;
    }
}
