using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

// A test of the card screens (card top to card slots, and the picture book): from the title through my page and the footer's Card tab.
public abstract class CardTest : GameTest
{
	// Logs in, closes what the first visit of my page opens and goes to the card top by the footer;
	// then, if a menu button is named, on to its scene. Answers what the game printed on the way.
	protected string Enter(string menu_button = null)
	{
		string output = Tap("UIP_Title(Clone)/Tap", 100) + Dismiss() + Tap("UIP_Co_Tab/Card", 60) + Dismiss();
		return menu_button == null ? output : output + Tap("MenuButton/" + menu_button, 60) + Dismiss();
	}

	// Closes the notices, bonuses and first-visit tutorials that are open; answers what the game printed.
	protected string Dismiss()
	{
		string output = string.Empty;
		for (string screen = m_game.Screen(); ; screen = m_game.Screen())
		{
			if (screen.Contains("UIP_TutorialPopup(Clone)")) output += Tap("UIP_TutorialPopup(Clone)/CloseButton");
			else if (screen.Contains("UIP_WinBtn_Red(Clone)")) output += Tap("UIP_WinBtn_Red(Clone)");
			else return output;
		}
	}

	// Taps and steps frames; answers what the game printed. The tap must land and the game throw nothing.
	protected string Tap(string path, int frames = 30)
	{
		string output = m_game.Command("tap " + path) + m_game.Command("frames " + frames);
		Xunit.Assert.DoesNotContain("nothing to tap", output);
		Xunit.Assert.DoesNotContain("Exception", output);
		return output;
	}

	// The lines under the object at `path` on the screen: an object's name, then the names of its children down to it
	// (e.g. "CardTop/Cost").
	protected static string Block(string screen, string path)
	{
		string[] lines = screen.Split('\n');
		int depth = -1, from = 0;
		foreach (string name in path.Split('/'))
		{
			int found = from;
			while (found < lines.Length && !(Regex.IsMatch(lines[found], "^ *" + Regex.Escape(name) + "( \\[|$)") && (depth < 0 || Indent(lines[found]) == depth + 2)))
			{
				if (depth >= 0 && Indent(lines[found]) <= depth) return string.Empty;
				found++;
			}
			if (found == lines.Length) return string.Empty;
			depth = Indent(lines[found]);
			from = found + 1;
		}
		int end = Array.FindIndex(lines, from, line => Indent(line) <= depth);
		return string.Join("\n", lines, from, (end < 0 ? lines.Length : end) - from);
	}

	// The rows of the card list on the screen, in their order (each with its own line first).
	protected static List<string> Rows(string screen)
	{
		List<string> rows = new List<string>();
		string list = Block(screen, "TableView/__aeScrollObject");
		foreach (string line in list.Split('\n'))
		{
			if (line.Length == 0) continue;
			if (Indent(line) == Indent(list)) rows.Add(line);
			else rows[rows.Count - 1] += "\n" + line;
		}
		return rows;
	}

	// The index of the card list's row of that card of the user, and a tap on it.
	protected int RowOf(int card_id) { return Rows(m_game.Screen()).FindIndex(row => RowCost(row) == (int)Master(card_id)["cost"]); }

	protected string TapRowOf(int card_id, int frames = 10) { return Tap("__aeScrollObject/" + RowOf(card_id) + "/Button", frames); }

	// Whether a block shows an object of that name that has no label or sprite (a mark such as "Set").
	protected static bool Shows(string block, string name) { return block.Split('\n').Any(line => line.Trim() == name); }

	// A card row's cost (the card data's costs are all different, so it tells the card).
	protected static int RowCost(string row) { return Digits(Block(row, "Cost/Num")); }

	// The number that an AppNumberComponent's digit sprites in a block show (num_<digit> on "0", "00", ...);
	// the common number (after the slash: "_0", "_00", ...) when asked.
	protected static int Digits(string block, bool common = false)
	{
		int number = 0;
		foreach (Match digit in Regex.Matches(block, "^ *" + (common ? "_" : "") + "(0+) \\[sprite num_(\\d)\\]", RegexOptions.Multiline))
		{
			number += int.Parse(digit.Groups[2].Value) * (int)Math.Pow(10, digit.Groups[1].Value.Length - 1);
		}
		return number;
	}

	protected JsonObject User { get { return m_server.GetUser(1); } }

	// The server's user card of that id, and its card master.
	protected JsonNode Card(int id) { return User["cards"].AsArray().FirstOrDefault(card => (int)card["id"] == id); }

	protected JsonNode Master(int card_id)
	{
		int master_id = (int)Card(card_id)["master_id"];
		return m_server.Data["master_bundle"]["cards"].AsArray().First(master => (int)master["id"] == master_id);
	}

	protected int[] ServerDeck()
	{
		JsonNode deck = User["decks"]["1"];
		return new[] { (int)deck["deck_1"], (int)deck["deck_2"], (int)deck["deck_3"] };
	}

	private static int Indent(string line) { return line.Length - line.TrimStart().Length; }
}
