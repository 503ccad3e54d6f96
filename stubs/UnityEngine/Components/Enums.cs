// Stand-in for Unity's engine enums (engine not available here): SystemLanguage, RuntimePlatform,
// NetworkReachability, TouchPhase, KeyCode, with Unity's names (the ones the game names).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Arabic, Chinese, Danish, Dutch, English, French, German, Indonesian, Italian, Japanese, Korean, Polish,
        Portuguese, Russian, Spanish, Thai, Turkish, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum TouchPhase { Began, Moved }

    public enum KeyCode { Escape, C, N }
}
