/*
 * Adds a Serilog sink-configuration extension that sends log events to the iiko plugin log through
 * IikoSink.
 */
using System;

using Serilog;

using Plugin.Extension.LogEventSinks;

namespace Plugin.Extension
{
  public static class LoggerSinkConfigurationExtensions 
  {
    public static LoggerConfiguration IikoSink(this Serilog.Configuration.LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider = null)
    {
      // A null formatProvider is passed unchanged to IikoSink, which uses it to render each
      // message.
      return loggerConfiguration.Sink(new IikoSink(formatProvider));
    }
  }
}
