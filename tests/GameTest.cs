using System;
using System.Text.RegularExpressions;

// A test of the game from the title (TitleScene) against its own game-server stand-in.
public abstract class GameTest : IDisposable
{
	protected readonly GameServer m_server = new GameServer();
	protected readonly GameSession m_game;

	protected GameTest()
	{
		m_game = new GameSession(m_server.Start(), "TitleScene");
		// Runs a few frames so the title is up before the test's first command.
		m_game.Command("frames 5");
	}

	public void Dispose()
	{
		m_game.Dispose();
		m_server.Stop();
	}

	// The number that the digit sprites (num_<digit>, ones first) under the object `name` show on the screen.
	protected static int Number(string screen, string name)
	{
		// The block is the name's line and every following line indented deeper than it. Digits 3
		// then 2 give 3 + 2·10 = 23. A name that is not found gives 0.
		Match block = Regex.Match(screen, "\n( *)" + Regex.Escape(name) + "\n((?:\\1 .*\n)*)");
		int number = 0, scale = 1;
		foreach (Match digit in Regex.Matches(block.Groups[2].Value, "\\[sprite num_(\\d)\\]"))
		{
			number += int.Parse(digit.Groups[1].Value) * scale;
			scale *= 10;
		}
		return number;
	}
}
