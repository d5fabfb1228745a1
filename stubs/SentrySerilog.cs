// Replacement for the Sentry.Serilog sink, which no registry here serves: it hands Serilog events on
// to the real Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Left unset, both levels are Verbose here, so every event goes to Sentry as an event;
        /// Sentry.Serilog defaults to Information for breadcrumbs and Error for events.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration sinkConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return sinkConfiguration.Sink(new SentrySink(options, SentrySdk.Init(options)));
        }

        private sealed class SentrySink : ILogEventSink, IDisposable
        {
            private readonly SentrySerilogOptions options;
            private readonly IDisposable sdk;

            public SentrySink(SentrySerilogOptions options, IDisposable sdk)
            {
                this.options = options;
                this.sdk = sdk;
            }

            // Serilog: Verbose..Fatal = 0..5; SentryLevel: Debug..Fatal = 0..4; BreadcrumbLevel: Debug..Fatal = -1..3.
            public void Emit(LogEvent logEvent)
            {
                var level = logEvent.Level;
                if (level >= options.MinimumEventLevel)
                    SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                    {
                        Message = logEvent.RenderMessage(),
                        Level = level <= LogEventLevel.Debug ? SentryLevel.Debug : (SentryLevel)(level - 1)
                    });
                else if (level >= options.MinimumBreadcrumbLevel)
                    SentrySdk.AddBreadcrumb(logEvent.RenderMessage(),
                        level: level <= LogEventLevel.Debug ? BreadcrumbLevel.Debug : (BreadcrumbLevel)(level - 2));
            }

            public void Dispose()
            {
                sdk.Dispose();
            }
        }
    }
}
