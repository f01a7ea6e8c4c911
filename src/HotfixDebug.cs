/// <summary>
/// What the players' scripts call to show a text, with the flags ScriptCache passes for each kind.
/// </summary>
public static class HotfixDebug
{
    public static void Log(string text)
    {
        Singleton<Delegates>.Instance.NewDebugTextListeners(text, false, false);
    }

    public static void LogWarning(string text)
    {
        Singleton<Delegates>.Instance.NewWarningTextListeners(text, false, false);
    }

    public static void LogError(string text)
    {
        Singleton<Delegates>.Instance.NewErrorTextListeners(text, true, true);
    }
}
