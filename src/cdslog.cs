using System;
using System.Diagnostics;

namespace cdslog
{
    /// <summary>
    /// The library's log, written through System.Diagnostics.Trace so the host chooses the
    /// listeners.
    /// </summary>
    public abstract class cdsout
    {
        public static void LogError(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }

        public static void LogInfo(string message)
        {
            Trace.TraceInformation(message);
        }
    }

    /// <summary>
    /// Logs the entry of the method that asks for CurrentLogScope and, on Dispose, its exit; meant
    /// for a using block.
    /// </summary>
    public class cdsLogScope : IDisposable
    {
        private string m_method;

        private cdsLogScope(string method)
        {
            m_method = method;
            cdsout.LogInfo("enter " + m_method);
        }

        public static cdsLogScope CurrentLogScope
        {
            get
            {
                System.Reflection.MethodBase method = new StackFrame(1).GetMethod();
                return new cdsLogScope(method.DeclaringType.Name + "." + method.Name);
            }
        }

        public void Dispose()
        {
            cdsout.LogInfo("exit " + m_method);
        }
    }
}
