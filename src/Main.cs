/*
 * Logs a start message and a stop message through Serilog's static Log, which drops them silently
 * unless it was configured first.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            Log.Information("Main started");
        }

        public static void Stop()
        {
            Log.Information("Main stopped");
        }
    }
}
