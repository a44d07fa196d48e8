/*
 * Drives the Showroom on the sample kit. Enter marks the first shelf kit complete in memory after
 * it loads, then opens its Information page and taps the Showroom button. The tests check model
 * rotation and reset, mesh picking, model events, material drags with preview, the dirt, scratch
 * and sticker tabs, the white and preset buttons, and switching slots. They also check that
 * leaving writes Sample01_Userdata.xml and Sample01_Model.png, which a later Enter in the same
 * folder restores. Enter can take a running Game, so one session can leave and come back.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The Showroom on the sample kit, marked complete. Screen points (top-left): body 510 320, door 340 280, hatch 720 400,
// rotor 530 180, lever 490 450, empty 900 600; icons 31/79 735; tabs 41/124/207/290 685; slots 38 147/211/275;
// white 37 348, preset 37 412; Collection 43 42, Workbench 105 42, Restart 994 38; popup OK 412 439, Cancel 612 439.
public class ShowroomTests
{
	// as the player comes in: the kit on the shelf, its Information page, the Showroom button
	static Game Enter(Game game = null, string platform = "editor")
	{
		// Reusing the passed game keeps its working folder and anything saved there, which the
		// restore tests depend on. The kit is flagged complete only after the two-second wait,
		// once the contents list has loaded.
		game = game ?? new Game(platform);
		game.Run("wait 2");
		((PLContent)game.main.p_contents.p_listContent[0]).p_completeAssemble = true;
		return game.Run("click 210 170", "wait 3", "click 169 38", "wait 3");
	}

	static PLMeshMaterialFactor Factor(PLUserdata slot, int i) { return (PLMeshMaterialFactor)slot.listFactor[i]; }

	/// <summary>
	/// Compares the absolute dot product, so q and -q, which are the same rotation, count as equal.
	/// The 0.9999 threshold allows for small float drift.
	/// </summary>
	static bool Same(Quaternion a, Quaternion b) { return Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.9999f; }

	/// <summary>
	/// An untouched slot reads "DirtNone ScratchNone StickerNone".
	/// </summary>
	static string Assets(PLUserdata slot) { return slot.dirt.name + " " + slot.scratch.name + " " + slot.sticker.name; }

	[Fact]
	public void EnteringBringsInTheModelTheMaterialsTheThreeSlotsAndTheTabs()
	{
		using Game game = Enter();
		string screen = game.Screen();
		// Checks the model meshes, the two material icons at their places, the three slot entries
		// 64 pixels apart (120, 184, 248), the slot cursor on the first one, and the tabs.
		foreach (string name in new[] { "CameraModel body", "CameraModel canopy", "mat_white 8 712", "mat_chrome 56 712", "Userdata0 11 120", "Userdata1 11 184", "Userdata2 11 248", "CursorSlot 11 120", "Tab01 0 671", "Tab04 249 671", "button_white_bf", "button_preset_bf" })
			Assert.Contains(name, screen);
		Assert.Equal(3, game.main.p_content.p_listUserdata.length);
		Assert.Same(game.main.p_content.p_listUserdata[0], game.main.p_content.p_selectedUserdata);
	}

	[Fact]
	public void DragRotatesTheModelAndARightClickOnEmptySpaceResetsIt()
	{
		using Game game = Enter();
		Transform model = game.main.p_content.p_objectModel.transform;
		Quaternion start = model.rotation;
		game.Run("drag 550 300 650 300");
		Assert.False(Same(start, model.rotation));
		// A right click on empty space at 900 600 brings back the starting rotation within a
		// second.
		game.Run("rclick 900 600", "wait 1");
		Assert.True(Same(start, model.rotation));
	}

	[Fact]
	public void ATapSelectsTheMeshUnderItAndATapOnEmptySpaceNone()
	{
		using Game game = Enter();
		// Picks by screen point: the body, then the hatch, then nothing on empty space, which
		// clears the selection to null.
		game.Run("click 510 320");
		Assert.Equal("body", game.main.p_content.p_selectedFactor.mesh.name);
		game.Run("click 720 400");
		Assert.Equal("hatch", game.main.p_content.p_selectedFactor.mesh.name);
		game.Run("click 900 600");
		Assert.Null(game.main.p_content.p_selectedFactor);
	}

	[Fact]
	public void TapsPlayTheModelEventsOneShotRepeatSwitchAndHide()
	{
		using Game game = Enter();
		Animation anim = game.main.p_content.p_objectModel.animation;
		// The hatch is a one-shot event, playing at 0.5 s and done by 1.5 s. The rotor repeats
		// with the looping audio source until tapped again. The door, event 2, flips switchOn on
		// each tap. The lever hides the canopy and then shows it again.
		game.Run("click 720 400", "wait 0.5");
		Assert.True(anim.isPlaying);
		game.Run("wait 1");
		Assert.False(anim.isPlaying);
		game.Run("click 530 180", "wait 2");
		Assert.True(anim.isPlaying && game.main.p_audioSource.loop);
		game.Run("click 530 180");
		Assert.False(anim.isPlaying);
		PLModelevent door = (PLModelevent)game.main.p_content.p_listModelevent[2];
		game.Run("click 340 280", "wait 1.2");
		Assert.True(door.switchOn);
		game.Run("click 340 280", "wait 1.2");
		Assert.False(door.switchOn);
		game.Run("click 490 450", "wait 1");
		Assert.DoesNotContain("canopy", game.Screen());
		game.Run("click 490 450", "wait 1");
		Assert.Contains("CameraModel canopy", game.Screen());
		// an event with a sound and no animation plays its sound
		PLModelevent hatch = (PLModelevent)game.main.p_content.p_listModelevent[0];
		hatch.strParam0 = "";
		game.Run("click 720 400", "wait 0.1");
		Assert.Same(hatch.soundClip0, game.main.p_audioSource.clip);
	}

	[Fact]
	public void AMaterialDraggedOntoAMeshIsPreviewedThenAppliedAndElsewhereItsIconGoesBack()
	{
		using Game game = Enter();
		PLUserdata slot = game.main.p_content.p_selectedUserdata;
		Material body = GameObject.Find("body").renderer.material;
		// Pressing the chrome icon and moving over the body previews chrome (red 200/255) while
		// factor 0 stays mat_white. Moving off restores red 1, and releasing over empty space
		// sends the icon home to 56 712 within 0.6 s. A full drag then applies mat_chrome to
		// factor 0.
		game.Run("down 79 735", "move 300 500", "move 510 320");
		Assert.Equal(200 / 255f, body.color.r, 3);
		Assert.Equal("mat_white", Factor(slot, 0).name);
		game.Run("move 900 600");
		Assert.Equal(1f, body.color.r, 3);
		game.Run("up 900 600", "wait 0.6");
		Assert.Contains("mat_chrome 56 712 47 47", game.Screen());
		game.Run("drag 79 735 510 320", "wait 0.6");
		Assert.Equal("mat_chrome", Factor(slot, 0).name);
		Assert.Equal(200 / 255f, body.color.r, 3);
		Assert.Contains("mat_chrome 56 712 47 47", game.Screen());
	}

	[Fact]
	public void TheDirtScratchAndStickerTabsBlendTheChosenAssetAndMoveTheirCursor()
	{
		using Game game = Enter();
		// On each of the second, third and fourth tabs, taps the first icon at 79 735. The blend
		// object's material takes dirt01, scratch01 and sticker01, the body's _Diffuse is the
		// scene's blend texture, and the sticker cursor ends on the tapped icon at 56 712.
		game.Run("click 124 685", "wait 0.3", "click 79 735", "click 207 685", "wait 0.3", "click 79 735", "click 290 685", "wait 0.3", "click 79 735", "wait 0.3");
		Assert.Equal("dirt01 scratch01 sticker01", Assets(game.main.p_content.p_selectedUserdata));
		Material blend = GameObject.Find("ObjBlendTexture").renderer.material;
		Assert.Equal("dirt01 scratch01 sticker01", blend.GetTexture("_Dirt").name + " " + blend.GetTexture("_Scratch").name + " " + blend.GetTexture("_Sticker").name);
		Assert.Same(game.main.p_sceneShowroom.p_texBlend, GameObject.Find("body").renderer.material.GetTexture("_Diffuse"));
		// The carriage returns are dropped and "\n" pins the end of the line, so trailing fields
		// would fail the match.
		Assert.Contains("CursorSticker 56 712 47 47\n", game.Screen().Replace("\r", ""));
	}

	[Fact]
	public void WhiteAndPresetResetTheSlotAndTappingASlotAppliesIt()
	{
		using Game game = Enter();
		PLContent kit = game.main.p_content;
		// Preset at 37 412 fills slot 0 with DirtNone scratch01 sticker01 and a chrome body.
		game.Run("click 37 412", "wait 0.3");
		PLUserdata first = kit.p_selectedUserdata;
		Assert.Equal("DirtNone scratch01 sticker01", Assets(first));
		Assert.Equal("mat_chrome", Factor(first, 0).name);
		// The body is selected and slot 1 at 38 211 is tapped, which moves the selection and the
		// cursor to 184 and repaints the body with slot 1's white.
		game.Run("click 510 320", "click 38 211", "wait 1");
		Assert.Same(kit.p_listUserdata[1], kit.p_selectedUserdata);
		Assert.Equal(1f, GameObject.Find("body").renderer.material.color.r, 3);	// slot 1's white, not slot 0's colour of the body selected there
		Assert.Contains("CursorSlot 11 184", game.Screen());
		// Back on slot 0, white at 37 348 resets its assets to None and factor 0 to mat_white.
		game.Run("click 38 147", "wait 0.3", "click 37 348", "wait 0.3");
		Assert.Equal("DirtNone ScratchNone StickerNone", Assets(first));
		Assert.Equal("mat_white", Factor(first, 0).name);
		Assert.Equal(1f, GameObject.Find("body").renderer.material.color.r, 3);
	}

	[Fact]
	public void LeavingSavesTheSlotsAndTheModelPictureWhichInformationShowsAndComingBackRestoresThem()
	{
		using Game game = Enter();
		// Slot 0 gets chrome on the body. Slot 1 gets the preset and then dirt01 from the dirt
		// tab. Leaving for the shelf saves three Userdata elements, counted as the split pieces
		// minus one, plus a model picture that Information shows 512 wide.
		game.Run("drag 79 735 510 320", "click 38 211", "wait 0.3", "click 37 412", "click 124 685", "wait 0.3", "click 79 735", "wait 0.3", "click 43 42", "wait 2");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.Equal(3, game.Read("Sample01_Userdata.xml").Split("<Userdata>").Length - 1);
		Assert.True(File.Exists(Path.Combine(game.dir, "Sample01_Model.png")));
		game.Run("click 210 170", "wait 3");
		Assert.Equal(512, game.main.p_sceneInformation.p_objects[8].renderer.material.mainTexture.width);
		game.Run("click 169 38", "wait 3");
		PLContent kit = game.main.p_content;
		PLUserdata first = (PLUserdata)kit.p_listUserdata[0], second = (PLUserdata)kit.p_listUserdata[1];
		// After re-entry slot 0 keeps chrome on factor 0 and white on factor 1 with no assets.
		// Slot 1 reads dirt01 scratch01 sticker01 with chrome on factor 3.
		Assert.Equal("mat_chrome mat_white", Factor(first, 0).name + " " + Factor(first, 1).name);
		Assert.Equal("DirtNone ScratchNone StickerNone", Assets(first));
		Assert.Equal("dirt01 scratch01 sticker01", Assets(second));
		Assert.Equal("mat_chrome", Factor(second, 3).name);
	}

	[Fact]
	public void RestartAsksFirstThenResetsTheKitAndShowsTheShelfWhileWorkbenchAndCollectionLeave()
	{
		using Game game = Enter();
		// An assembly file is written so that the reset can be seen deleting it.
		File.WriteAllText(Path.Combine(game.dir, "Sample01_Assemble.xml"), "<Data/>");
		// Cancel keeps the Showroom and the complete flag. OK returns to the shelf, clears the
		// flag, deletes the file and writes Complete="No".
		game.Run("click 994 38", "wait 0.3", "click 612 439", "wait 1");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);
		Assert.True(game.main.p_content.p_completeAssemble);
		game.Run("click 994 38", "wait 0.3", "click 412 439", "wait 1.5");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.False(game.main.p_content.p_completeAssemble);
		Assert.False(File.Exists(Path.Combine(game.dir, "Sample01_Assemble.xml")));
		Assert.Contains("Complete=\"No\"", game.Read("contents.xml"));
		Enter(game).Run("click 105 42", "wait 1.2");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);		// its Workbench button is dimmed
	}

	[Fact]
	public void WithoutASavedFileTheThreeSlotsAreWhiteAndABrokenFileGivesThreeWhiteSlotsAgain()
	{
		using Game game = Enter();
		// With no saved file there are three slots, each with six factors, all mat_white and with
		// no assets.
		foreach (PLUserdata slot in game.main.p_content.p_listUserdata)
		{
			Assert.Equal("DirtNone ScratchNone StickerNone", Assets(slot));
			Assert.Equal(6, slot.listFactor.length);
			foreach (PLMeshMaterialFactor factor in slot.listFactor)
				Assert.Equal("mat_white", factor.name);
		}
		game.Run("click 43 42", "wait 2");
		// The saved file is switched to chrome and cut to 900 characters. Re-entry rejects it and
		// falls back to three white slots, so no part of the broken file is applied.
		File.WriteAllText(Path.Combine(game.dir, "Sample01_Userdata.xml"), game.Read("Sample01_Userdata.xml").Replace("mat_white", "mat_chrome").Substring(0, 900));
		Enter(game);
		Assert.Equal(3, game.main.p_content.p_listUserdata.length);
		Assert.Equal("mat_white", Factor(game.main.p_content.p_selectedUserdata, 0).name);
	}

	[Fact]
	public void TheSavedTurnAndReflectionsComeBackAndTheModelIsCentredAgain()
	{
		using Game game = Enter();
		// Applies chrome and turns the model before leaving, so both are saved.
		game.Run("drag 79 735 510 320", "drag 550 300 650 300", "wait 0.3");
		Quaternion turned = game.main.p_content.p_objectModel.transform.rotation;
		game.Run("click 43 42", "wait 2");
		// The saved Mesh_Position x is moved to 3, yet after re-entry the model sits at x 0. The
		// rotation comes back while the position does not.
		File.WriteAllText(Path.Combine(game.dir, "Sample01_Userdata.xml"), game.Read("Sample01_Userdata.xml").Replace("<Mesh_Position x=\"0.0000\"", "<Mesh_Position x=\"3.0000\""));
		Enter(game);
		PLSceneShowroom showroom = game.main.p_sceneShowroom;
		PLUserdata first = game.main.p_content.p_selectedUserdata;
		Assert.True(Same(turned, game.main.p_content.p_objectModel.transform.rotation));
		Assert.Equal(0f, game.main.p_content.p_objectModel.transform.position.x, 3);
		// The chrome factor takes the first environment texture and the white factor
		// p_texBlendNone as its reflection.
		Assert.Same(showroom.p_texMaterialEnv[0], Factor(first, 0).texRefl);
		Assert.Same(showroom.p_texBlendNone, Factor(first, 1).texRefl);
	}
}
