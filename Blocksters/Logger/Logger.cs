// Blocksters terrain library: logging, handed on to log4net; UnityAppender writes to Unity's log.
using System;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;

namespace Blocksters.Logger
{
	/// <summary>
	/// Wraps a log4net level; the public constructor builds a new log4net level from value, name
	/// and display name, and DisplayName and ToString pass straight through to it.
	/// </summary>
	public class Level
	{
		public static readonly Level Debug = new Level(log4net.Core.Level.Debug);

		readonly log4net.Core.Level level;

		Level(log4net.Core.Level level) {
			this.level = level;
		}

		public Level(int value, string name, string displayName) : this(new log4net.Core.Level(value, name, displayName)) {
		}

		public string DisplayName {
			get { return level.DisplayName; }
		}

		public override string ToString() {
			return level.ToString();
		}
	}

	public static class LogManager
	{
		/// <summary>Sends every logger of the library to the appender.</summary>
		public static void Configure(IAppender appender) {
			// Uses the repository of this library's assembly, the same one GetLogger draws its
			// loggers from, so those loggers reach the appender.
			BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogManager).Assembly), appender);
		}

		public static ILog GetLogger(Type type) {
			return log4net.LogManager.GetLogger(typeof(LogManager).Assembly, type);
		}
	}

	public class UnityAppender : AppenderSkeleton
	{
		public UnityAppender() {
			// Left-pads the level to five characters, then the logger name (the type given to
			// GetLogger) and the message.
			Layout = new PatternLayout("%-5level %logger - %message");
		}

		protected override void Append(LoggingEvent e) {
			string text = RenderLoggingEvent(e);
			// Error and anything above it go to LogError, Warn to LogWarning, and lower levels
			// such as Info and Debug to Log.
			if (e.Level >= log4net.Core.Level.Error)
				UnityEngine.Debug.LogError(text);
			else if (e.Level >= log4net.Core.Level.Warn)
				UnityEngine.Debug.LogWarning(text);
			else
				UnityEngine.Debug.Log(text);
		}
	}
}
