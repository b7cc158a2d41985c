/*
 * Checks types shared with the rest of the program. It covers that ConfigSettings values set
 * before W() are seen by a second Load, how UserSettings compares version arrays, and how
 * AdapterUtils classifies host names.
 */
using a;
using B;
using NetworkUtils;
using Xunit;

namespace Net2MgrBase.Tests
{
    public class SharedTypesTests
    {
        [Fact]
        public void SettingsWrittenAreLoadedWithTheirValues()
        {
            Ui.FreshSettings();
            var settings = ConfigSettings.Load<ConfigSettings>();
            // With no settings file, B() gives 30 before anything is set.
            Assert.Equal(30, settings.B());
            settings.Net2Host = "net2.local";
            settings.A(LicenceKind.BIG);
            settings.F("KEY-1");
            settings.G().Add(LicenceKind.MED);
            settings.C(587);
            settings.ServiceApiSettings.ServiceAPIInterfacePort = 8443;
            settings.W();

            var loaded = ConfigSettings.Load<ConfigSettings>();
            Assert.Equal("net2.local", loaded.Net2Host);
            Assert.Equal(LicenceKind.BIG, loaded.b());
            Assert.Equal("KEY-1", loaded.a(LicenceKind.BIG));
            // A kind with no stored key gives an empty string.
            Assert.Equal("", loaded.a(LicenceKind.SMALL));
            Assert.Equal(LicenceKind.MED, Assert.Single(loaded.G()));
            Assert.Equal(587, loaded.l());
            Assert.Equal(8443, loaded.ServiceApiSettings.ServiceAPIInterfacePort);
            // The test never sets FirstRunDate, so this checks that the loaded value matches the
            // one the first Load produced.
            Assert.Equal(settings.FirstRunDate, loaded.FirstRunDate);
        }

        [Fact]
        public void ServerVersionMustNotBeOlderThanSdk()
        {
            // The first array must not be older than the second. Equal arrays pass, while 1.2.2
            // against 1.2.3 fails on the last part.
            Assert.True(UserSettings.IsBackwardCompatible(new[] { 2, 0, 0 }, new[] { 1, 9, 9 }));
            Assert.True(UserSettings.IsBackwardCompatible(new[] { 1, 2, 3 }, new[] { 1, 2, 3 }));
            Assert.False(UserSettings.IsBackwardCompatible(new[] { 1, 2, 2 }, new[] { 1, 2, 3 }));
        }

        [Fact]
        public void OnlyThisMachineIsLocal()
        {
            Assert.True(AdapterUtils.IsLocalAddress("localhost"));
            Assert.False(AdapterUtils.IsLocalAddress("192.0.2.1"));
        }
    }
}
