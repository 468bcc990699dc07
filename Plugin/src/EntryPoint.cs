/*
 * Hosts the plugin's whole lifetime inside the point-of-sale front. The constructor configures
 * Serilog to write to Sentry and a host sink, initializes the Ixtano context and the view session,
 * and starts Ixtano.Main with the shared subscription stack. It then logs the host device details.
 * Any startup exception is only logged to the host log, so the plugin stays loaded even if a step
 * failed. Dispose undoes this: it stops Main, empties the subscription stack, shuts the view
 * session and flushes Serilog.
 */
using Awesome.Iiko.ViewSession;
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Attributes;
using Serilog;
using Plugin.Extension;
using Sentry;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin {
        /// <summary>
        /// LIFO, so subscriptions are released in the reverse of the order they were pushed. It is
        /// created before the try block, so Dispose can still drain it when startup fails.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Entry point of the plugin.
        /// </summary>
        public EntryPoint() {
            this.subscriptions = new Stack<IDisposable>();

            try {
                // Runs first so that every later step logs through the configured Serilog sinks. A
                // throw here skips every remaining startup step.
                this.InitializeComponents();

                ViewSession.Initialize();
                Ixtano.Main.Run(subscriptions);

                // Has its own catch, so a failure while reading host data cannot undo the startup
                // that already completed.
                ShowCashRegisterData();
            } catch (Exception e) {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void ShowCashRegisterData() {
            try {
                // Warning is used because it meets the Sentry MinimumEventLevel, so this becomes a
                // Sentry event and not just a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-ixtano", "0.5.25",
                            "dev");

                var terminal = PluginContext.Operations.GetHostTerminal();
                var restaurant = PluginContext.Operations.GetHostRestaurant();
                var deliverySetting = PluginContext.Operations.GetHostDeliverySettings();
                var hostAgentId = PluginContext.Operations.GetHostAgentId();
                var pointOfSales = PluginContext.Operations.GetHostTerminalPointsOfSale();
                var hostTerminalSettings = PluginContext.Operations.GetHostTerminalSettings();
                var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
                var restaurantSection = PluginContext.Operations.GetDeliverySection();

                // The @ operator destructures each object into structured properties, while
                // HostAgentId is rendered as a scalar.
                Log.Warning("Информация об устрйостве:\n Terminal: {@Terminal}\n Restaurant: {@Restaurant}\n DeliverySettings: {@DeliverySettings}\n HostAgentId: {HostAgentId}\n PointOfSales: {@PointOfSales}\n HostTerminalSettings: {@HostTerminalSettings}\n TerminalsGroup: {@TerminalsGroup}\n RestaurantSection: {@RestaurantSection}", terminal, restaurant, deliverySetting, hostAgentId, pointOfSales, hostTerminalSettings, terminalsGroup, restaurantSection);
            } catch (Exception e) {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            // Comes after the logger so that anything it logs reaches the Sentry and host sinks.
            Ixtano.PluginContext.Initialize();
        }

        private static void InitializeLogger() {
            // Replaces the global static logger. Every event gets the four enrichment properties.
            // Information and above are kept as breadcrumbs, with at most 300 retained, and
            // Warning and above are sent as Sentry events.
            Log.Logger = new LoggerConfiguration()
                        .Enrich.WithProperty("ProjectName", "iiko-ixtano", destructureObjects: false)
                        .Enrich.WithProperty("SourceName", "plugin", destructureObjects: false)
                        .Enrich.WithProperty("ReleaseVersion", "0.5.25", destructureObjects: false)
                        .Enrich.WithProperty("ReleaseType", "dev", destructureObjects: false)
                        .WriteTo.Sentry(item => {
                            item.Dsn = "https://<public-key>@sentry.example/0";
                            item.SendDefaultPii = true;
                            item.StackTraceMode = StackTraceMode.Enhanced;
                            item.MaxBreadcrumbs = 300;
                            item.Environment = "dev";
                            item.Release = "0.5.25";
                            item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                            item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                            item.DefaultTags.Add("ProjectName", "iiko-ixtano");
                            item.DefaultTags.Add("SourceName", "plugin");
                            item.DefaultTags.Add("ReleaseVersion", "0.5.25");
                            item.DefaultTags.Add("ReleaseType", "dev");
                            AddIikoTags(item);
                        })
                        .WriteTo.IikoSink()
                        .CreateLogger();
        }

        /// <summary>
        /// Adds per-host identifiers as tags. Their keys differ from the four static tags added
        /// just before, so the Add calls do not collide.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item) {
            var hostAgentId = PluginContext.Operations.GetHostAgentId();
            item.DefaultTags.Add("HostAgentId", hostAgentId.ToString());
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Each step has its own catch, so one failure does not stop the rest. Logging is flushed
        /// last so that errors from earlier steps are still written.
        /// </summary>
        public void Dispose()
        {
            try {
                // InvalidComObjectException is swallowed without logging; any other exception is
                // logged.
                Ixtano.Main.Stop();
            } catch(System.Runtime.InteropServices.InvalidComObjectException) {
                // ничего не делаем
            } catch (Exception e) {
                PluginContext.Log.Error(e.Message, e);
            }

            while (this.subscriptions.Any())
            {
                try {
                    // Pop removes the item before disposing it, so an item whose Dispose throws is
                    // not retried and the loop still ends.
                    this.subscriptions.Pop().Dispose();
                } catch(System.Runtime.InteropServices.InvalidComObjectException) {
                // ничего не делаем
                } catch (Exception e) {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try {
                ViewSession.Shutdown();
            } catch (Exception e) {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Serilog events and resets the static logger, so the closing message
            // goes only to the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
