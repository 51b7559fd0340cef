/*
 * Checks the host's startup and the services it registers: how Bootstrapper.LoadHost reports a bad
 * host name, the settings service's defaults and change events, the culture service's link to the
 * system Locale, and how framework log messages reach MessageLogger. Each test first registers the
 * instrument core's services and empties the shared logger, so the entries a test reads are only
 * its own.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    using Agilent.SA.InstInterfaces;
    using Agilent.SA.SystemInternal;
    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts;
    using Xunit;

    /// <summary>The host's start and the services that PresentationHostBase registers.</summary>
    public class HostStartTests
    {
        /// <summary>
        /// xUnit builds a new instance for every Fact, so this runs before each test; clearing the
        /// logger keeps entries from earlier tests out of the final test's exact comparison.
        /// </summary>
        public HostStartTests()
        {
            InstrumentCore.RegisterServices();
            MessageLogger.Instance.Clear();
        }

        [Fact]
        public void LoadHost_fails_naming_the_host_when_the_name_has_no_assembly_part()
        {
            // The name has no comma-separated assembly part, and the test expects an
            // InvalidOperationException that quotes the name and wraps an ArgumentException.
            var error = Assert.Throws<InvalidOperationException>(() => Bootstrapper.LoadHost("Xsa.Presentation.Host.UxaHost"));

            Assert.Contains("'Xsa.Presentation.Host.UxaHost'", error.Message);
            Assert.IsType<ArgumentException>(error.InnerException);
        }

        [Fact]
        public void Settings_service_returns_defaults_and_set_values_and_reports_every_set()
        {
            var settings = new TestHost().ServiceContext.Get<ISystemSettingsService>();
            var changed = new List<string>();
            settings.Changed += changed.Add;

            // A key that was never set gives back the default passed in, here 7.
            Assert.Equal(7, settings.GetSetting("Unknown", 7));
            settings.SetSetting("ScreenMode", 3);
            // The same value is set a second time, and Changed is still expected to fire, so the
            // event is not suppressed when the value is unchanged.
            settings.SetSetting("ScreenMode", 3);

            Assert.Equal(3, settings.GetSetting("ScreenMode", 0));
            Assert.Equal(new[] { "ScreenMode", "ScreenMode" }, changed);
        }

        [Fact]
        public void Culture_service_offers_the_supported_cultures_starts_on_Locale_and_writes_changes_back()
        {
            var system = InstrumentServiceProvider.GetService<ISystemDataService>();
            // Locale is set before the host is built, so the culture service is expected to start
            // on de-DE.
            system["Locale"].Value = "de-DE";

            var cultures = new TestHost().ServiceContext.Get<ICultureService>();

            // Both the names and their order must match the system application's
            // SupportedCultures.
            Assert.Equal(InstrumentServiceProvider.GetService<ISystemApplication>().SupportedCultures.Select(c => c.Name), cultures.Cultures.Select(c => c.Name));
            Assert.Equal("de-DE", cultures.CurrentCulture.Name);

            cultures.SetCurrentCulture(new CultureInfo("ja-JP"));

            // Setting the culture through the service is expected to write its name back to the
            // Locale parameter.
            Assert.Equal("ja-JP", system["Locale"].Value);
            Assert.Equal("ja-JP", cultures.CurrentCulture.Name);
        }

        [Fact]
        public void Framework_warnings_and_errors_reach_the_message_logger_unchanged()
        {
            // The host is built only for its side effect; the test expects that building it
            // connects the framework's Log to MessageLogger.
            new TestHost();

            // Debug and Info messages are expected to be dropped, since only the two later entries
            // appear.
            Log.Debug("debug");
            Log.Info("info");
            // With no arguments the text stays as written: the "{1}" and the backslashes are kept
            // and not treated as a format.
            Log.Warn(@"Saved C:\Temp\a.state {1}");
            // With an argument, "{0}" is filled in, giving "Recall of b.state failed".
            Log.Error("Recall of {0} failed", "b.state");

            Assert.Equal(
                new[] { @"Warning:Saved C:\Temp\a.state {1}", "Error:Recall of b.state failed" },
                MessageLogger.Instance.Entries.Select(e => e.Type + ":" + e.Message));
        }
    }
}
