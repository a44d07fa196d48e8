/*
 * Drives the Workbench's runner view on the sample kit. Steps are written as strings joined with
 * '|', which Play splits and runs in order. The tests cover selecting a part, the interim slot
 * that opens for its sub-assembly, detaching into slots, spring-back, the slot strip and tapping
 * slots. They also cover saving to Sample01_Assemble.xml and contents.xml, restoring after a
 * return or a Restart in the same folder, and which saved files are read or dropped.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The Workbench's runner view on the sample kit: R01A001 and R01A002 (sub-assembly P01) on runner R01, R02A001 on R02.
public class WorkbenchTests
{
	/// <summary>
	/// "wait 3" runs before Enter so the shelf is up before the kit at 200 170 is tapped.
	/// </summary>
	const string Enter = "click 200 170|wait 5|click 105 41|wait 5";	// shelf -> Information -> Workbench
	/// <summary>
	/// The detach steps drag a part from the runner in 0.5 s to 91 718, the first place in the slot
	/// strip at the bottom.
	/// </summary>
	const string TapA1 = "click 320 282|wait 1.5", DetachA1 = "drag 320 282 91 718 0.5|wait 1.5", DetachA2 = "drag 704 282 91 718 0.5|wait 1.5";
	const string ToR02 = "click 571 42|wait 1.5", TapB1 = "click 511 320|wait 1.5", Collection = "click 43 42|wait 3";

	static Game Play(Game game, params string[] steps)
	{
		// Each step may hold several commands, e.g. TapA1 runs "click 320 282" and then "wait
		// 1.5".
		foreach (string step in steps)
			game.Run(step.Split('|'));
		return game;
	}

	static PLSlot Slot(Game game, int i) { return (PLSlot)game.main.p_content.p_listSlot[i]; }
	/// <summary>
	/// Finds the sub-assembly from the id's prefix, so ids starting with R01 are looked up in P01
	/// and all others in P02, e.g. R02A001 in P02. The part is then found by name inside it.
	/// </summary>
	static PLPart Part(Game game, string id) { return (PLPart)game.main.p_content.FindPartByName(game.main.p_content.FindPartsByName(id.StartsWith("R01") ? "P01" : "P02"), id); }

	[Fact]
	public void TappingAPartSelectsItsSubAssemblyOpensAnInterimSlotAndHighlightsIt()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1);
		PLContent kit = game.main.p_content;
		// Tapping R01A001 selects P01, opens one interim slot, selects it and tints the sibling
		// R01A002 with COLOR_SELECTFACTOR.
		Assert.Equal("P01", kit.p_selectedParts.id);
		Assert.Equal(1, kit.p_listSlot.length);
		Assert.True(Slot(game, 0).interim);
		Assert.Same(kit.p_selectedSlot, Slot(game, 0));
		Assert.Equal(PLRunner.COLOR_SELECTFACTOR, Part(game, "R01A002").@object.renderer.material.color);
		Assert.Contains("CameraRunnerUI SlotCursor 24 674 135 88\n", game.Screen());
	}

	[Fact]
	public void DetachingBothPartsFillsTheSlotWhichBecomesANormalSlotAndIsSaved()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1);
		// After the first detach the slot holds one part and the file is already written with
		// Status="Interim".
		Assert.Equal(1, Slot(game, 0).countOfFactor);
		Assert.Contains("Status=\"Interim\"", game.Read("Sample01_Assemble.xml"));
		// The second detach fills the slot. It turns normal, parents both parts to its shape,
		// clears the selected slot and saves Status="Progress" with Progress="Yes".
		Play(game, DetachA2);
		PLSlot slot = Slot(game, 0);
		Assert.False(slot.interim);
		Assert.Equal(2, slot.countOfFactor);
		Assert.Same(slot.shape.transform, Part(game, "R01A002").@object.transform.parent);
		Assert.Null(game.main.p_content.p_selectedSlot);
		Assert.Contains("Status=\"Progress\"", game.Read("Sample01_Assemble.xml"));
		Assert.Contains("Progress=\"Yes\"", game.Read("contents.xml"));
	}

	[Fact]
	public void APartLetGoBeforeItComesOffSpringsBackToTheRunner()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, "down 320 282|move 323 282|move 326 282|up 326 282|wait 1");
		PLPart part = Part(game, "R01A001");
		Assert.False(part.detached);
		Assert.Same(part.runner.@object.transform, part.@object.transform.parent);
		Assert.True(Mathf.Abs(Quaternion.Dot(part.reference.rotate, part.@object.transform.rotation)) > 0.9999f);
		Assert.Equal(0, Slot(game, 0).countOfFactor);
		Assert.Contains("Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"No\" Progress=\"No\"", game.Read("contents.xml"));
	}

	[Fact]
	public void TheSlotStripScrollsWithTheFingerAndSettlesBack()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, DetachA2, "down 91 718|move 200 718");
		PLSlot slot = Slot(game, 0);
		// Moving the finger 109 pixels right carries the slot past its posDefault; after release
		// it settles back within a second.
		Assert.True(slot.shape.transform.localPosition.x > slot.posDefault.x + 1);
		Play(game, "up 200 718|wait 1");
		Assert.Equal(slot.posDefault.x, slot.shape.transform.localPosition.x, 3);
	}

	[Fact]
	public void TappingASlotSelectsItsPartsAndDismissesTheEmptyInterimSlot()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, ToR02, TapB1);
		// Tapping R02A001 on runner 2 opens a second slot, Slot#01 at 165 674.
		Assert.Equal(2, game.main.p_content.p_listSlot.length);
		Assert.Contains("CameraRunnerUI Slot#01 165 674 133 88\n", game.Screen());
		// Tapping the first slot at 91 718 selects P01 again and drops P02's empty interim slot,
		// so P02 has no slot.
		Play(game, "click 91 718|wait 2");
		PLContent kit = game.main.p_content;
		Assert.Equal(1, kit.p_listSlot.length);
		Assert.Equal("P01", kit.p_selectedParts.id);
		Assert.Same(Slot(game, 0), kit.p_selectedSlot);
		Assert.Null(kit.FindPartsByName("P02").slot);
	}

	[Fact]
	public void CollectionSavesAndComingBackOrRestartingRestoresTheSlot()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, DetachA2, Collection);
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		// The shelf hides Ribbon_Sample01 while the kit is in progress and shows it again after
		// the reset further on.
		Assert.DoesNotContain("Ribbon_Sample01", game.Screen());
		Play(game, Enter);
		Assert.False(Slot(game, 0).interim);
		Assert.Equal(2, Slot(game, 0).parts.unassembledListPart.length);
		using Game again = Play(game.Restart(), "wait 3", Enter);
		PLSlot slot = Slot(again, 0);
		Assert.Equal(1, again.main.p_content.p_listSlot.length);
		Assert.Same(slot.shape.transform, Part(again, "R01A001").@object.transform.parent);
		Assert.Contains("Parent=\"Slot#00\"", again.Read("Sample01_Assemble.xml"));
	}

	[Fact]
	public void TheDimmedShowroomButtonDoesNothingForAKitThatIsNotComplete()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, "click 169 42|wait 3");
		Assert.Same(game.main.p_sceneWorkbench, game.main.p_scene);
		Assert.False(File.Exists(Path.Combine(game.dir, "Sample01_Userdata.xml")));
	}

	[Fact]
	public void FromInformationTheBackgroundFadesInTheCameraZoomsInAndARestoredInterimSlotShowsItsOnePart()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, Collection, "click 200 170|wait 5|click 105 41|wait 1.8");
		// At 1.8 s after the tap the camera is still zoomed out, between s_camOrthoSizeMax + 0.1
		// and 10.4.
		Assert.InRange(game.main.p_camRunner.orthographicSize, PLScene.s_camOrthoSizeMax + 0.1f, 10.4f);
		Play(game, "wait 3");
		string screen = game.Screen();
		Assert.Contains("CameraBackground Background ", screen);
		// The restored interim slot shows one created-part marker fully and a second at alpha 0,
		// matching its single part.
		Assert.Contains("slotCreatedPartOn 24 740 11 13\n", screen);
		Assert.Contains("slotCreatedPartOn 24 732 11 13 alpha 0\n", screen);
	}

	[Fact]
	public void RestartAsksFirstCancelKeepsTheKitOkResetsIt()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, "click 994 38|wait 1");
		Assert.Contains("GUI button \"OK\"", game.Screen());
		// Cancel at 612 439 keeps the Workbench and the saved file. OK at 412 439 deletes the
		// file, resets contents.xml, returns to the shelf and leaves no slots and every part back
		// on its runner.
		Play(game, "click 612 439|wait 1");
		Assert.Same(game.main.p_sceneWorkbench, game.main.p_scene);
		Assert.True(File.Exists(Path.Combine(game.dir, "Sample01_Assemble.xml")));
		Play(game, "click 994 38|wait 1|click 412 439|wait 3");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.False(File.Exists(Path.Combine(game.dir, "Sample01_Assemble.xml")));
		Assert.Contains("Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"No\" Progress=\"No\"", game.Read("contents.xml"));
		Assert.Contains("Ribbon_Sample01", game.Screen());
		Play(game, Enter);
		Assert.Equal(0, game.main.p_content.p_listSlot.length);
		Assert.False(Part(game, "R01A001").detached);
	}

	// save and restore rules

	[Fact]
	public void SlotsComeBackInTheirOrderNotInTheOrderOfTheParts()
	{
		using Game game = Play(new Game(), "wait 3", Enter, ToR02, TapB1, "drag 511 320 91 718 0.5|wait 1.5", "click 509 42|wait 1.5", TapA1, "drag 320 282 231 718 0.5|wait 1.5", Collection, Enter);
		Assert.Equal("P02", Slot(game, 0).parts.id);
		Assert.Equal("P01", Slot(game, 1).parts.id);
		Assert.Equal(1, Slot(game, 1).index);
	}

	[Fact]
	public void ASlotSavedAfterAnAbandonedEmptySlotIsStillRestored()
	{
		// P01's empty interim slot is not saved, so P02's is saved as Slot#01 with no Slot#00
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, ToR02, TapB1, "drag 511 320 231 718 0.5|wait 1.5", Collection);
		Assert.Contains("Parent=\"Slot#01\"", game.Read("Sample01_Assemble.xml"));
		Play(game, Enter);
		PLSlot slot = Slot(game, 0);
		Assert.Equal(1, game.main.p_content.p_listSlot.length);
		Assert.Equal("P02", slot.parts.id);
		// The saved name Slot#01 does not carry over: the slot is renumbered to index 0 and placed
		// at its own posDefault.
		Assert.Equal(0, slot.index);
		Assert.Equal(slot.posDefault.x, slot.shape.transform.localPosition.x, 3);
		Assert.Same(slot.shape.transform, Part(game, "R02A001").@object.transform.parent);
	}

	[Fact]
	public void ACompleteSubAssemblyIsRestoredInsideItsParentsSlotAndSavedAgain()
	{
		using Game game = new Game();
		// Written into the first game's folder, which is the current directory, so only the
		// restarted game reads them. P01 is complete, and P02 is interim with P01 as its factor,
		// both in Slot#00.
		File.WriteAllText("contents.xml", "<Contents><Content Id=\"sample01\" Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"No\" Progress=\"Yes\" Purchased=\"No\"/></Contents>");
		File.WriteAllText("Sample01_Assemble.xml", "<Content><Parts Name=\"P01\" Status=\"Complete\" Parent=\"Slot#00\">"
			+ "<Factor Name=\"R01A001\" Assembled=\"Yes\" Parent=\"P01\"/><Factor Name=\"R01A002\" Assembled=\"Yes\" Parent=\"P01\"/></Parts>"
			+ "<Parts Name=\"P02\" Status=\"Interim\" Parent=\"Slot#00\"><Factor Name=\"P01\" Assembled=\"No\" Parent=\"Slot#00\"/></Parts></Content>");
		using Game again = Play(game.Restart(), "wait 3", Enter);
		PLContent kit = again.main.p_content;
		PLParts p01 = kit.FindPartsByName("P01");
		// P01 comes back complete with two assembled parts under its assembled object. That object
		// sits in the single interim slot, and saving again keeps both Status values.
		Assert.True(p01.complete);
		Assert.Equal(2, p01.assembledListPart.length);
		Assert.Same(p01.assembledPart.@object.transform, Part(again, "R01A002").@object.transform.parent);
		Assert.Equal(1, kit.p_listSlot.length);
		Assert.True(Slot(again, 0).interim);
		Assert.True(Slot(again, 0).ExistPartInSlot(p01.assembledPart));
		Play(again, Collection);
		string saved = again.Read("Sample01_Assemble.xml");
		Assert.Contains("<Parts Name=\"P01\" Status=\"Complete\"", saved);
		Assert.Contains("<Parts Name=\"P02\" Status=\"Interim\" Parent=\"Slot#00\"", saved);
	}

	[Fact]
	public void TheSavedAssemblyIsOnlyReadForAKitInProgressAndABrokenOneIsDropped()
	{
		using Game game = Play(new Game(), "wait 3", Enter, TapA1, DetachA1, Collection);
		// kitLine ends just before the Progress value, so appending Yes or No flips only this
		// kit's progress.
		string kitLine = "Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"No\" Progress=\"";
		File.WriteAllText("contents.xml", game.Read("contents.xml").Replace(kitLine + "Yes", kitLine + "No"));
		using Game fresh = Play(game.Restart(), "wait 3", Enter);
		// With Progress="No" the saved assembly is ignored and no slots come back.
		Assert.Equal(0, fresh.main.p_content.p_listSlot.length);
		Play(fresh, Collection);
		File.WriteAllText("contents.xml", fresh.Read("contents.xml").Replace(kitLine + "No", kitLine + "Yes"));
		// The file is cut off mid-element. Restoring drops it, leaves no slots and deletes the
		// file.
		File.WriteAllText("Sample01_Assemble.xml", "<Content><Parts Name=\"P01\" Status=\"Interim\" Parent=\"Slot#00\"><Factor Name=");
		using Game broken = Play(fresh.Restart(), "wait 3", Enter);
		Assert.Equal(0, broken.main.p_content.p_listSlot.length);
		Assert.False(File.Exists(Path.Combine(broken.dir, "Sample01_Assemble.xml")));
	}
}
