// Stand-in host: plays the front-office host's part and no more.
using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// One instance is the log, the operation service, and the terminal and restaurant those
    /// return, all reading the command-line arguments.
    /// </summary>
    public sealed class Program : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] args;

        private Program(string[] args)
        {
            this.args = args;
        }

        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Name reads args[0] and CompanyName reads args[1], so with too few arguments these
        /// getters throw IndexOutOfRangeException.
        /// </summary>
        public string Name => args[0];

        public string CompanyName => args[1];

        public Guid DepartmentId { get; } = Guid.NewGuid();

        public static void Main(string[] args)
        {
            var host = new Program(args);
            // PluginContext is filled before the plugin is constructed, since the Serilog host
            // sink writes through PluginContext.Log.
            PluginContext.Log = host;
            PluginContext.Operations = host;
            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }

        /// <summary>
        /// With no arguments this throws, which the tests use as a startup failure.
        /// </summary>
        public ITerminal GetHostTerminal() =>
            args.Length > 0 ? this : throw new InvalidOperationException("No terminal name given.");

        public IRestaurant GetHostRestaurant() => this;

        public void Info(string message) => Console.WriteLine("INFO " + message);

        public void Warn(string message) => Console.WriteLine("WARN " + message);

        public void Error(string message, Exception exception) =>
            Console.WriteLine("ERROR " + message + " " + exception);
    }
}
