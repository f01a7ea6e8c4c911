// A small working replacement for the runtime compiler library's script bundles, not that library:
// Roslyn compiles the sources in memory.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;

namespace CSharpCompiler
{
    public abstract class ScriptBundle
    {
        public TextWriter debugLogWriter;
        public TextWriter warningLogWriter;
        public TextWriter errorLogWriter;
        public Func<Type, object> createInstance;
        public Action<object> destroyInstance;

        private List<object> instances = new List<object>();

        /// <summary>
        /// The sources as file name and code.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, string>> Sources();

        /// <summary>
        /// Hands the instances made before to destroyInstance, compiles the current sources and,
        /// when that succeeds, makes one instance of each public concrete class.
        /// </summary>
        public void Reload()
        {
            instances.ForEach(destroyInstance);
            instances.Clear();
            List<SyntaxTree> syntaxTrees = Sources().Select(source => CSharpSyntaxTree.ParseText(source.Value, path: source.Key)).ToList();
            if (syntaxTrees.Count == 0)
            {
                return;
            }

            string[] framework = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator);
            IEnumerable<string> loaded = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic && assembly.Location.Length > 0).Select(assembly => assembly.Location);
            CSharpCompilation compilation = CSharpCompilation.Create("Scripts" + Guid.NewGuid().ToString("N"), syntaxTrees,
                framework.Concat(loaded).Distinct().Select(path => MetadataReference.CreateFromFile(path)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (MemoryStream image = new MemoryStream())
            {
                EmitResult result = compilation.Emit(image);
                debugLogWriter.WriteLine("Compiled " + string.Join(", ", syntaxTrees.Select(syntaxTree => syntaxTree.FilePath)));
                foreach (Diagnostic diagnostic in result.Diagnostics)
                {
                    if (diagnostic.Severity == DiagnosticSeverity.Error)
                    {
                        errorLogWriter.WriteLine(diagnostic.ToString());
                    }
                    else if (diagnostic.Severity == DiagnosticSeverity.Warning)
                    {
                        warningLogWriter.WriteLine(diagnostic.ToString());
                    }
                }
                if (result.Success)
                {
                    foreach (Type type in Assembly.Load(image.ToArray()).GetExportedTypes().Where(type => type.IsClass && !type.IsAbstract))
                    {
                        instances.Add(createInstance(type));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compiles the codes it is given, named by their file names.
    /// </summary>
    public class SourceScriptBundle : ScriptBundle
    {
        private string[] names;
        private string[] codes;

        public SourceScriptBundle(ISynchronizeInvoke synchronizedInvoke, string[] names, string[] codes)
        {
            this.names = names;
            this.codes = codes;
        }

        public void Update(string[] names, string[] codes)
        {
            this.names = names;
            this.codes = codes;
            Reload();
        }

        protected override IEnumerable<KeyValuePair<string, string>> Sources()
        {
            return names.Select((name, index) => new KeyValuePair<string, string>(name, codes[index]));
        }
    }

    /// <summary>
    /// Compiles the folder's *.cs files as they are at each Reload. The first load is queued on
    /// synchronizedInvoke, so the owner can set the writers and createInstance first.
    /// </summary>
    public class FileScriptBundle : ScriptBundle
    {
        private string folderPath;

        public FileScriptBundle(ISynchronizeInvoke synchronizedInvoke, string folderPath)
        {
            this.folderPath = folderPath;
            synchronizedInvoke.BeginInvoke(new Action(Reload), null);
        }

        protected override IEnumerable<KeyValuePair<string, string>> Sources()
        {
            if (!Directory.Exists(folderPath))
            {
                return Enumerable.Empty<KeyValuePair<string, string>>();
            }
            return Directory.GetFiles(folderPath, "*.cs").Select(file => new KeyValuePair<string, string>(Path.GetFileName(file), File.ReadAllText(file)));
        }
    }

    /// <summary>
    /// A TextWriter whose lines go to Debug.Log.
    /// </summary>
    public class UnityLogTextWriter : StringWriter
    {
        public override void WriteLine(string value)
        {
            UnityEngine.Debug.Log(value);
        }
    }
}
