using System.IO;
using System.Text;

namespace CSharpCompiler
{
    /// <summary>
    /// A TextWriter whose lines go to the warning text listeners.
    /// </summary>
    public class DelegateWarningTextWriter : TextWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void WriteLine(string value)
        {
            HotfixDebug.LogWarning(value);
        }
    }
}
