/*
 * Starts and stops the plugin inside the host front application. The constructor builds a global
 * Serilog logger that writes to Sentry and to the host log, initializes the payment context and
 * the view session, then starts `Main`, which receives a stack for its disposable subscriptions.
 * `Dispose` undoes this in reverse: it stops `Main`, disposes the subscriptions, shuts down the
 * view session and flushes the logger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Plugin.NewPay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;
using SentrySink = Serilog.SentrySinkExtensions;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Filled by `Main.Run` and emptied in `Dispose`, so subscriptions are released last-in,
        /// first-out.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // Any startup failure is written to the host log and swallowed, so the host still gets
            // a plugin object. The Serilog logger may not exist yet at that point.
            try
            {
                // The logger is set up first so that the view session and `Main` can log from
                // their first call.
                InitializeComponents();

                ViewSession.Initialize();

                Main.Run(subscriptions);

                // Logged at Warning so it reaches Sentry as an event and not only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-fps", "0.4.24", "dev");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            NewPay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // This replaces the process-wide static logger used by every `Log.*` call.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-fps")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.4.24")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://<sentry-key>@sentry.example/38";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.4.24";
                    // Information and above become breadcrumbs; Warning and above are sent as
                    // events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "iiko-fps");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.4.24");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    // This queries the host while the configuration is built, so the host
                    // operations must already be available.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }

        public void Dispose()
        {
            // Each teardown step has its own try, so one failure does not skip the rest.
            // `InvalidComObjectException` is ignored silently, and other errors go to the host
            // log.
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            while (subscriptions.Any())
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Sends any buffered events before the plugin unloads.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
