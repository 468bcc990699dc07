// Plain stand-in for Awesome.Iiko.ViewSession, outside code that is not served: it opens and
// closes the view session and writes a line for each to the register's log.
using Resto.Front.Api;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => PluginContext.Log.Info("View session opened.");

        public static void Shutdown() => PluginContext.Log.Info("View session closed.");
    }
}
