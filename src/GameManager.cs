using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public bool loadFromUI;

    /// <summary>
    /// The texts go to the engine's log, and a selected object is handed on to the ScriptManager.
    /// </summary>
    private void Awake()
    {
        Delegates delegates = Singleton<Delegates>.Instance;
        delegates.NewDebugTextListeners += (text, first, second) => Debug.Log(text);
        delegates.NewWarningTextListeners += (text, first, second) => Debug.LogWarning(text);
        delegates.NewErrorTextListeners += (text, first, second) => Debug.LogError(text);
        delegates.GameObjectSelectedListeners += (selectedGameObject) => Singleton<ScriptManager>.Instance.GameObjectSelected(selectedGameObject);
    }
}
