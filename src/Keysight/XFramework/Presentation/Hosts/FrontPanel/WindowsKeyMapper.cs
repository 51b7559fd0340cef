/*
 * Translates between front-panel keys and Windows key chords, each a ModifierKeys set plus a key
 * code, using one static, mutable list shared by all callers. Both lookups scan the list in order
 * and return the first match. When nothing matches they return false with zeroed outputs. AddMap
 * appends entries and DelMap removes them, so later lookups see the change.
 */
namespace Keysight.XFramework.Presentation.Hosts.FrontPanel
{
	using System.Collections.Generic;
	using System.Windows.Input;

	internal class WindowsKeyMapper
	{
		/// <summary>
		/// Limits the bits Compare looks at to Alt, Control and Shift, leaving out the Windows key.
		/// </summary>
		private const ModifierKeys HID_MODIFIER_MASK = ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift;
		private const ModifierKeys HID_MODIFIER_CTRL_SHIFT = ModifierKeys.Control | ModifierKeys.Shift;
		private const ModifierKeys HID_MODIFIER_CTRL_ALT = ModifierKeys.Alt | ModifierKeys.Control;
		private const ModifierKeys HID_MODIFIER_LEFT_CTRL = ModifierKeys.Control;

		private struct KeyMap
		{
			public FPKey fpkey;
			public ModifierKeys wmmod;
			public uint wmkey;
			public KeyMap(FPKey fpk, ModifierKeys wm, uint wk)
			{
				this.fpkey = fpk;
				this.wmmod = wm;
				this.wmkey = wk;
			}

			/// <summary>
			/// Only the stored modifiers are masked, so wm must itself carry no bits beyond Alt,
			/// Control and Shift to match.
			/// </summary>
			public bool Compare(ModifierKeys wm, int wk)
			{
				return (wmmod & WindowsKeyMapper.HID_MODIFIER_MASK) == wm && this.wmkey == wk;
			}
		}

		/// <summary>
		/// Key codes are stored as character codes, so Blue is Control+Shift with key 70 ('F').
		/// </summary>
		private static List<KeyMap> keys = new List<KeyMap>() {
			new KeyMap(FPKey.Blue, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'F'),
			new KeyMap(FPKey.Orange, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'O'),
			new KeyMap(FPKey.Green, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'P'),
			new KeyMap(FPKey.Help, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'Q'),
			new KeyMap(FPKey.Escape, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'M'),
			new KeyMap(FPKey.SysKey, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'A'),
			new KeyMap(FPKey.Mode, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'B'),
			new KeyMap(FPKey.Preset, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'K'),
			new KeyMap(FPKey.System, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'S'),
			new KeyMap(FPKey.Gate, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'U'),
			new KeyMap(FPKey.ModeSetup, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'W'),
			new KeyMap(FPKey.AAA, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'T'),
			new KeyMap(FPKey.ZIF_AAA, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'T'),
			new KeyMap(FPKey.Measure, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'R'),
			new KeyMap(FPKey.X2, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, '2'),
			new KeyMap(FPKey.Marker, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'E'),
			new KeyMap(FPKey.PeakSearch, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'M'),
			new KeyMap(FPKey.Marker_Fctn, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'V'),
			new KeyMap(FPKey.Trace, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'P'),
			new KeyMap(FPKey.Display, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'R'),
			new KeyMap(FPKey.X2_Scroll, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'H'),
			new KeyMap(FPKey.Channel, WindowsKeyMapper.HID_MODIFIER_CTRL_ALT, 'O'),
			new KeyMap(FPKey.Front_Rear_Scroll, WindowsKeyMapper.HID_MODIFIER_CTRL_SHIFT, 'S'),
			new KeyMap(FPKey.Spacebar, WindowsKeyMapper.HID_MODIFIER_LEFT_CTRL, 'P')
		};

		/// <summary>
		/// Modifiers must match exactly: Control+Shift with 70 maps to Blue, but Control+Shift+Alt
		/// with 70 finds nothing.
		/// </summary>
		public static bool MapWinKey2FrontPanel(ModifierKeys mod, uint key, out FPKey k)
		{
			k = 0;

			foreach (KeyMap i in keys) {
				if (i.wmmod == mod && i.wmkey == key) {
					k = i.fpkey;
					return true;
				}
			}

			return false;
		}

		public static bool MapFrontPanel2WinKey(FPKey k, out ModifierKeys mod, out uint key)
		{
			mod = ModifierKeys.None;
			key = 0;

			foreach (KeyMap i in keys) {
				if (i.fpkey == k) {
					mod = i.wmmod;
					key = i.wmkey;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An added chord that is already listed is shadowed by the earlier entry in
		/// MapWinKey2FrontPanel, and MapFrontPanel2WinKey keeps returning the first entry for the
		/// same FPKey.
		/// </summary>
		public static void AddMap(FPKey k, ModifierKeys mod, char c)
		{
			keys.Add(new KeyMap(k, mod, c));
		}

		public static void DelMap(FPKey k)
		{
			// Removes every entry for k, the built-in one included, so both lookups return false
			// for it until it is added again.
			keys.RemoveAll((i) => i.fpkey == k);
		}
	}
}
