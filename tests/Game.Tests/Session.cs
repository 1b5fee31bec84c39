using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// A player kept running, answering one command at a time; it reads the screen as a person would.
/// </summary>
public sealed class Session : IDisposable
{
	readonly Process process;
	public string Screen { get; private set; }

	public Session(string data, string platform = null, params string[] args)
	{
		process = World.Start(data, platform, args);
		Screen = ReadScreen();
	}

	public string Send(string command)
	{
		process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
		Screen = ReadScreen();
		return Screen;
	}

	// A screen ends with its status line; a refused command is one line starting with '!'.
	string ReadScreen()
	{
		StringBuilder text = new StringBuilder();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null)
		{
			Assert.False(line.StartsWith("error in the game"), line);
			text.AppendLine(line);
			if (line.StartsWith("currency ") || line.StartsWith("! ")) break;
		}
		return text.ToString();
	}

	public void Dispose()
	{
		try { process.StandardInput.WriteLine("quit"); process.StandardInput.Close(); } catch (IOException) { }
		if (!process.WaitForExit(10000)) process.Kill();
		process.Dispose();
	}

	// From the menu: swipe to the mode's page, press its button, then play from the select-level dialog.
	public void StartGame(string button, int swipes = 0)
	{
		for (int i = 0; i < swipes; i++) Send("swipe left");
		Send("press " + button);
		Send("wait 3");
		Send("press SelectLevelPlayButton");
		Send("wait 5");
	}

	// ---- reading the screen ----

	public struct Block { public int Level; public char Type; public bool Risen; }

	public Block?[,] Board()
	{
		string[] lines = Screen.Split('\n');
		int at = Array.FindIndex(lines, l => l.StartsWith("board:"));
		Assert.True(at >= 0, "no board on the screen:\n" + Screen);
		Block?[,] board = new Block?[6, 6];
		for (int r = 1; r <= 5; r++)
		{
			string[] cells = lines[at + r].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int c = 1; c <= 5; c++) board[c, r] = Parse(cells[c - 1]);
		}
		return board;
	}

	public List<Block> Pipeline()
	{
		string line = Screen.Split('\n').First(l => l.StartsWith("pipeline:"));
		return line.Substring(9).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => Parse(p).Value).ToList();
	}

	static Block? Parse(string cell)
	{
		if (cell == "." || cell == "?") return null;
		string digits = new string(cell.TakeWhile(char.IsDigit).ToArray());
		return new Block { Level = int.Parse(digits), Type = cell[digits.Length], Risen = cell.Contains('*') };
	}

	public int Currency()
	{
		return int.Parse(Screen.Split('\n').First(l => l.StartsWith("currency ")).Split(' ')[1]);
	}

	public int Status(string name)
	{
		string line = Screen.Split('\n').First(l => l.StartsWith("score "));
		string part = line.Split('|').Select(p => p.Trim()).First(p => p.StartsWith(name + " "));
		return (int)float.Parse(part.Substring(name.Length + 1).Split('/')[0], System.Globalization.CultureInfo.InvariantCulture);
	}

	// One sensible move: close a new block's dialog, merge a risen block, else fill a cell next to a block of the front's level, else any empty cell.
	public string Move()
	{
		if (Screen.Contains("dialog: BlockTypeDialog")) return Send("press BlockTypeBackButton");
		if (!Screen.Contains("state PLAYING") || Screen.Contains("?  ")) return Send("wait 1");
		Block?[,] board = Board();
		for (int r = 1; r <= 5; r++)
			for (int c = 1; c <= 5; c++)
				if (board[c, r]?.Risen == true) return Send("tap " + c + " " + r);
		List<Block> pipeline = Pipeline();
		if (pipeline.Count == 0) return Send("wait 1");
		(int, int)? any = null;
		for (int r = 1; r <= 5; r++)
			for (int c = 1; c <= 5; c++)
			{
				if (board[c, r] != null) continue;
				any = any ?? (c, r);
				foreach ((int dc, int dr) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
				{
					int nc = c + dc, nr = r + dr;
					if (nc >= 1 && nc <= 5 && nr >= 1 && nr <= 5 && board[nc, nr]?.Level == pipeline[0].Level && board[nc, nr]?.Type == 'S')
						return Send("tap " + c + " " + r);
				}
			}
		if (any != null) return Send("tap " + any.Value.Item1 + " " + any.Value.Item2);
		for (int r = 1; r <= 5; r++)
			for (int c = 1; c <= 5; c++)
				if ((board[c, r]?.Type == 'O' || board[c, r]?.Type == 'H') && board[c, r]?.Level == pipeline[0].Level && "SB".Contains(pipeline[0].Type))
					return Send("tap " + c + " " + r);
		return Send("wait 1");
	}
}
