// Stand-in for Resto.Front.Api, iikoFront's plug-in API, which is not served: only the members
// that the plug-in calls. The host (stubs/FrontHost, or a test) sets PluginContext.Log and
// PluginContext.Operations. No licence is checked here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public static class PluginContext
    {
        public static HostLog Log { get; set; }
        public static OperationService Operations { get; set; }
    }

    /// <summary>The register's log: each line with its level, written to a TextWriter.</summary>
    public sealed class HostLog
    {
        private readonly TextWriter writer;

        public HostLog(TextWriter writer) { this.writer = writer; }

        public void Error(string message) => writer.WriteLine("ERROR " + message);
        public void Error(string message, Exception exception) => writer.WriteLine("ERROR " + message + Environment.NewLine + exception);
        public void Info(string message) => writer.WriteLine("INFO " + message);
        public void Warn(string message) => writer.WriteLine("WARN " + message);
    }

    public sealed class Terminal { public Guid Id { get; set; } public string Name { get; set; } }
    public sealed class Restaurant { public string Name { get; set; } public string DepartmentCode { get; set; } }
    public sealed class PointOfSale { public string Name { get; set; } }
    public sealed class DeliverySettings { }
    public sealed class TerminalSettings { }
    public sealed class TerminalsGroup { }
    public sealed class DeliverySection { }

    /// <summary>The register's operation service: answers from the values that the host hands it;
    /// with no restaurant's name there is no restaurant.</summary>
    public sealed class OperationService
    {
        private readonly Guid agentId = Guid.NewGuid();
        private readonly Terminal terminal;
        private readonly Restaurant restaurant;
        private readonly List<PointOfSale> pointsOfSale;

        public OperationService(string terminalName, string restaurantName, string departmentCode, params string[] pointOfSaleNames)
        {
            terminal = new Terminal { Id = Guid.NewGuid(), Name = terminalName };
            restaurant = restaurantName == null ? null : new Restaurant { Name = restaurantName, DepartmentCode = departmentCode };
            pointsOfSale = pointOfSaleNames.Select(name => new PointOfSale { Name = name }).ToList();
        }

        public Guid GetHostAgentId() => agentId;
        public Terminal GetHostTerminal() => terminal;
        public Restaurant GetHostRestaurant() => restaurant;
        public IReadOnlyList<PointOfSale> GetHostTerminalPointsOfSale() => pointsOfSale;
        public DeliverySettings GetHostDeliverySettings() => new DeliverySettings();
        public TerminalSettings GetHostTerminalSettings() => new TerminalSettings();
        public TerminalsGroup GetHostTerminalsGroup() => new TerminalsGroup();
        public DeliverySection GetDeliverySection() => new DeliverySection();
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>Names the licence module of a plug-in; this stand-in checks nothing.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) { }
    }
}
