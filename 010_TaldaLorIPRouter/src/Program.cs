/*
 * Entry point of the router service process. It sends Serilog output to the console and to a daily
 * rolling file under the local app-data Logs folder, then starts the log service and the router
 * through IPRouterService, logging a failed start instead of exiting. It listens on the
 * UI-to-service pipe and sends each non-null reply back on the service-to-UI pipe. It then blocks
 * on StopRequested, which a StopRouter message or Ctrl+C sets, and afterwards disposes the pipe,
 * stops the worker and flushes the log.
 */
using System;
using System.IO;
using Serilog;
using TaldaLor.Common.Services.LogsService;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Router.Common.Configuration;
using TaldaLor.IP.Router.Common.CrossAppCommunication;
using TaldaLor.IP.Router.Common.Filters;
using Constants = TaldaLor.IP.Router.Common.Constants;

namespace TaldaLor.IP.Router
{
  /// <summary>
  /// The router service's start: runs until a StopRouter message or Ctrl+C.
  /// </summary>
  internal static class Program
  {
    private static int Main()
    {
      var logs = Directory.CreateDirectory(Path.Combine(Constants.CuurentUserLocalAppData, "Logs"));
      Serilog.Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Console()
        .WriteTo.File(Path.Combine(logs.FullName, "IPRouter-.log"), rollingInterval: RollingInterval.Day).CreateLogger();
      var log = LogManager.GetLogger(typeof(Program));
      using var logsService = new LogsService();
      logsService.Start(TimeSpan.FromDays(1), logs);

      using var worker = new IPRouterWorker();
      var service = new IPRouterService(worker, () => IPRouterService.ReadSettings(new ConfigurationRepository()), new FiltersRepository());
      try
      {
        service.Start();
      }
      catch (Exception ex)
      {
        log.Warn("The IP router did not start: {0}", ex.Message);
      }

      CrossAppCommunicationService pipe = null;
      try
      {
        pipe = new CrossAppCommunicationService(Constants.PipeUiToService);
        pipe.MessageReceived += (_, message) =>
        {
          var answer = service.Handle(message);
          if (answer != null)
            CrossAppCommunicationService.SendMessage(answer, Constants.PipeServiceToUi);
        };
      }
      catch (Exception ex)
      {
        log.Warn("The UI pipe '{0}' is not available here: {1}", Constants.PipeUiToService, ex.Message);
      }

      Console.CancelKeyPress += (_, e) =>
      {
        // Cancel keeps the process from being terminated, so the orderly shutdown below still
        // runs.
        e.Cancel = true;
        service.StopRequested.Set();
      };
      // With neither a pipe nor a running router there is nothing to serve, so the process exits
      // without waiting.
      if (pipe != null || worker.Running)
        service.StopRequested.Wait();
      else
        log.Warn("Neither the router nor the UI pipe is up; exiting.");

      pipe?.Dispose();
      worker.StopIPRouter();
      log.Info("IP router service stopped.");
      Serilog.Log.CloseAndFlush();
      return 0;
    }
  }
}
