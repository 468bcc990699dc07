/*
 * Tests drive the plug-in's EntryPoint against a host built from a HostLog that writes into a
 * StringWriter and an OperationService with a fixed terminal, restaurant and points of sale. Each
 * test calls Host first, because the plug-in reads PluginContext when it is constructed.
 * Constructing EntryPoint starts the plug-in and Dispose stops it. Each test then checks either
 * the host log text or the events captured through a SentrySdk scope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // The plug-in shares static state (PluginContext, Serilog's Log, SentrySdk): one class, so the
    // tests run one at a time.
    public class EntryPointTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test starts with an empty log.
        /// </summary>
        private readonly StringWriter hostLog = new StringWriter();

        private void Host(string restaurantName = "Cafe Central")
        {
            PluginContext.Log = new HostLog(hostLog);
            // The tests assert these exact values: terminal "Front 1", department "D-01", and
            // points of sale in the order Bar, Hall.
            PluginContext.Operations = new OperationService("Front 1", restaurantName, "D-01", "Bar", "Hall");
        }

        [Fact]
        public void StartLogsTheStartTheModuleAndTheDeviceData()
        {
            Host();
            new EntryPoint().Dispose();

            var log = hostLog.ToString();
            Assert.Contains("WARN Start project:\"iiko-ixtano\", version:\"0.5.25\", env:\"dev\"", log);
            Assert.Contains("INFO Ixtano module started on terminal \"Front 1\".", log);
            // Slicing from the device-data header keeps the name and restaurant checks from
            // matching the earlier "started on terminal" line. If the header is missing, IndexOf
            // returns -1 and Substring throws, so the test fails.
            var deviceData = log.Substring(log.IndexOf("WARN Информация об устрйостве:"));
            Assert.Contains("Name: \"Front 1\"", deviceData);
            Assert.Contains("Restaurant { Name: \"Cafe Central\", DepartmentCode: \"D-01\" }", deviceData);
            Assert.Contains("PointOfSales: [PointOfSale { Name: \"Bar\" }, PointOfSale { Name: \"Hall\" }]", deviceData);
        }

        [Fact]
        public void StartWithNoRestaurantLogsTheErrorAndDoesNotRunTheModule()
        {
            // With a null name, OperationService gives no restaurant, and start-up is expected to
            // log the resulting NullReferenceException as the first line.
            Host(restaurantName: null);
            new EntryPoint().Dispose();

            var log = hostLog.ToString();
            Assert.StartsWith("ERROR Object reference not set", log);
            Assert.Contains("NullReferenceException", log);
            Assert.DoesNotContain("module started", log);
        }

        [Fact]
        public void StopStopsTheModuleBeforeTheViewSessionClosesAndEndsTheLog()
        {
            Host();
            new EntryPoint().Dispose();

            var log = hostLog.ToString();
            Assert.True(log.IndexOf("INFO Ixtano module stopped.") < log.IndexOf("INFO View session closed."));
            Assert.EndsWith("INFO Plugin stopped." + Environment.NewLine, log);
        }

        [Fact]
        public void IikoSinkWritesEachLevelAsTheHostLogShouldHaveIt()
        {
            Host();
            var plugin = new EntryPoint();
            // Clearing the writer drops the start-up output, so lines[0] is the first line this
            // test logs.
            hostLog.GetStringBuilder().Clear();
            Log.Error(new InvalidOperationException("drawer jammed"), "Payment failed");
            Log.Error("No paper");
            Log.Fatal(new InvalidOperationException("disk gone"), "Register lost");
            Log.Information("Shift opened");
            Log.Warning("Low stock");
            plugin.Dispose();

            // An event with an exception takes two lines, the message and then the exception text.
            // A Fatal event appears as ERROR.
            var lines = hostLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("ERROR Payment failed", lines[0]);
            Assert.StartsWith("System.InvalidOperationException: drawer jammed", lines[1]);
            Assert.Equal("ERROR No paper", lines[2]);
            Assert.Equal("ERROR Register lost", lines[3]);
            Assert.StartsWith("System.InvalidOperationException: disk gone", lines[4]);
            Assert.Equal("INFO Shift opened", lines[5]);
            Assert.Equal("WARN Low stock", lines[6]);
        }

        [Fact]
        public void WarningReachesSentryWithTheHostTagsAndEarlierBreadcrumbs()
        {
            Host();
            var plugin = new EntryPoint();
            var events = new List<SentryEvent>();
            // The processor is added after start-up, so start-up warnings are not collected.
            // Single then shows that Information stays a breadcrumb and only the Warning becomes
            // an event.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => { events.Add(e); return e; }));
            Log.Information("Shift opened");
            Log.Warning("Low stock");
            plugin.Dispose();

            var sent = Assert.Single(events);
            Assert.Equal(SentryLevel.Warning, sent.Level);
            Assert.Equal("Low stock", sent.Message.Formatted);
            var operations = PluginContext.Operations;
            Assert.Equal(operations.GetHostAgentId().ToString(), sent.Tags["HostAgentId"]);
            Assert.Equal(operations.GetHostTerminal().Id.ToString(), sent.Tags["TerminalId"]);
            Assert.Equal("Front 1", sent.Tags["TerminalName"]);
            Assert.Equal("Cafe Central", sent.Tags["RestaurantName"]);
            Assert.Equal("D-01", sent.Tags["DepartmentCode"]);
            Assert.Contains(sent.Breadcrumbs, b => b.Message == "Shift opened");
        }
    }
}
