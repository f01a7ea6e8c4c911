using System.IO;

namespace CSharpCompiler
{
    /// <summary>
    /// A TextWriter whose lines go to the error text listeners.
    /// </summary>
    public class DelegateErrorTextWriter : StringWriter
    {
        public override void WriteLine(string value)
        {
            HotfixDebug.LogError(value);
        }
    }
}
