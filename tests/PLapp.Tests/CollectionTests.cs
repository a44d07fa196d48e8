/*
 * Checks the shelf page that lists the kits: what it draws, which ribbons the kits wear, how a tap
 * opens a kit, how hold-and-drag reorders the kits and saves the order, the info button, the
 * Android purchase check and the rewriting of contents.xml. Tests that need a given library write
 * their own contents.xml into a fresh temporary folder and start the Game on it, while the rest
 * use the default start. Output captures the console around a run for effects the game only
 * prints.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class CollectionTests
{
	// a working folder holding the given contents.xml
	static string Folder(string contents)
	{
		// A new temporary subfolder on every call, so no two tests read or write the same saved
		// state.
		string dir = Directory.CreateTempSubdirectory("plapp").FullName;
		File.WriteAllText(Path.Combine(dir, "contents.xml"), contents);
		return dir;
	}

	static string Kit(string id, string name, string complete, string progress)
	{
		// Writes one Content element; complete and progress take Yes or No, Purchased is always No
		// and both runner counts are 1.
		return "<Content Id=\"" + id + "\" Name=\"" + name + "\" CountOfRunnerDefault=\"1\" CountOfRunner=\"1\" Complete=\"" + complete + "\" Progress=\"" + progress + "\" Purchased=\"No\" />";
	}

	// what the game printed while it ran the lines
	static string Output(Game game, params string[] lines)
	{
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The console is redirected only while the lines run and is put back in finally, so a
		// failing line does not leave it pointing at the StringWriter.
		try { game.Run(lines); }
		finally { Console.SetOut(stdout); }
		return output.ToString();
	}

	[Fact]
	public void ShelfShowsBarShelvesAndTheKitsWithTheNewRibbon()
	{
		using Game game = new Game();
		game.Run("wait 0.3");
		// At 0.3 s the box's screen line still carries the alpha mark; after 2 s more it ends
		// without it.
		Assert.Contains("Box_Sample01 113 109 200 129 alpha", game.Screen());
		game.Run("wait 2");
		string screen = game.Screen();
		foreach (string shown in new[] { "CollectionBar 0 0 1024 102\n", "CollectionShelf3 7 638 1010 68\n", "Box_Sample01 113 109 200 129\n",
			"Box_Mini01 413 109 200 129\n", "Ribbon_Sample01", "Ribbon_Mini01", "GUI button i_icon_bf 906 12" })
			Assert.Contains(shown, screen);
		// The default library's kits wear the ribbon_new texture.
		Assert.Equal("ribbon_new", GameObject.Find("Ribbon_Sample01").renderer.material.mainTexture.name);
	}

	[Fact]
	public void ACompleteKitHasTheCompleteRibbonAndAKitInProgressNone()
	{
		using Game game = new Game("editor", Folder("<Contents>" + Kit("a", "Sample01", "Yes", "No") + Kit("b", "Mini01", "No", "Yes") + "</Contents>"));
		game.Run("wait 2");
		// Complete=Yes gives the completion ribbon, while a kit with Progress=Yes and Complete=No
		// has no ribbon object at all.
		Assert.Equal("ribbon_completion", GameObject.Find("Ribbon_Sample01").renderer.material.mainTexture.name);
		Assert.Null(GameObject.Find("Ribbon_Mini01"));
	}

	[Fact]
	public void TapOnAKitOpensItsInformationPage()
	{
		using Game game = new Game();
		game.Run("wait 2", "click 200 170", "wait 0.5");
		// Just after the tap the shelf is still the scene; 3 s later Information is current, the
		// shelf is kept as the previous scene and the content id is sample01.
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		game.Run("wait 3");
		Assert.Same(game.main.p_sceneInformation, game.main.p_scene);
		Assert.Same(game.main.p_sceneCollection, game.main.p_scenePrev);
		Assert.Equal("sample01", game.main.p_content.p_id);
	}

	[Fact]
	public void HoldAndDragReordersTheShelfAndTheOrderIsShownAtTheNextStart()
	{
		using Game game = new Game();
		// a kit let go just after the hold begins can be held again
		game.Run("wait 2", "down 200 170", "wait 0.45", "up 200 170", "wait 1");
		// A hold of 0.6 s picks the kit up, then the moves carry it over the second box at 500
		// 170.
		game.Run("down 200 170", "wait 0.6", "move 300 170", "move 500 170", "wait 1");
		// the held kit is drawn over the kit it passes
		Assert.True(GameObject.Find("Box_Sample01").renderer.material.renderQueue > GameObject.Find("Ribbon_Mini01").renderer.material.renderQueue);
		// Letting go there swaps the two kits, putting Mini01 at 113 109, and contents.xml is
		// saved with mini01 before sample01.
		game.Run("move 510 175", "up 510 175", "wait 1");
		Assert.Contains("Box_Mini01 113 109 200 129\n", game.Screen());
		Assert.True(game.Read("contents.xml").IndexOf("mini01") < game.Read("contents.xml").IndexOf("sample01"));
		using Game again = game.Restart();
		again.Run("wait 2");
		Assert.Contains("Box_Mini01 113 109 200 129\n", again.Screen());
		Assert.Contains("Box_Sample01 413 109 200 129\n", again.Screen());
	}

	[Fact]
	public void ADragWithoutHoldingNeitherReordersNorOpens()
	{
		using Game game = new Game();
		// The drag starts at once and lasts 0.2 s; nothing opens, sample01 stays first in the list
		// and its box stays in place.
		game.Run("wait 2", "drag 200 170 500 170 0.2", "wait 2");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.Equal("sample01", (game.main.p_contents.p_listContent[0] as PLContent).p_id);
		Assert.Contains("Box_Sample01 113 109 200 129\n", game.Screen());
	}

	[Fact]
	public void InfoButtonOpensTheMakersPage()
	{
		using Game game = new Game();
		game.Run("wait 2");
		// The info button's only visible effect here is a printed OpenURL line, which is why the
		// output is captured.
		Assert.Contains("OpenURL http://www.plmaker.example/", Output(game, "click 946 52"));
	}

	[Fact]
	public void OnAndroidAnUnpurchasedKitStaysClosedUntilItIsBought()
	{
		using Game game = new Game("android", Folder("<Contents>" + Kit("collectiontests.unbought", "Mini01", "No", "No") + "</Contents>"));
		game.Run("wait 2");
		// Tapping the unbought kit prints a purchase request for its id and leaves the shelf as
		// the scene.
		Assert.Contains("GoogleIAB purchaseProduct collectiontests.unbought", Output(game, "click 200 170", "wait 3"));
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.False(game.main.p_content.p_purchased);
		GoogleIAB.testMarkPurchased("collectiontests.unbought");
		game.Run("wait 0.1");
		Assert.Contains("Purchased=\"Yes\"", game.Read("contents.xml"));
		game.Run("click 200 170", "wait 3");
		Assert.Same(game.main.p_sceneInformation, game.main.p_scene);
	}

	[Fact]
	public void AMissingOrUnreadableContentsXmlIsWrittenFromTheShippedOne()
	{
		// The shipped file is read straight from the resources folder so the written copy can be
		// compared with it as text.
		string shipped = File.ReadAllText(Path.Combine(Player.ResourcesRoot, "Contents", "contents.xml"));
		using Game game = new Game();
		game.Run("wait 0.1");
		Assert.Equal(shipped, game.Read("contents.xml"));
		// Text that does not parse as XML is replaced from the shipped file on the next start, and
		// the shipped file's two kits are loaded.
		File.WriteAllText(Path.Combine(game.dir, "contents.xml"), "not xml");
		using Game again = game.Restart();
		again.Run("wait 0.1");
		Assert.Equal(2, again.main.p_contents.p_listContent.length);
		Assert.Equal(shipped, again.Read("contents.xml"));
	}
}
