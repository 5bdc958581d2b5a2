using System;
using System.IO;
using System.Text;

namespace Assets.Utilities
{
    /// <summary>
    /// Console output target that sends each written line to Debug.Log.
    /// </summary>
    public class DebugLogWriter : TextWriter
    {
        [ThreadStatic]
        private static bool m_isLogging;

        private readonly TextWriter m_originalOut;
        private readonly StringBuilder m_line = new StringBuilder();

        public DebugLogWriter()
        {
            m_originalOut = Console.Out;
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void Write(char value)
        {
            string line = null;
            lock (m_line)
            {
                if (value == '\n')
                {
                    line = m_line.ToString().TrimEnd('\r');
                    m_line.Length = 0;
                }
                else
                {
                    m_line.Append(value);
                }
            }
            if (line != null)
            {
                Log(line);
            }
        }

        private void Log(string line)
        {
            // A Debug.Log that itself writes to the console would come back here; that write goes
            // to the console output this writer replaced.
            if (m_isLogging)
            {
                m_originalOut.WriteLine(line);
                return;
            }
            m_isLogging = true;
            try
            {
                UnityEngine.Debug.Log(line);
            }
            finally
            {
                m_isLogging = false;
            }
        }
    }
}
