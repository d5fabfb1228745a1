// Stand-in for the host's Resto.Front.Api plugin interface, with only the members the plugin uses;
// the host program itself is not rebuilt, and whatever plays the host fills PluginContext.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();

        IRestaurant GetHostRestaurant();
    }

    public interface ITerminal
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface IRestaurant
    {
        string CompanyName { get; }

        Guid DepartmentId { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    // The host checks the licence module id on load; this stand-in checks nothing.
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
