using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's basketball scene in a scene of the test's own name, and keeps the texts the
/// project shows.
/// </summary>
public abstract class SceneTest
{
    protected const string Counter = "using UnityEngine;\npublic class Counter : MonoBehaviour\n{\n    void Update() { HotfixDebug.Log(\"Counter Update\"); }\n}";

    protected BasketballScene scene;
    protected ScriptManager scriptManager;
    protected ScriptCache cache;
    protected List<string> debugTexts = new List<string>();
    protected List<string> warningTexts = new List<string>();
    protected List<string> errorTexts = new List<string>();

    /// <summary>
    /// A saved Counter.cs is written to the ball's folder before the scene's first frame.
    /// </summary>
    protected void Build(bool loadFromUI, bool counterSaved = false, [CallerMemberName] string sceneName = null)
    {
        scene = new BasketballScene(sceneName, loadFromUI);
        if (counterSaved)
        {
            Directory.CreateDirectory(BallFolder);
            File.WriteAllText(Path.Combine(BallFolder, "Counter.cs"), Counter);
        }
        Delegates delegates = Singleton<Delegates>.Instance;
        delegates.NewDebugTextListeners += (text, first, second) => debugTexts.Add(text);
        delegates.NewWarningTextListeners += (text, first, second) => warningTexts.Add(text);
        delegates.NewErrorTextListeners += (text, first, second) => errorTexts.Add(text);
        scriptManager = Singleton<ScriptManager>.Instance;
        Host.Frame();
        cache = scriptManager.scriptCache;
    }

    protected string BallFolder
    {
        get { return Path.Combine(Application.streamingAssetsPath, SceneManager.GetActiveScene().name, "Ball"); }
    }

    protected MonoBehaviour BallScript(string typeName)
    {
        return scene.ball.GetComponentsInChildren<MonoBehaviour>().SingleOrDefault(script => script.GetType().Name == typeName);
    }

    protected int CounterUpdates
    {
        get { return debugTexts.Count(text => text == "Counter Update"); }
    }
}
