/*
 * Tests the script workflow for scene objects: loading saved scripts, selecting, adding, editing,
 * saving, deleting, compiling, and running or resetting them. Most tests build the scene in UI
 * mode (true) or file mode (false), act through the script manager and the cache, and then check
 * cached names and code, files in the ball's folder, the attached script components, and the
 * debug, warning and error texts collected along the way. Listeners are added to the shared
 * Delegates singleton to record which object names each event reports.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : SceneTest
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Load_AttachesTheSavedScriptsAtStart(bool loadFromUI)
    {
        Build(loadFromUI, true);

        Assert.Equal("Counter.cs", cache.ComponentFileName(scene.ball, 0));
        Assert.Equal(Counter, cache.ComponentCode(scene.ball, 0));
        Assert.NotNull(BallScript("Counter"));
    }

    [Fact]
    public void Select_AClickSelectsOnlyWhileNotRunning()
    {
        Build(true);
        List<string> preparedToSave = new List<string>();
        Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners += (gameObjectName) => preparedToSave.Add(gameObjectName);

        // A click while running must not select the ball, so SaveAll reports no object preparing
        // to save. The same click after stopping does.
        scriptManager.StartRunning();
        Host.Click(scene.ball);
        scriptManager.SaveAll();
        Assert.Empty(preparedToSave);

        scriptManager.StopRunning();
        Host.Click(scene.ball);
        scriptManager.SaveAll();
        Assert.Equal(new[] { "Ball" }, preparedToSave);
    }

    [Fact]
    public void Add_MakesAScriptFromTheTemplateAndRefusesATakenName()
    {
        Build(true);

        scriptManager.AddNewComponent(scene.ball, "Ball Mover");

        Assert.Equal(1, cache.ComponentCount(scene.ball));
        Assert.Equal("Ball Mover", cache.ComponentName(scene.ball, 0));
        Assert.Equal("BallMover.cs", cache.ComponentFileName(scene.ball, 0));
        Assert.Contains("public class BallMover : MonoBehaviour", cache.ComponentCode(scene.ball, 0));
        // Passing index 0 excludes the script itself from the name check, so the check finds no
        // clash. With -1 nothing is excluded and the name is found, which also raises the
        // unsaved-name warning.
        Assert.False(cache.ComponentTitleExists(scene.ball, "Ball Mover", 0));
        Assert.True(cache.ComponentTitleExists(scene.ball, "Ball Mover", -1));
        Assert.Equal(new[] { "An unsaved file already has that name." }, warningTexts);

        scriptManager.Save(scene.ball, 0);
        // Once saved, the file name counts as taken, and a second warning now names a saved file.
        Assert.True(cache.ComponentTitleExists(scene.ball, "BallMover.cs", -1));
        Assert.Equal("A file has already been saved with that name.", warningTexts[1]);
    }

    [Fact]
    public void Edit_ChangesNameAndCodeAndRecompilesInUIMode()
    {
        Build(true);
        scriptManager.AddNewComponent(scene.ball, "Counter");
        scriptManager.Save(scene.ball, 0);
        Assert.False(cache.ComponentHasChanged(scene.ball, 0));

        // In UI mode, setting the code compiles and attaches the script at once, without a save.
        cache.SetComponentCode(scene.ball, 0, Counter);
        Assert.True(cache.ComponentHasChanged(scene.ball, 0));
        Assert.NotNull(BallScript("Counter"));

        scriptManager.Save(scene.ball, 0);
        // Renaming strips the space to form the file name, and the rename counts as a change even
        // though the code is saved.
        cache.SetComponentName(scene.ball, 0, "Ball Counter");
        Assert.Equal("BallCounter.cs", cache.ComponentFileName(scene.ball, 0));
        Assert.True(cache.ComponentHasChanged(scene.ball, 0));
    }

    [Fact]
    public void Save_WritesTheFileReplacesARenamedOneAndReloadsInFileMode()
    {
        Build(false);
        List<string> saved = new List<string>();
        Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners += saved.Add;
        scriptManager.AddNewComponent(scene.ball, "Counter");
        cache.SetComponentCode(scene.ball, 0, Counter);
        // In file mode, the code is not compiled until it is saved.
        Assert.Null(BallScript("Counter"));

        scriptManager.Save(scene.ball, 0);
        Assert.Equal(Counter, File.ReadAllText(Path.Combine(BallFolder, "Counter.cs")));
        Assert.Contains("Counter.cs Saved", debugTexts);
        Assert.Equal(new[] { "Ball" }, saved);
        Assert.NotNull(BallScript("Counter"));

        cache.SetComponentName(scene.ball, 0, "Ball Counter");
        scriptManager.Save(scene.ball, 0);
        // Saving under the new name leaves only BallCounter.cs, so the old Counter.cs is gone.
        Assert.Equal(new[] { "BallCounter.cs" }, Directory.GetFiles(BallFolder).Select(Path.GetFileName));

        scriptManager.Save(scene.ball, 0);
        // A save with nothing changed only logs that the file is already saved.
        Assert.Equal("BallCounter.cs Already Saved", debugTexts[debugTexts.Count - 1]);
    }

    [Fact]
    public void Save_WhenTheFileCannotBeWritten_ReportsAnErrorAndStaysChanged()
    {
        Build(true);
        scriptManager.AddNewComponent(scene.ball, "Counter");
        // A directory at the target path makes writing the file fail.
        Directory.CreateDirectory(Path.Combine(BallFolder, "Counter.cs"));

        scriptManager.Save(scene.ball, 0);

        Assert.StartsWith("Saving Counter.cs Failed", Assert.Single(errorTexts));
        Assert.True(cache.ComponentHasChanged(scene.ball, 0));
    }

    [Fact]
    public void SaveAll_WritesEveryChangedScriptAndRaisesSavedOnceAnObject()
    {
        Build(true);
        List<string> saved = new List<string>();
        Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners += saved.Add;
        scriptManager.AddNewComponent(scene.ball, "Ball One");
        scriptManager.AddNewComponent(scene.ball, "Ball Two");
        scriptManager.AddNewComponent(scene.basket, "Basket One");

        scriptManager.SaveAll();
        // The second SaveAll finds nothing changed, so each object is reported once: Ball once for
        // its two scripts, and Basket once.
        scriptManager.SaveAll();

        Assert.Equal(new[] { "Ball", "Basket" }, saved);
        Assert.Equal(2, Directory.GetFiles(BallFolder).Length);
        // Each object's scripts go in a folder of its own name, beside the ball's folder.
        Assert.True(File.Exists(Path.Combine(BallFolder, "..", "Basket", "BasketOne.cs")));
    }

    [Fact]
    public void Delete_RemovesASavedFileAndAnUnsavedScriptFromMemoryOnly()
    {
        Build(true);
        scriptManager.AddNewComponent(scene.ball, "Unsaved");
        scriptManager.Delete(scene.ball, 0);
        Assert.Equal(0, cache.ComponentCount(scene.ball));
        // Deleting a script that was never saved touches no file and logs nothing.
        Assert.Empty(debugTexts);

        scriptManager.AddNewComponent(scene.ball, "Saved");
        scriptManager.Save(scene.ball, 0);
        scriptManager.Delete(scene.ball, 0);
        Assert.Equal(0, cache.ComponentCount(scene.ball));
        Assert.Empty(Directory.GetFiles(BallFolder));
        Assert.Equal("Saved.cs Deleted", debugTexts[debugTexts.Count - 1]);
    }

    [Fact]
    public void Compile_AttachesTheScriptAndShowsItsTextsAndTheCompilersErrors()
    {
        Build(true);
        scriptManager.AddNewComponent(scene.ball, "Talker");

        // The unused local variable draws compiler warning CS0168, while the HotfixDebug calls run
        // only when Start does, after the next frame.
        cache.SetComponentCode(scene.ball, 0, "using UnityEngine;\npublic class Talker : MonoBehaviour\n{\n    void Start()\n    {\n        int unused;\n        HotfixDebug.Log(\"hello\");\n        HotfixDebug.LogWarning(\"careful\");\n        HotfixDebug.LogError(\"broken\");\n    }\n}");
        Assert.NotNull(BallScript("Talker"));
        Assert.Contains(warningTexts, text => text.Contains("warning CS0168"));
        Host.Frame();
        Assert.Contains("hello", debugTexts);
        Assert.Contains("careful", warningTexts);
        Assert.Equal(new[] { "broken" }, errorTexts);

        // Code that fails to compile leaves no Talker component and reports the compiler error.
        cache.SetComponentCode(scene.ball, 0, "public class Talker : MonoBehaviour {");
        Assert.Null(BallScript("Talker"));
        Assert.Contains(errorTexts, text => text.Contains("error CS"));
    }

    [Fact]
    public void RunStop_TheScriptsRunOnlyBetweenStartAndStop()
    {
        Build(true, true);
        DynamicGameObjectSelect select = scene.ball.GetComponent<DynamicGameObjectSelect>();
        Host.Frame();
        // Frames before StartRunning must not run Update. Running also disables the ball's select
        // component, and stopping enables it again.
        Assert.Equal(0, CounterUpdates);

        scriptManager.StartRunning();
        Host.Frame();
        Host.Frame();
        Assert.Equal(2, CounterUpdates);
        Assert.False(select.enabled);

        scriptManager.StopRunning();
        Host.Frame();
        Assert.Equal(2, CounterUpdates);
        Assert.True(select.enabled);
    }

    [Fact]
    public void RunOnce_NCallsGiveNFrames()
    {
        Build(true, true);

        scriptManager.RunOnce();
        scriptManager.RunOnce();
        // Each RunOnce call yields a single frame of updates, so four frames give only 2 updates.
        for (int frame = 0; frame < 4; frame++)
        {
            Host.Frame();
        }

        Assert.Equal(2, CounterUpdates);
    }

    [Fact]
    public void Reset_ReloadsTheScriptsAndRestoresThePose()
    {
        Build(true, true);
        MonoBehaviour counter = BallScript("Counter");
        Rigidbody body = scene.ball.GetComponent<Rigidbody>();
        scene.ball.transform.position = new Vector3(1f, 2f, 3f);
        scene.ball.transform.rotation = new Quaternion { x = 1f };
        scene.ball.transform.localScale = new Vector3(2f, 2f, 2f);
        body.velocity = new Vector3(1f, 1f, 1f);
        body.angularVelocity = new Vector3(1f, 1f, 1f);
        int resets = 0;
        Singleton<Delegates>.Instance.ResetListeners += () => resets++;

        scriptManager.Reset();

        // Reset replaces the script instance and restores the start pose: position (-6, -3, 0),
        // identity rotation, unit scale, zero velocities and gravity off. It also raises
        // ResetListeners exactly once.
        Assert.NotSame(counter, BallScript("Counter"));
        Assert.Equal(new Vector3(-6f, -3f, 0f), scene.ball.transform.position);
        Assert.Equal(Quaternion.identity, scene.ball.transform.rotation);
        Assert.Equal(new Vector3(1f, 1f, 1f), scene.ball.transform.localScale);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(Vector3.zero, body.angularVelocity);
        Assert.False(body.useGravity);
        Assert.Equal(1, resets);
    }
}
