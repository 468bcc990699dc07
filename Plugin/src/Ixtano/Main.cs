using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.Ixtano
{
    /// <summary>
    /// Starts and stops the Ixtano module.
    /// </summary>
    public static class Main {
        /// <summary>
        /// Starts the module; any subscription it opens is pushed onto <paramref name="subscriptions"/>,
        /// which the plugin releases when it stops.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions) {
            Log.Information("Ixtano module started on terminal {TerminalName}.", PluginContext.Operations.GetHostTerminal().Name);
        }

        public static void Stop() {
            Log.Information("Ixtano module stopped.");
        }
    }
}
