using Resto.Front.Api;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The Ixtano module's context, given from the host's when the plugin starts.
    /// </summary>
    public static class PluginContext {
        public static OperationService Operations { get; private set; }

        public static void Initialize() {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
