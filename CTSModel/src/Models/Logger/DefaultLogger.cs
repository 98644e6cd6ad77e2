using System.Diagnostics;

namespace CTSModel.Models.Logger
{
    /// <summary>
    /// Writes errors to the trace log.
    /// </summary>
    public class DefaultLogger
    {
        public DefaultLogger()
        {
        }

        public void Error(string message)
        {
            Trace.TraceError(message);
        }
    }
}
