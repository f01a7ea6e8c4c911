using System.IO;

namespace CSharpCompiler
{
    /// <summary>
    /// A TextWriter whose lines go to the warning text listeners.
    /// </summary>
    public class DelegateWarningTextWriter : StringWriter
    {
        public override void WriteLine(string value)
        {
            HotfixDebug.LogWarning(value);
        }
    }
}
