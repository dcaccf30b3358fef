// Runs the Player (example/) as its own process, as a user would start it, with a fresh data
// folder, feeds it commands and answers what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

public static class PlayerProcess
{
	public static string Run(IEnumerable<string> commands, params string[] arguments)
	{
		return Run(commands, null, arguments);
	}

	public static string Run(IEnumerable<string> commands, IDictionary<string, string> environment, params string[] arguments)
	{
		string data = Path.Combine(Path.GetTempPath(), "watergirl-test-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(data);
		foreach (string argument in arguments) info.ArgumentList.Add(argument);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.StandardOutputEncoding = Encoding.UTF8;
		info.UseShellExecute = false;
		if (environment != null)
		{
			foreach (KeyValuePair<string, string> pair in environment) info.Environment[pair.Key] = pair.Value;
		}
		try
		{
			using (Process process = Process.Start(info))
			{
				foreach (string command in commands) process.StandardInput.WriteLine(command);
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}
		finally
		{
			if (Directory.Exists(data)) Directory.Delete(data, true);
		}
	}

	// The part of the output that a command printed ("> command" up to the next command).
	public static string After(string output, string command)
	{
		int start = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
		if (start < 0) return "";
		start += command.Length + 3;
		int end = output.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
		return end < 0 ? output.Substring(start) : output.Substring(start, end - start + 1);
	}
}
