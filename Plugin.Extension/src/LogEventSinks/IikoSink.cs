using System;

using Serilog.Core;
using Serilog.Events;

using Resto.Front.Api;

namespace Plugin.Extension.LogEventSinks
{
	public class IikoSink : ILogEventSink 
	{
		private readonly IFormatProvider _formatProvider;
		
		public IikoSink(IFormatProvider formatProvider)
		{
			_formatProvider = formatProvider;
		}
		
		public void Emit(LogEvent logEvent)
		{
			var message = logEvent.RenderMessage(_formatProvider);
			// Error and Fatal events keep their exception in the register log; without one only the
			// message goes.
			if(logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
			{
				PluginContext.Log.Error(message, logEvent.Exception);
				return;
			}
			if(logEvent.Level >= LogEventLevel.Error)
			{
				PluginContext.Log.Error(message);
				return;
			}
			if(logEvent.Level == LogEventLevel.Information)
			{
				PluginContext.Log.Info(message);
				return;
			}
			// Every other level, including Debug and Verbose, is logged as a warning.
			PluginContext.Log.Warn(message);
		}
	}
}
