/*
 * Drives the game through scripted input lines and checks the Workbench's assembly rules on the
 * sample kit: which points show, how links are made, marked doubtful and removed, how the lever
 * judges a step, and where a finished sub-assembly and the goal end up. Each test starts a new
 * Game and walks it to the slot view with the shared step strings. It then finds objects by name
 * and turns their screen positions into click and drag lines through At, so each gesture follows
 * wherever the camera drew the object. Results are read back through game.main's content and scene
 * objects and through game.Screen().
 */
using System;
using UnityEngine;
using Xunit;

// The Workbench's slot view on the sample kit: P01 = R01A001 (A) + R01A002 (B), order 1, right join J1_0-J1_1 and
// J2_0-J2_1; the goal P02 = P01 + R02A001 (C) by J3_0-J3_1, order 0.
public class AssemblyTests
{
	const string Enter = "wait 3|click 200 170|wait 5|click 105 41|wait 5";	// shelf -> Information -> Workbench
	/// <summary>
	/// Drags the pieces at 320 282 and 704 282 onto 91 718, the same point OpenSlot then taps to
	/// open the filled slot.
	/// </summary>
	const string FillSlot = "click 320 282|wait 1.5|drag 320 282 91 718 0.5|wait 1.5|drag 704 282 91 718 0.5|wait 1.5";
	/// <summary>
	/// Pulls the lever up from 81 656 to 81 300 over one second, then waits for the step to be
	/// judged; the lever test presses and releases at the same start point by hand.
	/// </summary>
	const string Lever = "drag 81 656 81 300 1|wait 4";

	/// <summary>
	/// Each string is split at '|' into input lines and run in order on the same Game; returning
	/// the game lets calls nest, as in Tap(OpenSlot(new Game()), ...).
	/// </summary>
	static Game Play(Game game, params string[] steps)
	{
		foreach (string step in steps)
			game.Run(step.Split('|'));
		return game;
	}

	// the kit's parts opened in the slot view
	static Game OpenSlot(Game game)
	{
		// Tapping the filled slot opens the view in which the first test finds status VIEWSLOT |
		// VIEWENABLE and P01 selected.
		return Play(game, Enter, FillSlot, "click 91 718|wait 3");
	}

	// where the player sees an object: "x y" from the top-left
	static string At(Game game, string name)
	{
		GameObject obj = GameObject.Find(name);
		// Each object is drawn by the camera that renders its layer, so its screen point must come
		// from that camera.
		Camera cam = game.main.FindCameraByLayer(obj.layer);
		// Uses the middle of what is drawn when the object has a renderer, and its transform
		// position when it has none.
		Vector3 p = cam.WorldToScreenPoint(obj.renderer != null ? obj.renderer.bounds.center : obj.transform.position);
		// Unity's screen y grows upwards from the bottom while the input lines count from the top,
		// so y is flipped: on a 768-high screen a point at y 300 becomes 468.
		return Math.Round(p.x) + " " + Math.Round(Screen.height - p.y);
	}

	static string Link(Game game, string point0, string point1)
	{
		// Point shapes are named SHAPE_ plus the point name; the one-second wait lets the link
		// settle before the next step.
		return "drag " + At(game, "SHAPE_" + point0) + " " + At(game, "SHAPE_" + point1) + " 0.5|wait 1";
	}

	static Game Tap(Game game, string name) { return Play(game, "click " + At(game, name) + "|wait 1"); }
	static PLParts Parts(Game game, string id) { return game.main.p_content.FindPartsByName(id); }
	/// <summary>
	/// Ids starting with R01 are looked up in the sub-assembly P01 and all others in the goal P02,
	/// following the kit layout in the class comment.
	/// </summary>
	static PLPart Part(Game game, string id) { return game.main.p_content.FindPartByName(Parts(game, id.StartsWith("R01") ? "P01" : "P02"), id); }
	/// <summary>
	/// A link is found by its first point, so LinkOf on J1_1 gives the same join seen from the
	/// other end.
	/// </summary>
	static PLLink LinkOf(Game game, string point) { return game.main.p_sceneWorkbench.FindLinkByPoint0(GameObject.Find(point)); }
	/// <summary>
	/// A point's visibility is read as the alpha of its material colour.
	/// </summary>
	static float Alpha(string name) { return GameObject.Find(name).renderer.material.color.a; }

	[Fact]
	public void TappingAFullSlotSpreadsItsPartsAndATappedPartShowsItsFreePoints()
	{
		using Game game = OpenSlot(new Game());
		// Opening a filled slot puts the Workbench in slot view and selects the sub-assembly P01
		// as the parts being built.
		Assert.Equal(PL_WORKBENCHSTATUS.VIEWSLOT | PL_WORKBENCHSTATUS.VIEWENABLE, game.main.p_sceneWorkbench.p_status);
		Assert.Same(Parts(game, "P01"), game.main.p_content.p_selectedParts);
		// Screen lines begin with the camera that draws them, so both parts are checked under the
		// runner camera.
		Assert.Contains("CameraRunner R01A001 ", game.Screen());
		Assert.Contains("CameraRunner R01A002 ", game.Screen());
		// No point shows before a part is tapped; tapping R01A001 shows J1_0 and J2_0 but not
		// their mate J1_1.
		Assert.Equal(0, Alpha("SHAPE_J1_0"));
		Tap(game, "R01A001");
		Assert.Same(Part(game, "R01A001"), game.main.p_content.p_selectedPart);
		Assert.Equal(1, Alpha("SHAPE_J1_0"));
		Assert.Equal(1, Alpha("SHAPE_J2_0"));
		Assert.Equal(0, Alpha("SHAPE_J1_1"));
	}

	[Fact]
	public void DraggingAPartMovesItAndPushesThePartInTheWayAside()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// Both positions are taken before the drag so it can be measured: the dragged part must go
		// more than 2 units right, and the part in its way must have moved at all.
		Vector3 a = Part(game, "R01A001").@object.transform.position, b = Part(game, "R01A002").@object.transform.position;
		Play(game, "drag " + At(game, "R01A001") + " " + At(game, "R01A002") + " 0.5|wait 1");
		Assert.True(Part(game, "R01A001").@object.transform.position.x > a.x + 2);
		Assert.NotEqual(b, Part(game, "R01A002").@object.transform.position);
	}

	[Fact]
	public void DraggingAPointOntoItsMateLinksThemReleasedElsewhereNothingIsLinked()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// Releasing the dragged point at 900 650, away from its mate, leaves J1_0 unlinked.
		Play(game, "drag " + At(game, "SHAPE_J1_0") + " 900 650 0.5|wait 1");
		Assert.Null(LinkOf(game, "J1_0").point1);
		Play(game, Link(game, "J1_0", "J1_1"));
		// A made link is recorded on both points, each naming the other as point1.
		Assert.Equal("J1_1", LinkOf(game, "J1_0").point1.name);
		Assert.Equal("J1_0", LinkOf(game, "J1_1").point1.name);
		Assert.Equal(1, ((PLAssemble)Parts(game, "P01").listAssemble[0]).countOfLink);
		// With only one of the step's two joins linked, no lever is shown.
		Assert.DoesNotContain("LeverBody", game.Screen());
	}

	[Fact]
	public void TappingALinkMakesItDoubtfulTappingAgainOrDoubleTappingRemovesIt()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		Play(game, Link(game, "J1_0", "J1_1"));
		// One tap on a linked point marks the link weak at both ends; a tap at 900 650, on no
		// point, clears that.
		Tap(game, "SHAPE_J1_0");
		Assert.True(LinkOf(game, "J1_0").weak && LinkOf(game, "J1_1").weak);
		Play(game, "click 900 650|wait 1");
		Assert.False(LinkOf(game, "J1_0").weak);
		// Two taps in a row on a linked point remove the link from both ends.
		Tap(game, "SHAPE_J1_0");
		Tap(game, "SHAPE_J1_0");
		Assert.Null(LinkOf(game, "J1_0").point1);
		Assert.Null(LinkOf(game, "J1_1").point1);
		Play(game, Link(game, "J1_0", "J1_1"));
		Assert.NotNull(LinkOf(game, "J1_0").point1);
		// A right click on either end removes the link too, here from the J1_1 side.
		Play(game, "rclick " + At(game, "SHAPE_J1_1") + "|wait 1");
		Assert.Null(LinkOf(game, "J1_0").point1);
		Assert.Equal(2, ((PLAssemble)Parts(game, "P01").listAssemble[0]).countOfLink);
	}

	[Fact]
	public void TheLeverComesWithTheLastLinkOfAStepAndLetGoEarlyGoesBackWithTheParts()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		Play(game, Link(game, "J1_0", "J1_1"), Link(game, "J2_0", "J2_1"));
		// Linking both joins of the step brings the lever in, drawn by the UI camera.
		Assert.Contains("CameraRunnerUI LeverBody 38 351 86 329\n", game.Screen());
		Vector3 a = Part(game, "R01A001").@object.transform.position;
		// Pressing the lever and moving it partway without letting go already moves the parts.
		Play(game, "down 81 656|move 81 600|move 81 500|wait 0.5");
		Assert.NotEqual(a, Part(game, "R01A001").@object.transform.position);
		// Letting go at 500, short of the 300 that Lever pulls to, brings the switch back and
		// returns the part to within 0.01 of where it started, with the step not done.
		Play(game, "up 81 500|wait 1");
		Assert.Contains("CameraRunnerUI switch 48 615 66 83\n", game.Screen());
		Assert.True((a - Part(game, "R01A001").@object.transform.position).magnitude < 0.01f);
		Assert.False(Parts(game, "P01").complete);
	}

	[Fact]
	public void AWrongJoinIsRejectedAndItsFalseLinksAreDropped()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// The two points are linked to the wrong mates, crossing J1 and J2, yet the lever still
		// appears once both links exist.
		Play(game, Link(game, "J1_0", "J2_1"), Link(game, "J2_0", "J1_1"));
		Assert.Contains("LeverBody", game.Screen());
		// Pulling the lever on wrong pairs leaves P01 incomplete, unlinks all four points, hides
		// the lever and leaves the slot view open.
		Play(game, Lever);
		Assert.False(Parts(game, "P01").complete);
		foreach (string point in new[] { "J1_0", "J2_0", "J1_1", "J2_1" })
			Assert.Null(LinkOf(game, point).point1);
		Assert.Equal(2, ((PLAssemble)Parts(game, "P01").listAssemble[0]).countOfLink);
		Assert.DoesNotContain("LeverBody", game.Screen());
		Assert.Equal(PL_WORKBENCHSTATUS.VIEWSLOT | PL_WORKBENCHSTATUS.VIEWENABLE, game.main.p_sceneWorkbench.p_status);
	}

	[Fact]
	public void ARightJoinAssemblesTheSubAssemblyWhichGoesBackIntoTheGoalsSlot()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// Both right links and a full lever pull finish the first step.
		Play(game, Link(game, "J1_0", "J1_1"), Link(game, "J2_0", "J2_1"), Lever);
		PLParts p01 = Parts(game, "P01");
		Assert.True(p01.complete);
		// a step of order 1 puts both factors under the sub-assembly's own object
		Assert.Same(p01.assembledPart.@object.transform, Part(game, "R01A001").@object.transform.parent);
		Assert.Same(p01.assembledPart.@object.transform, Part(game, "R01A002").@object.transform.parent);
		// The sub-assembly then goes into the single slot left, which holds the goal P02 and is
		// marked interim, with P01's assembled part first; the Workbench returns to the runner
		// view.
		Assert.Equal(1, game.main.p_content.p_listSlot.length);
		PLSlot slot = (PLSlot)game.main.p_content.p_listSlot[0];
		Assert.Same(Parts(game, "P02"), slot.parts);
		Assert.True(slot.interim);
		Assert.Same(p01.assembledPart, slot.listPart[0]);
		Assert.Equal(PL_WORKBENCHSTATUS.VIEWRUNNER | PL_WORKBENCHSTATUS.VIEWENABLE, game.main.p_sceneWorkbench.p_status);
	}

	[Fact]
	public void TheGoalsJoinCompletesTheKitSavesItAndOpensTheShowroom()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// After the first step, click 571 42 (the tap the last test also makes) leads on, the
		// piece at 511 320 is dragged into the slot, and the slot is opened as before.
		Play(game, Link(game, "J1_0", "J1_1"), Link(game, "J2_0", "J2_1"), Lever, "click 571 42|wait 1.5|drag 511 320 91 718 0.5|wait 1.5|click 91 718|wait 3");
		// Tapping a part of the finished sub-assembly selects its assembled part, not the single
		// part.
		Tap(game, "R01A002");
		PLPart p01 = Parts(game, "P01").assembledPart;
		Assert.Same(p01, game.main.p_content.p_selectedPart);
		// the sub-assembly moves as one: its parts keep their places in it
		Transform a = Part(game, "R01A001").@object.transform, b = Part(game, "R01A002").@object.transform;
		// Local positions are compared because the drag moves the sub-assembly's own object while
		// its parts keep their places inside it.
		Vector3 a0 = a.localPosition, b0 = b.localPosition, p0 = p01.@object.transform.position;
		Play(game, "drag " + At(game, "R01A002") + " 330 520 0.5|wait 1");
		Assert.NotEqual(p0, p01.@object.transform.position);
		Assert.Equal(a0, a.localPosition);
		Assert.Equal(b0, b.localPosition);
		PLPart c = Part(game, "R02A001");
		// The pull waits only one second, enough for the goal's step to be judged; the further 4 s
		// wait lets the scene change to the Showroom.
		Play(game, Link(game, "J3_0", "J3_1"), "drag 81 656 81 300 1|wait 1");
		// a step of order 0 puts factor 1 under factor 0
		Assert.Same(p01.@object.transform, c.@object.transform.parent);
		Assert.True(game.main.p_content.p_goalParts.complete);
		Play(game, "wait 4");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);
		// After the goal is done, the saved contents.xml marks the kit complete.
		Assert.Contains("Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"Yes\"", game.Read("contents.xml"));
	}

	[Fact]
	public void TheZoomButtonsZoomInAndOutARightClickResetsAndThePointsKeepTheirSize()
	{
		using Game game = OpenSlot(new Game());
		Camera cam = game.main.p_camRunner;
		// 50 264 zooms in by 0.2 from the largest orthographic size; two taps on 50 334 then zoom
		// out by 0.4, to 0.2 past s_camOrthoSizeMax.
		Play(game, "click 50 264|wait 0.5");
		Assert.Equal(PLScene.s_camOrthoSizeMax - 0.2f, cam.orthographicSize, 3);
		Play(game, "click 50 334|wait 0.5|click 50 334|wait 0.5");
		Assert.Equal(PLScene.s_camOrthoSizeMax + 0.2f, cam.orthographicSize, 3);
		// The point shape keeps a 70 by 70 screen size at this zoom; the pattern accepts any
		// position.
		Assert.Matches("SHAPE_J1_0 [0-9]+ [0-9]+ 70 70", game.Screen());
		Play(game, "rclick 900 650|wait 1");
		Assert.Equal(PLScene.s_camOrthoSizeMax, cam.orthographicSize, 3);
		// After a zoom in, 50 404 brings the size back to s_camOrthoSizeMax, as the right click
		// did.
		Play(game, "click 50 264|wait 0.5|click 50 404|wait 1");
		Assert.Equal(PLScene.s_camOrthoSizeMax, cam.orthographicSize, 3);
	}

	[Fact]
	public void APinchZoomsTheSlotViewOnADevice()
	{
		using Game game = OpenSlot(new Game("iphone"));
		Play(game, "pinch 850 550 100 0.5|wait 0.5");
		// On the iphone platform a pinch shrinks the orthographic size by more than 0.5, and the
		// points stay 70 by 70.
		Assert.True(game.main.p_camRunner.orthographicSize < PLScene.s_camOrthoSizeMax - 0.5f);
		Assert.Matches("SHAPE_J1_0 [0-9]+ [0-9]+ 70 70", game.Screen());
	}

	[Fact]
	public void ADraggedPointTakesTheColourOfItsOwnLinkNotOfTheLastPointLookedAt()
	{
		using Game game = Tap(OpenSlot(new Game()), "R01A001");
		// J2_1's link is given type 3; J1_0 is then dragged without release, and the drag marker
		// must still take the red of s_colorStrong[0], the colour the test expects for J1_0's own
		// link.
		LinkOf(game, "J2_1").type = 3;
		Play(game, "down " + At(game, "SHAPE_J1_0") + "|move 800 650|move 900 650");
		Assert.Equal(PLSceneWorkbench.s_colorStrong[0].r, GameObject.Find("assemPointDrag").renderer.material.color.r);
	}

	[Fact]
	public void TheRunnerArrowsGiveTheSelectedPartsOfARunnerLeftTheUnfocusedSpecular()
	{
		using Game game = Play(new Game(), Enter, "click 320 282|wait 1.5|click 571 42|wait 1.5");
		// Opening the runner and tapping 571 42 without filling a slot leaves R01A001's material
		// with the unfocused-runner specular colour.
		Assert.Equal(PLRunner.SPECULAR_UNFOCUSEDRUNNER, Part(game, "R01A001").@object.renderer.material.GetColor("_SpecColor"));
	}
}
