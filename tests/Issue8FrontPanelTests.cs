/*
 * Tests the front-panel service over a panel device, or over none. They also test the static map
 * between front-panel keys and Windows keys, and the helper that fills a row-and-column key map
 * from text descriptions. Service wraps any IFrontPanel, null included, in the service under test.
 * Only the key test registers core services: it takes the panel from the test host's context and
 * plays the host's part of reporting activity on each key press.
 */
namespace Xsa.Presentation.Host.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;

    using Agilent.SA.InstInterfaces;
    using Keysight.FrontPanel;
    using Keysight.SASSI.FrontPanel;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Hosts.FrontPanel;
    using Xsa.Presentation.Host.FrontPanel;
    using Xunit;

    /// <summary>The front-panel service over the panel device, and the key maps.</summary>
    public class Issue8FrontPanelTests
    {
        [Fact]
        public void Service_without_a_front_panel_answers_false_and_an_empty_layout()
        {
            // With no panel, the service still answers every call.
            var service = Service(null);

            // The || operator stops at the first true, so any call answering true fails the assert
            // and skips the calls after it.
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
            // Only the 2U to 6U layouts have names; the UXA layout gives an empty string.
            Assert.Equal(name, Service(new FrontPanelDevice(layout)).KeyboardLayout);
        }

        [Fact]
        public void A_key_on_the_contexts_front_panel_reaches_the_host_and_moves_the_last_activity_time_while_open()
        {
            InstrumentCore.RegisterServices();
            // The device is the one the test host's context hands out, the same panel the host
            // would join.
            var device = (FrontPanelDevice)new TestHost().ServiceContext.Get<IFrontPanel>();
            // As UxaHost.Run joins the panel: the front-panel service over it, and its ReportKeyActivity on each press.
            InstrumentServiceProvider.AddService<IFrontPanelService>(Service(device));
            var service = InstrumentServiceProvider.GetService<IFrontPanelService>();
            var keys = new List<string>();
            // The handler records every key event and reports activity on presses only.
            device.KeyPress += (key, pressed) =>
            {
                keys.Add(key + " " + pressed);
                if (pressed) service.ReportActivity();
            };
            DateTime before = service.GetLastActivity();
            // The sleep makes a later activity time measurably greater than before.
            Thread.Sleep(20);

            device.KeyEvent(FPKey.Preset, true);
            device.KeyEvent(FPKey.Preset, false);
            Assert.True(service.GetLastActivity() > before);
            // After Close, key events no longer reach the handler: the Mode press is missing from
            // keys. Open succeeds again afterwards.
            Assert.True(service.Close());
            device.KeyEvent(FPKey.Mode, true);

            Assert.Equal(new[] { "Preset True", "Preset False" }, keys);
            Assert.True(service.Open());
        }

        [Fact]
        public void WindowsKeyMapper_maps_every_key_both_ways_and_follows_AddMap_and_DelMap()
        {
            foreach (FPKey key in Enum.GetValues(typeof(FPKey)))
            {
                // Every enum value must map to a modifier and Windows key pair and back to itself.
                Assert.True(WindowsKeyMapper.MapFrontPanel2WinKey(key, out ModifierKeys mod, out uint winKey));
                Assert.True(WindowsKeyMapper.MapWinKey2FrontPanel(mod, winKey, out FPKey back));
                Assert.Equal(key, back);
            }
            // Ctrl+Shift+F maps to Blue. Ctrl+Alt+Shift+F has no entry, so the lookup answers
            // false and gives the default (FPKey)0.
            Assert.True(WindowsKeyMapper.MapWinKey2FrontPanel(ModifierKeys.Control | ModifierKeys.Shift, 'F', out FPKey blue));
            Assert.Equal(FPKey.Blue, blue);
            Assert.False(WindowsKeyMapper.MapWinKey2FrontPanel(ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift, 'F', out FPKey none));
            Assert.Equal((FPKey)0, none);

            // The map is static, so the finally block restores Help's Ctrl+Q entry for later
            // tests.
            try
            {
                // DelMap removes both directions of the entry: Help no longer maps to a key, and
                // Ctrl+Q no longer maps to Help.
                WindowsKeyMapper.DelMap(FPKey.Help);
                Assert.False(WindowsKeyMapper.MapFrontPanel2WinKey(FPKey.Help, out _, out _));
                Assert.False(WindowsKeyMapper.MapWinKey2FrontPanel(ModifierKeys.Control, 'Q', out _));

                WindowsKeyMapper.AddMap(FPKey.Help, ModifierKeys.Alt, 'H');
                Assert.True(WindowsKeyMapper.MapWinKey2FrontPanel(ModifierKeys.Alt, 'H', out FPKey help));
                Assert.Equal(FPKey.Help, help);
            }
            finally
            {
                WindowsKeyMapper.DelMap(FPKey.Help);
                WindowsKeyMapper.AddMap(FPKey.Help, ModifierKeys.Control, 'Q');
            }
        }

        [Fact]
        public void KeyMapHelper_parses_descriptions_into_their_slot_and_refuses_unknown_keys()
        {
            var map = new KeyMapHelper();

            // Descriptions are trimmed, and modifiers are written before the comma, joined by '|'.
            // " c | s , f " gives Control and Shift with key F.
            Assert.True(map.SetKey(2, 3, " a "));
            Assert.True(map.SetKey(1, 4, " c | s , f "));
            Assert.True(map.SetKey(14, 14, "None"));
            Assert.True(map.SetKey(0, 1, "ROWCOL"));
            // An unknown key name is refused with false.
            Assert.False(map.SetKey(2, 3, "NOSUCHKEY"));

            // Each slot sits at index row * 15 + col, so row 2, column 3 is slot 33, and row 14,
            // column 14 is slot 224, the last one.
            KeyMap a = map.KeyMap[2 * 15 + 3];
            Assert.Equal(new byte[] { 2, 3, (byte)HidKey.KEY_A, 0 }, new[] { a.Row, a.Col, a.key, a.modifiers });
            KeyMap f = map.KeyMap[1 * 15 + 4];
            Assert.Equal(new byte[] { (byte)HidKey.KEY_F, (byte)(ModifierKey.CONTROL | ModifierKey.SHIFT) }, new[] { f.key, f.modifiers });
            // The description "None" stores key 0.
            Assert.Equal(0, map.KeyMap[224].key);
            // The description "ROWCOL" at row 0, column 1 stores 0xA5 in slot 1.
            Assert.Equal(0xA5, map.KeyMap[1].key);

            // ClearToRowCol puts that same 0xA5 key into every slot. Clear zeroes key and
            // modifiers but keeps each slot's Row and Col matching its index.
            map.ClearToRowCol();
            Assert.All(map.KeyMap, k => Assert.Equal(0xA5, k.key));
            map.Clear();
            Assert.True(map.KeyMap.Select((k, i) => k.key == 0 && k.modifiers == 0 && k.Row * 15 + k.Col == i).All(ok => ok));
        }

        private static IFrontPanelService Service(IFrontPanel panel)
        {
            return new SassiFrontPanelService(panel);
        }
    }
}
