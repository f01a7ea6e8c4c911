using System.IO;
using System.Text;

namespace CSharpCompiler
{
    /// <summary>
    /// A TextWriter whose lines go to the error text listeners.
    /// </summary>
    public class DelegateErrorTextWriter : TextWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void WriteLine(string value)
        {
            HotfixDebug.LogError(value);
        }
    }
}
