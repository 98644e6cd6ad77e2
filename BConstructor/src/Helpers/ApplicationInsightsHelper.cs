using System.Configuration;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;

namespace BConstructor.Helpers
{
    /// <summary>
    /// Page-view telemetry. The code holds no key: it is read from the appSettings entry
    /// "ApplicationInsightsKey", and without one telemetry is disabled and nothing is sent.
    /// </summary>
    public static class ApplicationInsightsHelper
    {
        /// <summary>
        /// Клиент телеметрии
        /// </summary>
        public static TelemetryClient ApplicationInsights { get; } = CreateClient();

        /// <summary>
        /// Отправляет просмотр страницы
        /// </summary>
        public static void TrackPageView(string name)
        {
            ApplicationInsights.TrackPageView(name);
        }

        private static TelemetryClient CreateClient()
        {
            string key = ConfigurationManager.AppSettings["ApplicationInsightsKey"];
            var configuration = new TelemetryConfiguration();

            if (string.IsNullOrEmpty(key))
                configuration.DisableTelemetry = true;
            else
                configuration.ConnectionString = "InstrumentationKey=" + key;

            return new TelemetryClient(configuration);
        }
    }
}
