/*
 * A singleton that creates the ScriptCache in Awake and loads it from disk. In Start it announces
 * the loaded scripts to the dynamic objects, which subscribed in their own Awake, and then puts
 * the scene into stopped mode. It switches every dynamic object between editing, where selection
 * is on and scripted components are off, and running, which is the reverse. RunOnce hands the
 * objects to SingleRunLoopManager, and the editing calls pass through to the cache.
 */
using UnityEngine;

[RequireComponent(typeof(SingleRunLoopManager))]
public class ScriptManager : Singleton<ScriptManager>
{
    [System.NonSerialized]
    [HideInInspector]
    public ScriptCache scriptCache;
    private SingleRunLoopManager singleRunLoopManager;
    private DynamicGameObjectScript[] allDynamicGameObjectScripts;

    private void Awake()
    {
        singleRunLoopManager = GetComponent<SingleRunLoopManager>();
        // Taken once, and FindObjectsOfTypeAll includes inactive objects. Objects created later
        // are not in the list.
        allDynamicGameObjectScripts = Resources.FindObjectsOfTypeAll(typeof(DynamicGameObjectScript)) as DynamicGameObjectScript[];
        scriptCache = new ScriptCache();
        scriptCache.Load();
    }

    private void Start()
    {
        // This runs in Start, after every Awake has subscribed its listeners, so announcing here
        // reaches them.
        scriptCache.AnnounceScriptsLoaded();
        StopRunning();
    }
    public void RunOnce()
    {
        singleRunLoopManager.RunOnce(allDynamicGameObjectScripts);
    }

    public void StartRunning()
    {
        foreach (DynamicGameObjectScript dynamicGameObjectScript in allDynamicGameObjectScripts)
        {
            // Selection is turned off first, so clicks do not select objects while the scripts
            // run.
            dynamicGameObjectScript.EnableSelectScript(false);
            dynamicGameObjectScript.EnableCustomComponents(true);
        }
    }

    public void StopRunning()
    {
        foreach (DynamicGameObjectScript dynamicGameObjectScript in allDynamicGameObjectScripts)
        {
            dynamicGameObjectScript.EnableCustomComponents(false);
            dynamicGameObjectScript.EnableSelectScript(true);
        }
    }

    /// <summary>
    /// The engine also sends Reset in the editor, before Awake has run, and then there is nothing to
    /// reset.
    /// </summary>
    public void Reset()
    {
        if (allDynamicGameObjectScripts == null)
        {
            return;
        }

        // Each object reloads its scripts and returns to its start pose before ResetListeners
        // fire.
        foreach (DynamicGameObjectScript dynamicGameObjectScript in allDynamicGameObjectScripts)
        {
            dynamicGameObjectScript.Reset();
        }

        if (Singleton<Delegates>.Instance != null && Singleton<Delegates>.Instance.ResetListeners != null)
        {
            Singleton<Delegates>.Instance.ResetListeners();
        }
    }

    public void GameObjectSelected(GameObject selectedGameObject)
    {
        scriptCache.GameObjectSelected(selectedGameObject);
    }

    public void AddNewComponent(GameObject selectedGameObject, string newComponentName)
    {
        scriptCache.AddNewComponent(selectedGameObject, newComponentName);
    }

    public void Save(GameObject selectedGameObject, int index)
    {

        // The result is not used, because Save reports its own messages through the delegates.
        scriptCache.Save(selectedGameObject, index);
        
    }

    public void SaveAll()
    {
        scriptCache.SaveAll();
    }

    public void Delete(GameObject selectedGameObject, int index)
    {
        scriptCache.Delete(selectedGameObject, index);
    }
}
