namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;

    using Agilent.SA.InstInterfaces;
    using Keysight.FrontPanel;
    using Keysight.XFramework.Presentation;
    using Xunit;

    /// <summary>The front-panel service over the panel device, and the key maps.</summary>
    public class Issue8FrontPanelTests
    {
        [Fact]
        public void Service_without_a_front_panel_answers_false_and_an_empty_layout()
        {
            var service = Service(null);

            Assert.False(service.Connected || service.Open() || service.Close() || service.SetRpgSamplePeriod(5)
                || service.SetBacklightBrightness(50) || service.SetBacklightEnable(true)
                || service.SetAlwaysReportAltInput(true) || service.SetLedsOn(0));
            Assert.Equal("", service.KeyboardLayout);
        }

        [Theory]
        [InlineData(KeyboardLayout.Layout2U, "2U")]
        [InlineData(KeyboardLayout.Layout3U, "3U")]
        [InlineData(KeyboardLayout.Layout4U, "4U")]
        [InlineData(KeyboardLayout.Layout6U, "6U")]
        [InlineData(KeyboardLayout.UXA, "")]
        public void Service_names_the_panel_layout(KeyboardLayout layout, string name)
        {
            Assert.Equal(name, Service(new FrontPanelDevice(layout)).KeyboardLayout);
        }

        [Fact]
        public void Service_calls_reach_the_device_and_activity_moves_the_last_activity_time()
        {
            var device = new FrontPanelDevice(KeyboardLayout.Layout4U);
            var service = Service(device);

            Assert.True(service.Open() && service.Connected);
            Assert.True(service.SetRpgSamplePeriod(7) && service.SetBacklightBrightness(40) && service.SetBacklightEnable(true)
                && service.SetAlwaysReportAltInput(true) && service.SetLedsOn(0));
            Assert.False(service.SetBacklightBrightness(120));
            Assert.True(service.Close());
            Assert.Equal(
                new[] { "Open", "SetRpgSamplePeriod(7)", "SetBacklightBrightness(40)", "SetBacklightEnable(True)", "SetAlwaysReportRowColEnable(True)", "SetLedsOn(0)", "SetBacklightBrightness(120)", "Close" },
                device.Calls);

            DateTime before = service.GetLastActivity();
            Thread.Sleep(20);
            service.ReportActivity();
            Assert.True(service.GetLastActivity() > before);
        }

        [Fact]
        public void WindowsKeyMapper_maps_every_key_both_ways_and_follows_AddMap_and_DelMap()
        {
            foreach (FPKey key in Enum.GetValues(typeof(FPKey)))
            {
                var toWin = new object[] { key, null, null };
                Assert.True((bool)Mapper("MapFrontPanel2WinKey", toWin));
                var back = new object[] { toWin[1], toWin[2], null };
                Assert.True((bool)Mapper("MapWinKey2FrontPanel", back));
                Assert.Equal(key, back[2]);
            }
            var blue = new object[] { ModifierKeys.Control | ModifierKeys.Shift, (uint)'F', null };
            Assert.True((bool)Mapper("MapWinKey2FrontPanel", blue));
            Assert.Equal(FPKey.Blue, blue[2]);
            var none = new object[] { ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift, (uint)'F', null };
            Assert.False((bool)Mapper("MapWinKey2FrontPanel", none));
            Assert.Equal((FPKey)0, none[2]);

            try
            {
                Mapper("DelMap", FPKey.Help);
                Assert.False((bool)Mapper("MapFrontPanel2WinKey", FPKey.Help, null, null));
                Assert.False((bool)Mapper("MapWinKey2FrontPanel", ModifierKeys.Control, (uint)'Q', null));

                Mapper("AddMap", FPKey.Help, ModifierKeys.Alt, 'H');
                var help = new object[] { ModifierKeys.Alt, (uint)'H', null };
                Assert.True((bool)Mapper("MapWinKey2FrontPanel", help));
                Assert.Equal(FPKey.Help, help[2]);
            }
            finally
            {
                Mapper("DelMap", FPKey.Help);
                Mapper("AddMap", FPKey.Help, ModifierKeys.Control, 'Q');
            }
        }

        [Fact]
        public void KeyMapHelper_parses_descriptions_into_their_slot_and_refuses_unknown_keys()
        {
            var map = Activator.CreateInstance(HostType("Keysight.SASSI.FrontPanel.KeyMapHelper"));
            Func<byte, byte, string, bool> setKey = (row, col, descr) => (bool)map.GetType().GetMethod("SetKey", new[] { typeof(byte), typeof(byte), typeof(string) }).Invoke(map, new object[] { row, col, descr });
            Func<KeyMap[]> slots = () => (KeyMap[])map.GetType().GetProperty("KeyMap").GetValue(map);

            Assert.True(setKey(2, 3, " a "));
            Assert.True(setKey(1, 4, " c | s , f "));
            Assert.True(setKey(14, 14, "None"));
            Assert.True(setKey(0, 1, "ROWCOL"));
            Assert.False(setKey(2, 3, "NOSUCHKEY"));

            KeyMap a = slots()[2 * 15 + 3];
            Assert.Equal(new byte[] { 2, 3, (byte)HidKey.KEY_A, 0 }, new[] { a.Row, a.Col, a.key, a.modifiers });
            KeyMap f = slots()[1 * 15 + 4];
            Assert.Equal(new byte[] { (byte)HidKey.KEY_F, (byte)(ModifierKey.CONTROL | ModifierKey.SHIFT) }, new[] { f.key, f.modifiers });
            Assert.Equal(0, slots()[224].key);
            Assert.Equal(0xA5, slots()[1].key);

            map.GetType().GetMethod("ClearToRowCol").Invoke(map, null);
            Assert.All(slots(), k => Assert.Equal(0xA5, k.key));
            map.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(map, null);
            Assert.True(slots().Select((k, i) => k.key == 0 && k.modifiers == 0 && k.Row * 15 + k.Col == i).All(ok => ok));
        }

        // The project file's InternalsVisibleTo item is not emitted (GenerateAssemblyInfo is false), so internals are reached by reflection.
        private static Type HostType(string name)
        {
            return typeof(UserMenuController).Assembly.GetType(name, true);
        }

        private static IFrontPanelService Service(IFrontPanel panel)
        {
            return (IFrontPanelService)Activator.CreateInstance(HostType("Xsa.Presentation.Host.FrontPanel.SassiFrontPanelService"), panel);
        }

        private static object Mapper(string method, params object[] args)
        {
            return HostType("Keysight.XFramework.Presentation.Hosts.FrontPanel.WindowsKeyMapper").GetMethod(method).Invoke(null, args);
        }
    }
}
