/*
 * Gives one game object a CSharpCompiler script bundle whose compiled components live on that
 * object. Awake picks the mode from GameManager.loadFromUI. In one mode a source bundle is fed
 * in-memory code through GameObjectScriptsUpdatedListeners. In the other a file bundle reads the
 * object's folder and reloads through GameObjectScriptsSavedListeners. Created components are
 * tracked so ScriptManager and SingleRunLoopManager can switch them on or off together, and Update
 * drains the deferred invoke queue that the bundle was given.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(DynamicGameObjectReset), typeof(DynamicGameObjectSelect))]
public class DynamicGameObjectScript : MonoBehaviour
{
    /// <summary>
    /// Handed to the bundle when it is built, and processed every frame in Update.
    /// </summary>
    private DeferredSynchronizeInvoke synchronizedInvoke;
    private CSharpCompiler.ScriptBundle scriptBundle;
    private DynamicGameObjectReset dynamicGameObjectReset;
    private DynamicGameObjectSelect dynamicGameObjectSelect;
    /// <summary>
    /// Components the bundle attached to this object. They are added in createInstance and removed
    /// in destroyInstance, so EnableCustomComponents only sees live ones.
    /// </summary>
    private List<Component> customComponents = new List<Component>();

    private void Awake()
    {
        dynamicGameObjectReset = GetComponent<DynamicGameObjectReset>();
        dynamicGameObjectSelect = GetComponent<DynamicGameObjectSelect>();
        
        // The mode picks both the bundle type and the event this object subscribes to. They have
        // to match, because ConditionalUpdateComponents casts the bundle to SourceScriptBundle.
        if (Singleton<GameManager>.Instance.loadFromUI)
        {
            SetUpSourceScriptBundle();
            Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners += ConditionalUpdateComponents;
            
        }
        else
        {
            // The folder is the scene script folder plus this object's name, as laid out by
            // ScriptCache.
            SetUpFileScriptBundle(Singleton<ScriptManager>.Instance.scriptCache.PathForGameObject(gameObject));
            Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners += ConditionalReloadComponents;
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the Delegates singleton still exists.
        if (Singleton<Delegates>.Instance != null)
        {

            if (Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners -= ConditionalUpdateComponents;
            }
            if (Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners -= ConditionalReloadComponents;
            }
        }
    }

    private void Update()
    {
        synchronizedInvoke.ProcessQueue();
    }

    private void SetUpSourceScriptBundle()
    {
        synchronizedInvoke = new DeferredSynchronizeInvoke();
        // The bundle starts with no names and no code, and code arrives later through
        // ConditionalUpdateComponents.
        scriptBundle = new CSharpCompiler.SourceScriptBundle(synchronizedInvoke, new string[0], new string[0]);
        SetUpScriptBundle();
    }

    private void SetUpFileScriptBundle(string folderPath)
    {
        synchronizedInvoke = new DeferredSynchronizeInvoke();
        scriptBundle = new CSharpCompiler.FileScriptBundle(synchronizedInvoke, folderPath);
        SetUpScriptBundle();
    }

    private void SetUpScriptBundle()
    {
        scriptBundle.debugLogWriter = new CSharpCompiler.UnityLogTextWriter();
        scriptBundle.warningLogWriter = new CSharpCompiler.DelegateWarningTextWriter();
        scriptBundle.errorLogWriter = new CSharpCompiler.DelegateErrorTextWriter();
        // Component types are attached to this object instead of being constructed. Any other type
        // is made with Activator, which needs a public parameterless constructor.
        scriptBundle.createInstance = (type) =>
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                Component component = gameObject.AddComponent(type);
                customComponents.Add(component);
                return component;
            }
            return System.Activator.CreateInstance(type);
        };
        // Instances that are not components are left alone. A component is dropped from the list
        // and destroyed at once, so after a reload the old copy does not stay alive next to the
        // new one until the end of the frame.
        scriptBundle.destroyInstance = (instance) =>
        {
            if (instance is Component)
            {
                customComponents.Remove(instance as Component);
                DestroyImmediate(instance as Component);
            }
        };
    }

    private void ConditionalUpdateComponents(string gameObjectName, string[] componentNames, string[] componentCodes)
    {
        // The events carry only a name, so every object sharing that name reacts.
        if (gameObjectName == gameObject.name)
        {
            ((CSharpCompiler.SourceScriptBundle)scriptBundle).Update(componentNames, componentCodes);
        }
    }

    private void ConditionalReloadComponents(string gameObjectName)
    {
        if (gameObjectName == gameObject.name)
        {
            ReloadComponents();
        }
    }

    private void ReloadComponents()
    {
        
        scriptBundle.Reload();
    }

    /// <summary>
    /// Reloading first recreates the scripted components, and the transform reset then restores the
    /// start pose. The engine also sends Reset in the editor, before Awake has set up the bundle, and
    /// then there is nothing to reset.
    /// </summary>
    public void Reset()
    {
        if (scriptBundle == null)
        {
            return;
        }

        ReloadComponents();
        dynamicGameObjectReset.Reset();
    }

    public void EnableSelectScript(bool enable)
    {
        dynamicGameObjectSelect.enabled = enable;
    }

    public void EnableCustomComponents(bool enable)
    {
        // Only Behaviour components have an enabled flag, and any other component is left as it
        // is.
        foreach (Component customComponent in customComponents)
        {
            if (customComponent is Behaviour)
            {
                (customComponent as Behaviour).enabled = enable;
            }
        }
    }

}
