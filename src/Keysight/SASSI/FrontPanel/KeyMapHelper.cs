/*
 * Keeps a 15 by 15 grid of front-panel key map cells, each holding its row, column, a key code and
 * modifier bits, and fills it from text. A descriptor such as "C|S,F" is split into modifier
 * letters and a key name, and the name is looked up in a static read-only table of HID key codes.
 * The result is written into one cell. Clear and ClearToRowCol reset every cell at once, and
 * KeyMap exposes the grid as a flat row-major array.
 */
namespace Keysight.SASSI.FrontPanel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections.ObjectModel;

	using Keysight.FrontPanel;


	internal class KeyMapHelper
	{
		/// <summary>
		/// The grid has MAXROW * MAXCOL = 225 cells, so row and column must each stay in 0..14.
		/// </summary>
		private const byte MAXROW = 15;
		private const byte MAXCOL = 15;
		private const byte ROWCOLKEY = 0xA5; // this flags a key as "rowCol, not hidkey"
		/// <summary>
		/// TranslateKey returns this for a name not in keyTable; the text overload of SetKey never
		/// writes it into the grid, because a lookup that gives it makes the parse fail.
		/// </summary>
		private const byte INVALIDKEY = 0xFF;
		private struct KeyMapping
		{
			public readonly string name;
			public readonly byte key;
			public KeyMapping(string name, byte key)
			{
				this.name = name;
				this.key = key;
			}

		};

		/// <summary>
		/// Names are matched case-insensitively in table order and the first hit wins; "ROWCOL"
		/// lets a descriptor put the row/column flag back into a single cell.
		/// </summary>
		private static readonly IList<KeyMapping> keyTable = new ReadOnlyCollection<KeyMapping>(new KeyMapping[]
		{
			new KeyMapping("ROWCOL", KeyMapHelper.ROWCOLKEY),
			new KeyMapping("A", (byte)HidKey.KEY_A),
			new KeyMapping("B", (byte)HidKey.KEY_B),
			new KeyMapping("C", (byte)HidKey.KEY_C),
			new KeyMapping("D", (byte)HidKey.KEY_D),
			new KeyMapping("E", (byte)HidKey.KEY_E),
			new KeyMapping("F", (byte)HidKey.KEY_F),
			new KeyMapping("G", (byte)HidKey.KEY_G),
			new KeyMapping("H", (byte)HidKey.KEY_H),
			new KeyMapping("I", (byte)HidKey.KEY_I),
			new KeyMapping("J", (byte)HidKey.KEY_J),
			new KeyMapping("K", (byte)HidKey.KEY_K),
			new KeyMapping("L", (byte)HidKey.KEY_L),
			new KeyMapping("M", (byte)HidKey.KEY_M),
			new KeyMapping("N", (byte)HidKey.KEY_N),
			new KeyMapping("O", (byte)HidKey.KEY_O),
			new KeyMapping("P", (byte)HidKey.KEY_P),
			new KeyMapping("Q", (byte)HidKey.KEY_Q),
			new KeyMapping("R", (byte)HidKey.KEY_R),
			new KeyMapping("S", (byte)HidKey.KEY_S),
			new KeyMapping("T", (byte)HidKey.KEY_T),
			new KeyMapping("U", (byte)HidKey.KEY_U),
			new KeyMapping("V", (byte)HidKey.KEY_V),
			new KeyMapping("W", (byte)HidKey.KEY_W),
			new KeyMapping("X", (byte)HidKey.KEY_X),
			new KeyMapping("Y", (byte)HidKey.KEY_Y),
			new KeyMapping("Z", (byte)HidKey.KEY_Z),
			new KeyMapping("1", (byte)HidKey.KEY_1_EXCLAMATION_MARK),
			new KeyMapping("2", (byte)HidKey.KEY_2_AT),
			new KeyMapping("3", (byte)HidKey.KEY_3_NUMBER_SIGN),
			new KeyMapping("4", (byte)HidKey.KEY_4_DOLLAR),
			new KeyMapping("5", (byte)HidKey.KEY_5_PERCENT),
			new KeyMapping("6", (byte)HidKey.KEY_6_CARET),
			new KeyMapping("7", (byte)HidKey.KEY_7_AMPERSAND),
			new KeyMapping("8", (byte)HidKey.KEY_8_ASTERISK),
			new KeyMapping("9", (byte)HidKey.KEY_9_LEFT_PAREN),
			new KeyMapping("0", (byte)HidKey.KEY_0_RIGHT_PAREN),
			new KeyMapping("ENTER", (byte)HidKey.KEY_ENTER),
			new KeyMapping("ESCAPE", (byte)HidKey.KEY_ESCAPE),
			new KeyMapping("BACKSPACE", (byte)HidKey.KEY_BACKSPACE),
			new KeyMapping("TAB", (byte)HidKey.KEY_TAB),
			new KeyMapping("SPACE", (byte)HidKey.KEY_SPACEBAR),
			new KeyMapping("-", (byte)HidKey.KEY_MINUS_UNDERSCORE),
			new KeyMapping("+", (byte)HidKey.KEY_EQUAL_KEY),
			new KeyMapping("[", (byte)HidKey.KEY_LEFT_SQUARE_BRACKET),
			new KeyMapping("]", (byte)HidKey.KEY_RIGHT_SQUARE_BRACKET),
			new KeyMapping(@"\", (byte)HidKey.KEY_BACKSLASH),
			new KeyMapping(";", (byte)HidKey.KEY_SEMICOLON),
			new KeyMapping("'", (byte)HidKey.KEY_QUOTE),
			new KeyMapping("`", (byte)HidKey.KEY_ACCENT),
			new KeyMapping(",", (byte)HidKey.KEY_COMMA),
			new KeyMapping(".", (byte)HidKey.KEY_PERIOD),
			new KeyMapping("/", (byte)HidKey.KEY_SLASH),
			new KeyMapping("CAPS_LOCK", (byte)HidKey.KEY_CAPS_LOCK),
			new KeyMapping("F1", (byte)HidKey.KEY_F1),
			new KeyMapping("F2", (byte)HidKey.KEY_F2),
			new KeyMapping("F3", (byte)HidKey.KEY_F3),
			new KeyMapping("F4", (byte)HidKey.KEY_F4),
			new KeyMapping("F5", (byte)HidKey.KEY_F5),
			new KeyMapping("F6", (byte)HidKey.KEY_F6),
			new KeyMapping("F7", (byte)HidKey.KEY_F7),
			new KeyMapping("F8", (byte)HidKey.KEY_F8),
			new KeyMapping("F9", (byte)HidKey.KEY_F9),
			new KeyMapping("F10", (byte)HidKey.KEY_F10),
			new KeyMapping("F11", (byte)HidKey.KEY_F11),
			new KeyMapping("F12", (byte)HidKey.KEY_F12),
			new KeyMapping("PRINT_SCREEN", (byte)HidKey.KEY_PRINT_SCREEN),
			new KeyMapping("SCROLL_LOCK", (byte)HidKey.KEY_SCROLL_LOCK),
			new KeyMapping("PAUSE", (byte)HidKey.KEY_PAUSE),
			new KeyMapping("INSERT", (byte)HidKey.KEY_INSERT),
			new KeyMapping("HOME", (byte)HidKey.KEY_HOME),
			new KeyMapping("PAGEUP", (byte)HidKey.KEY_PAGEUP),
			new KeyMapping("DELETE", (byte)HidKey.KEY_DELETE_DELETEFORWARD),
			new KeyMapping("END", (byte)HidKey.KEY_END),
			new KeyMapping("PAGEDOWN", (byte)HidKey.KEY_PAGEDOWN),
			new KeyMapping("RIGHT", (byte)HidKey.KEY_RIGHTARROW),
			new KeyMapping("LEFT", (byte)HidKey.KEY_LEFTARROW),
			new KeyMapping("DOWN", (byte)HidKey.KEY_DOWNARROW),
			new KeyMapping("UP", (byte)HidKey.KEY_UPARROW),
			new KeyMapping("KEYPAD_NUM_LOCK", (byte)HidKey.KEY_KEYPAD_NUM_LOCK),
			new KeyMapping("KEYPAD_DIVIDE", (byte)HidKey.KEY_PAD_SLASH),
			new KeyMapping("KEYPAD_MULTIPLY", (byte)HidKey.KEY_PAD_ASTERICK),
			new KeyMapping("KEYPAD_MINUS", (byte)HidKey.KEY_PAD_MINUS),
			new KeyMapping("KEYPAD_PLUS", (byte)HidKey.KEY_PAD_PLUS),
			new KeyMapping("KEYPAD_ENTER", (byte)HidKey.KEY_KEYPAD_ENTER),
			new KeyMapping("KEYPAD_1", (byte)HidKey.KEY_KEYPAD_1_AND_END),
			new KeyMapping("KEYPAD_2", (byte)HidKey.KEY_KEYPAD_2_AND_DOWNARROW),
			new KeyMapping("KEYPAD_3", (byte)HidKey.KEY_KEYPAD_3_AND_PAGEDN),
			new KeyMapping("KEYPAD_4", (byte)HidKey.KEY_KEYPAD_4_AND_LEFTARROW),
			new KeyMapping("KEYPAD_5", (byte)HidKey.KEY_KEYPAD_5),
			new KeyMapping("KEYPAD_6", (byte)HidKey.KEY_KEYPAD_6_AND_RIGHTARRO),
			new KeyMapping("KEYPAD_7", (byte)HidKey.KEY_KEYPAD_7_AND_HOME),
			new KeyMapping("KEYPAD_8", (byte)HidKey.KEY_KEYPAD_8_AND_UPARROW),
			new KeyMapping("KEYPAD_9", (byte)HidKey.KEY_KEYPAD_9_AND_PAGEUP),
			new KeyMapping("KEYPAD_0", (byte)HidKey.KEY_KEYPAD_0_AND_INSERT)
			});


		public KeyMapHelper()
		{
			this.KeyMap = new Keysight.FrontPanel.KeyMap[MAXROW * MAXCOL];

			// Clearing right after allocation gives every cell its own row and column, with key 0
			// and modifiers 0.
			this.Clear();

			return;
		}

		public void Clear()
		{
			this.Clear(0, 0);
		}

		/// <summary>
		/// Writes the same key k and modifiers m to all 225 cells while each cell keeps its own row
		/// and column.
		/// </summary>
		public void Clear(byte k, byte m)
		{
			for (byte r = 0; r < MAXROW; r++) {
				for (byte c = 0; c < MAXCOL; c++) {
					this.SetKey(r, c, k, m);
				}
			}
		}

		public void ClearToRowCol()
		{
			// Unlike Clear(), this sets every cell's key to the row/column flag instead of 0.
			this.Clear(ROWCOLKEY, (byte)ModifierKey.NONE);
		}

		public void SetKey(byte row, byte col, byte key, byte modifiers)
		{
			// The index is row-major, row * 15 + col, so row 2, column 3 gives 33. Nothing checks
			// the bounds: row 0, column 15 lands on index 15, the cell of row 1, column 0, and row
			// 14, column 15 gives 225, past the array end, which throws.
			int index = (row * MAXROW) + col;

			this.KeyMap[index].Row = row;
			this.KeyMap[index].Col = col;
			this.KeyMap[index].modifiers = modifiers;
			this.KeyMap[index].key = key;
		}

		/// <summary>
		/// On a parse failure this returns false and leaves the cell untouched, so a bad entry
		/// keeps whatever the cell held before.
		/// </summary>
		public bool SetKey(byte row, byte col, string descr)
		{
			byte key, modifiers;
			bool rv = StringToKeyAndModifiers(descr, out key, out modifiers);
			if (rv) {
				this.SetKey(row, col, key, modifiers);
			}

			return rv;
		}

		/// <summary>
		/// The array is allocated once in the constructor and never replaced; SetKey and Clear
		/// change its elements in place, so a caller holding it sees later changes.
		/// </summary>
		public Keysight.FrontPanel.KeyMap[] KeyMap { get; private set; }

		/// <summary>
		/// A linear scan over keyTable: "f1" matches "F1" and yields HidKey.KEY_F1, while a name
		/// missing from the table, such as "F13", yields INVALIDKEY.
		/// </summary>
		private byte TranslateKey(string name)
		{
			byte key = INVALIDKEY;
			foreach (KeyMapping km in keyTable) {
				if (km.name.Equals(name, StringComparison.OrdinalIgnoreCase)) {
					key = km.key;
					break;
				}
			}

			return key;
		}

		/// <summary>
		/// Accepts "modifiers,key" or a lone key name; keyValue must not be null, because it is
		/// trimmed first. "C|S,F" gives CONTROL|SHIFT with KEY_F, "F1" gives KEY_F1 with no
		/// modifiers, and "NONE" alone succeeds with key set to ModifierKey.NONE's value.
		/// </summary>
		private bool StringToKeyAndModifiers(string keyValue, out byte key, out byte modifiers)
		{
			bool rv = false;
			modifiers = (byte)ModifierKey.NONE;
			key = 0;
			// Entries are trimmed and upper-cased, so "c | s , f" parses the same as "C|S,F". A lone
			// "," is the comma key's own name.
			string[] keyAndModifiersArray = (keyValue.Trim() == "," ? new[] { keyValue } : keyValue.Split(',')).Select(p => p.Trim().ToUpper()).ToArray();

			// A key name not found in either branch gives false.
			if (keyAndModifiersArray.Length == 2) {
				// Empty pieces are dropped, so ",F" parses as KEY_F with no modifiers, and unknown
				// letters such as "X" are skipped without failing the parse.
				string[] modifierArray = keyAndModifiersArray[0].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
				foreach (string modifier in modifierArray) {
					switch (modifier) {
						case "NONE":
							modifiers |= (byte)ModifierKey.NONE;
							break;
						case "C":
							modifiers |= (byte)ModifierKey.CONTROL;
							break;
						case "S":
							modifiers |= (byte)ModifierKey.SHIFT;
							break;
						case "A":
							modifiers |= (byte)ModifierKey.ALT;
							break;
						case "G":
							modifiers |= (byte)ModifierKey.LEFT_GUI;
							break;
						default:
							// ignore the value
							break;
					}
				}
				// An empty key part, as in "C,", matches no name, so this returns false with key
				// left at INVALIDKEY.
				key = TranslateKey(keyAndModifiersArray[1]);
				rv = key != INVALIDKEY;
			}
			else {
				// With a single field the modifiers stay NONE, and a failed lookup resets key from
				// INVALIDKEY to NONE's value.
				modifiers = (byte)ModifierKey.NONE;
				key = (byte)ModifierKey.NONE;
				if (keyAndModifiersArray[0] != "NONE") {
					key = TranslateKey(keyAndModifiersArray[0]);
					if (key == INVALIDKEY) {
						key = (byte)ModifierKey.NONE;
					}
					else {
						rv = true;
					}
				}
				else {
					rv = true;
				}
			}
			return rv;
		}
	}
}
