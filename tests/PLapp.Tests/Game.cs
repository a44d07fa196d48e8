using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the player starts it (player/Program.cs), in a fresh temporary working folder.
public sealed class Game : IDisposable
{
	public readonly MainFrm main;
	public readonly string dir;
	readonly string home = Directory.GetCurrentDirectory();

	public Game(string platform = "editor", string dir = null)
	{
		// Player is cleared before the folder changes, so nothing from an earlier game is carried
		// in.
		Player.Reset();
		this.dir = dir ?? Directory.CreateTempSubdirectory("plapp").FullName;
		// The game's files land in this folder; Read and the tests look for them there.
		Directory.SetCurrentDirectory(this.dir);
		main = Program.Start(platform);
	}

	// player commands, one a line
	public Game Run(params string[] lines)
	{
		foreach (string line in lines)
			Program.Run(line);
		return this;
	}

	public string Screen()
	{
		return Player.DescribeScreen();
	}

	public string Read(string file)
	{
		return File.ReadAllText(Path.Combine(dir, file));
	}

	// the game again in the same folder, as at the next start
	public Game Restart()
	{
		Player.Reset();
		// The platform is worked out again from Application, since it is not stored.
		return new Game(Application.isEditor ? "editor" : Application.platform == RuntimePlatform.Android ? "android" : "iphone", dir);
	}

	public void Dispose()
	{
		Player.Reset();
		// The next test starts from the folder the runner began in.
		Directory.SetCurrentDirectory(home);
	}
}
