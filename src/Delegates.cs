using System;
using UnityEngine;

/// <summary>
/// The scene's events. Each field is null until someone subscribes.
/// </summary>
public class Delegates : Singleton<Delegates>
{
    public Action<string, string[], string[]> GameObjectScriptsUpdatedListeners;
    public Action<string> GameObjectScriptsSavedListeners;
    public Action<string> GameObjectScriptsPreparingToSaveListeners;
    public Action<string> GameObjectScriptsPreparingToUpdateListeners;
    public Action<GameObject> GameObjectSelectedListeners;
    public Action ResetListeners;
    public Action<string, bool, bool> NewDebugTextListeners;
    public Action<string, bool, bool> NewWarningTextListeners;
    public Action<string, bool, bool> NewErrorTextListeners;
}
