/*
 * Keeps the script components of the active scene's dynamic objects, keyed by object name, in two
 * parallel copies. The saved copy mirrors the files on disk, and the working copy holds edits.
 * Load reads the disk and copies the saved lists into the working lists. The Set methods change
 * only the working lists and raise preparing and updated events. Save and Delete write to disk and
 * then bring the saved copy into line. Comparing the two copies at the same index decides whether
 * an entry counts as changed, and so whether Save writes anything.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScriptCache
{
    /// <summary>
    /// The disk state per object name. The file-name list and the code list for a name are kept the
    /// same length and in step.
    /// </summary>
    private Dictionary<string, List<string>> savedComponentFileNames;
    private Dictionary<string, List<string>> savedComponentCodes;
    /// <summary>
    /// The working state. While i is below the saved count, index i here is the same component as
    /// saved index i, and entries beyond the saved count have never been saved.
    /// </summary>
    private Dictionary<string, List<string>> componentFileNames;
    private Dictionary<string, List<string>> componentCodes;
    /// <summary>
    /// Object names whose folder has already been checked or created, so the disk check runs once
    /// per name.
    /// </summary>
    private List<string> gameObjectFolders;

    private string scenePath;

    public ScriptCache()
    {
    }

    public void Load()
    {
        savedComponentFileNames = new Dictionary<string, List<string>>();
        savedComponentCodes = new Dictionary<string, List<string>>();
        gameObjectFolders = new List<string>();
        string sceneName = SceneManager.GetActiveScene().name;
        // Scripts live under StreamingAssets, in a folder named after the scene, then a folder per
        // object, then one file per component.
        scenePath = Path.Combine(Application.streamingAssetsPath, sceneName);
        if (Directory.Exists(scenePath))
        {
            // Files at any depth are read, and their order here sets the indexes used everywhere
            // else.
            string[] files = Directory.GetFiles(scenePath, "*", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                // Unity .meta files and macOS .DS_Store files are skipped, ignoring case.
                if (!file.EndsWith(".meta", System.StringComparison.CurrentCultureIgnoreCase) && !file.EndsWith(".DS_Store", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    string fixedFile = file.Replace("\\", "/");
                    // Backslashes become slashes so the relative path splits on '/'. For example,
                    // Scene/Ball/Spin.cs gives object Ball and file Spin.cs, so each file is
                    // expected to sit inside an object folder.
                    string[] pieces = fixedFile.Substring(scenePath.Length + 1).Split('/');
                    string gameObjectName = pieces[0];
                    string componentName = pieces[1];
                    if (!savedComponentFileNames.ContainsKey(gameObjectName))
                    {
                        savedComponentFileNames[gameObjectName] = new List<string>();
                        savedComponentCodes[gameObjectName] = new List<string>();
                    }
                    savedComponentFileNames[gameObjectName].Add(componentName);
                    savedComponentCodes[gameObjectName].Add(File.ReadAllText(file));
                }
            }
        }
        else
        {
            // A missing scene folder is created so that later saves have a parent to write into.
            Directory.CreateDirectory(scenePath);
        }

        componentFileNames = new Dictionary<string, List<string>>();
        componentCodes = new Dictionary<string, List<string>>();
        // The working lists start as copies, so edits leave the saved lists alone and the two can
        // be compared.
        foreach (string gameObjectName in savedComponentFileNames.Keys)
        {
            componentFileNames[gameObjectName] = new List<string>(savedComponentFileNames[gameObjectName]);
            componentCodes[gameObjectName] = new List<string>(savedComponentCodes[gameObjectName]);
        }
    }

    public void AnnounceScriptsLoaded()
    {
        // Only objects that have saved files are announced, and each listener filters by name.
        foreach (string gameObjectName in savedComponentFileNames.Keys)
        {
            // Announce after Dynamic Objects are done initializing.
            if (Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners(gameObjectName, componentFileNames[gameObjectName].ToArray(), componentCodes[gameObjectName].ToArray());
            }
        }
    }

    public void SaveAll()
    {
        // The preparing event fires once per object before its entries. Save still raises it again
        // for each entry that changed.
        foreach (string gameObjectName in componentFileNames.Keys)
        {
            if (Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners(gameObjectName);
            }

            bool somethingsSaved = false;
            for (int i = 0; i < componentFileNames[gameObjectName].Count; i++)
            {
                // The |= operator calls Save for every index, without short-circuiting, and
                // remembers whether any write happened. With callDelegates false, the saved event
                // fires at most once per object below.
                somethingsSaved |= Save(gameObjectName, i, false);
            }

            if (somethingsSaved && Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners(gameObjectName);
            }
        }
    }

    /// <summary>
    /// Uses the object's name as the key, and raises the saved event on success.
    /// </summary>
    public bool Save(GameObject selectedGameObject, int index)
    {
        return Save(selectedGameObject.name, index);
    }

    private bool Save(string gameObjectName, int index, bool callDelegates = true)
    {
        VerifyGameObjectFolderExists(gameObjectName);
        // The change flags are read before writing, because the saved copy is overwritten further
        // down.
        bool fileNameChanged = FileNameChanged(gameObjectName, index);
        bool fileContentsChanged = FileContentsChanged(gameObjectName, index);
        string componentFileName = componentFileNames[gameObjectName][index];
        string filePath = Path.Combine(PathForGameObjectName(gameObjectName), componentFileName);
        // Unchanged entries report that they are already saved and return false without touching
        // the disk.
        if (!fileNameChanged && !fileContentsChanged)
        {
            Singleton<Delegates>.Instance.NewDebugTextListeners(componentFileName + " Already Saved", false, false);
            return false;
        }

        if (Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners(gameObjectName);
        }

        try
        {
            // The contents go to the current name first. The old file is removed only after this
            // write succeeds, so a failed write leaves the old file in place.
            File.WriteAllText(filePath, componentCodes[gameObjectName][index]);
        }
        catch (System.Exception ex)
        {
            Singleton<Delegates>.Instance.NewErrorTextListeners("Saving " + componentFileName + " Failed: Please wait a second and try again. Full error: (" + ex.Message + ")", true, true);
            return false;
        }
        if (fileNameChanged)
        {
            string previousComponentFileName = savedComponentFileNames[gameObjectName][index];
            string previousFilePath = Path.Combine(PathForGameObjectName(gameObjectName), previousComponentFileName);
            try
            {
                File.Delete(previousFilePath);
            }
            catch (System.Exception ex)
            {
                Singleton<Delegates>.Instance.NewErrorTextListeners("Deleting " + previousComponentFileName + " Failed: Please wait a second and try again. Full error: (" + ex.Message + ")", true, true);
                // On this path the new file exists, but the saved copy still holds the old name,
                // so the entry keeps counting as changed.
                return false;
            }
        }

        // The first save of an object that has never been saved creates its saved lists.
        if (!savedComponentFileNames.ContainsKey(gameObjectName))
        {
            savedComponentFileNames[gameObjectName] = new List<string>();
            savedComponentCodes[gameObjectName] = new List<string>();
        }
        int savedCount = savedComponentFileNames[gameObjectName].Count;
        // An index inside the saved range is overwritten in place, and otherwise it is appended.
        // For example, with 2 saved entries, saving index 2 appends it as saved index 2.
        if (index < savedCount)
        {
            savedComponentFileNames[gameObjectName][index] = componentFileNames[gameObjectName][index];
            savedComponentCodes[gameObjectName][index] = componentCodes[gameObjectName][index];
        }
        else
        {
            savedComponentFileNames[gameObjectName].Add(componentFileNames[gameObjectName][index]);
            savedComponentCodes[gameObjectName].Add(componentCodes[gameObjectName][index]);
        }

        // In file mode, the saved event makes matching objects reload their bundle.
        if (callDelegates && Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners(gameObjectName);
        }

        Singleton<Delegates>.Instance.NewDebugTextListeners(componentFileName + " Saved", false, false);
        return true;
    }

    public void AddNewComponent(GameObject selectedGameObject, string newComponentName)
    {
        if (!componentFileNames.ContainsKey(selectedGameObject.name))
        {
            componentFileNames[selectedGameObject.name] = new List<string>();
            componentCodes[selectedGameObject.name] = new List<string>();
        }
        string fileName = ConvertComponentNameToFileName(newComponentName);
        // A new component exists only in the working lists until it is saved, so
        // FileContentsChanged reports it as changed.
        componentFileNames[selectedGameObject.name].Add(fileName);
        // The template's class name is the file name without .cs, so "Bounce Ball" gives
        // BounceBall.cs holding class BounceBall.
        string newCode = "using System.Collections;\nusing System.Collections.Generic;\nusing UnityEngine;\n\n";
        newCode += "// To debug use HotfixDebug.Log(\"Text\");, HotfixDebug.LogWarning(\"Text\");, or HotfixDebug.LogError(\"Text\");\n";
        newCode += "public class " + fileName.Replace(".cs", string.Empty) + " : MonoBehaviour\n";
        newCode += "{\n\n\t// Use this for initialization\n\tvoid Start()\n\t{\n\n\t}\n\n";
        newCode += "\t// Update is called once per frame\n\tvoid Update()\n\t{\n\n\t}\n}";
        componentCodes[selectedGameObject.name].Add(newCode);
    }

    public void Delete(GameObject selectedGameObject, int index)
    {
        Delete(selectedGameObject.name, index);
    }

    private void Delete(string gameObjectName, int index)
    {
        string fileName = string.Empty;
        // The count is -1 when the object has nothing saved, so the test below fails and only the
        // working entry is removed.
        int savedCount = savedComponentFileNames.ContainsKey(gameObjectName) ? savedComponentFileNames[gameObjectName].Count : -1;
        if (index < savedCount)
        {
            fileName = savedComponentFileNames[gameObjectName][index];
            string filePath = Path.Combine(PathForGameObjectName(gameObjectName), fileName);

            if (Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsPreparingToSaveListeners(gameObjectName);
            }

            // If the file cannot be deleted, both copies are left unchanged.
            try
            {
                File.Delete(filePath);
            }
            catch (System.Exception ex)
            {
                Singleton<Delegates>.Instance.NewErrorTextListeners("Deleting " + fileName + " Failed: Please wait a second and try again. Full error: (" + ex.Message + ")", true, true);
                return;
            }

            // Removing the same index from the saved and working lists keeps them aligned.
            savedComponentFileNames[gameObjectName].RemoveAt(index);
            savedComponentCodes[gameObjectName].RemoveAt(index);
        }
        componentFileNames[gameObjectName].RemoveAt(index);
        componentCodes[gameObjectName].RemoveAt(index);

        // fileName stays empty for an entry that was never saved, so removing one raises no saved
        // event and no message.
        if (fileName.Length > 0)
        {
            if (Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners != null)
            {
                Singleton<Delegates>.Instance.GameObjectScriptsSavedListeners(gameObjectName);
            }

            Singleton<Delegates>.Instance.NewDebugTextListeners(fileName + " Deleted", false, false);
        }
    }

    public string PathForCurrentScene()
    {
        return scenePath;
    }

    public string PathForGameObject(GameObject gameObject)
    {
        return PathForGameObjectName(gameObject.name);
    }

    private string PathForGameObjectName(string gameObjectName)
    {
        return Path.Combine(scenePath, gameObjectName);
    }

    /// <summary>
    /// On an IOException the error is logged and the name is not cached, so the next save tries
    /// again.
    /// </summary>
    private void VerifyGameObjectFolderExists(string gameObjectName)
    {
        if (!gameObjectFolders.Contains(gameObjectName))
        {
            try
            {
                string directoryPath = PathForGameObjectName(gameObjectName);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                gameObjectFolders.Add(gameObjectName);
            }
            catch (IOException ex)
            {
                Debug.LogError("Cannot create game object path directory: " + ex);
            }
        }
    }

    /// <summary>
    /// Gives a selected object empty working lists, so later lookups by its name find an entry.
    /// </summary>
    public void GameObjectSelected(GameObject selectedGameObject)
    {
        if (!componentFileNames.ContainsKey(selectedGameObject.name))
        {
            componentFileNames[selectedGameObject.name] = new List<string>();
            componentCodes[selectedGameObject.name] = new List<string>();
        }
    }

    public int ComponentCount(GameObject selectedGameObject)
    {
        if (!componentFileNames.ContainsKey(selectedGameObject.name))
        {
            return 0;
        }
        return componentFileNames[selectedGameObject.name].Count;
    }

    /// <summary>
    /// Checks the saved names first, then the working names, both after converting to a file name,
    /// so "Bounce Ball" and "BounceBall" clash. excludeIndex lets an entry keep its own name when
    /// it is renamed.
    /// </summary>
    public bool ComponentTitleExists(GameObject selectedGameObject, string title, int excludeIndex)
    {
        string fileName = ConvertComponentNameToFileName(title);
        int savedIndex = -1;
        if (savedComponentFileNames.ContainsKey(selectedGameObject.name))
        {
            savedIndex = savedComponentFileNames[selectedGameObject.name].IndexOf(fileName);
        }
        if (savedIndex >= 0 && savedIndex != excludeIndex)
        {
            Singleton<Delegates>.Instance.NewWarningTextListeners("A file has already been saved with that name.", false, false);
            return true;
        }
        int unsavedIndex = -1;
        if (componentFileNames.ContainsKey(selectedGameObject.name))
        {
            unsavedIndex = componentFileNames[selectedGameObject.name].IndexOf(fileName);
        }
        if (unsavedIndex >= 0 && unsavedIndex != excludeIndex)
        {
            Singleton<Delegates>.Instance.NewWarningTextListeners("An unsaved file already has that name.", false, false);
            return true;
        }
        return false;
    }

    public string ComponentFileName(GameObject selectedGameObject, int index)
    {
        return componentFileNames[selectedGameObject.name][index];
    }

    public string ComponentName(GameObject selectedGameObject, int index)
    {
        return ConvertFileNameToComponentName(componentFileNames[selectedGameObject.name][index]);
    }

    public string ComponentCode(GameObject selectedGameObject, int index)
    {
        return componentCodes[selectedGameObject.name][index];
    }

    public bool ComponentHasChanged(GameObject selectedGameObject, int index)
    {
        return ComponentHasChanged(selectedGameObject.name, index);
    }

    private bool ComponentHasChanged(string gameObjectName, int index)
    {
        return FileNameChanged(gameObjectName, index) || FileContentsChanged(gameObjectName, index);
    }

    private bool FileNameChanged(string gameObjectName, int index)
    {
        // A name cannot have changed for an entry that was never saved, while FileContentsChanged
        // treats such an entry as changed. For example, with 2 saved entries, index 2 gives false
        // here and true there.
        int savedCount = savedComponentFileNames.ContainsKey(gameObjectName) ? savedComponentFileNames[gameObjectName].Count : -1;
        return index < savedCount && savedComponentFileNames[gameObjectName][index] != componentFileNames[gameObjectName][index];
    }

    private bool FileContentsChanged(string gameObjectName, int index)
    {
        int savedCount = savedComponentFileNames.ContainsKey(gameObjectName) ? savedComponentFileNames[gameObjectName].Count : -1;
        return index >= savedCount || savedComponentCodes[gameObjectName][index] != componentCodes[gameObjectName][index];
    }

    public void SetComponentFileName(GameObject selectedGameObject, int index, string fileName)
    {
        // An equal value returns early, so no events fire.
        if (fileName == componentFileNames[selectedGameObject.name][index])
        {
            return;
        }

        // Listeners get the preparing event before the change and the full working lists after it.
        if (Singleton<Delegates>.Instance.GameObjectScriptsPreparingToUpdateListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsPreparingToUpdateListeners(selectedGameObject.name);
        }

        componentFileNames[selectedGameObject.name][index] = fileName;

        if (Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners(selectedGameObject.name, componentFileNames[selectedGameObject.name].ToArray(), componentCodes[selectedGameObject.name].ToArray());
        }
    }

    public void SetComponentName(GameObject selectedGameObject, int index, string componentName)
    {
        SetComponentFileName(selectedGameObject, index, ConvertComponentNameToFileName(componentName));
    }

    public void SetComponentCode(GameObject selectedGameObject, int index, string code)
    {
        if (code == componentCodes[selectedGameObject.name][index])
        {
            return;
        }

        if (Singleton<Delegates>.Instance.GameObjectScriptsPreparingToUpdateListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsPreparingToUpdateListeners(selectedGameObject.name);
        }

        componentCodes[selectedGameObject.name][index] = code;

        if (Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners != null)
        {
            Singleton<Delegates>.Instance.GameObjectScriptsUpdatedListeners(selectedGameObject.name, componentFileNames[selectedGameObject.name].ToArray(), componentCodes[selectedGameObject.name].ToArray());
        }
    }

    private string ConvertComponentNameToFileName(string componentName)
    {
        string fileName = componentName;
        fileName = fileName.Replace(" ", string.Empty);
        // Spaces are removed and .cs is added unless it is already there in any case. For example,
        // "my Script" gives myScript.cs, and Foo.CS stays as it is.
        if (!fileName.EndsWith(".cs", System.StringComparison.CurrentCultureIgnoreCase))
        {
            fileName += ".cs";
        }
        return fileName;
    }

    private string ConvertFileNameToComponentName(string fileName)
    {
        // Removing ".cs" matches case and removes every occurrence, so Foo.CS keeps its extension
        // here.
        return AddSpacesToText(fileName.Replace(".cs", string.Empty));
    }

    private string AddSpacesToText(string text)
    {
        if (text.IsNullOrWhiteSpace())
        {
            return string.Empty;
        }

        // A space goes before each capital that follows a character which is neither a space nor a
        // capital, so runs of capitals stay together. For example, BounceBall gives "Bounce Ball"
        // and HUDText stays HUDText.
        var textBuilder = new List<char>(text.Length * 2) { text[0] };
        for (int i = 1; i < text.Length; i++)
        {
            if (char.IsUpper(text[i]) && text[i - 1] != ' ' && !char.IsUpper(text[i - 1]))
            {
                textBuilder.Add(' ');
            }
            textBuilder.Add(text[i]);
        }
        return new string(textBuilder.ToArray());
    }
}
