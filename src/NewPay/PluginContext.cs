/*
 * Initialize only writes an information message through Serilog's static Log.
 */
using Serilog;

namespace Plugin.NewPay
{
    public static class PluginContext
    {
        public static void Initialize()
        {
            Log.Information("NewPay context initialized");
        }
    }
}
