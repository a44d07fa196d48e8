/*
 * Drives the game through a kit's Information page and checks what the page shows and where its
 * buttons lead. Each test starts a Game either on the default folder content or through Kit, which
 * writes contents.xml and a saved assembly file before the game starts. Open taps the shelf and
 * waits for the scene to switch. Assertions then read state straight from main: the current scene,
 * the kit's runner count and progress, object layers, material colours and texture names. They
 * also read the GUI text from Screen, with wait steps letting fades and animations run before each
 * check.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class InformationTests
{
	// runner buttons 1 and 2, the instruction page, try-again, OK / Cancel of the popup
	const string Runner1 = "click 72 596", Runner2 = "click 174 596", Instruction = "click 324 315", TryAgain = "click 920 630";

	// a working folder whose contents.xml holds Sample01 with these attributes ( and, in progress, a saved assembly )
	static Game Kit(string attributes)
	{
		// The folder is made here rather than by Game so that both files exist before
		// Program.Start reads them; Game then keeps this folder as its dir. The attributes are
		// spliced into the Content element, so the caller sets CountOfRunner, Complete and
		// Progress, e.g. CountOfRunner="3" against a default of 2.
		string dir = Directory.CreateTempSubdirectory("plapp").FullName;
		File.WriteAllText(Path.Combine(dir, "contents.xml"), "<Contents><Content Id=\"sample01\" Name=\"Sample01\" CountOfRunnerDefault=\"2\" Purchased=\"No\" " + attributes + " /></Contents>");
		// A saved assembly exists from the start so the try-again tests can see OK delete it and
		// Cancel keep it.
		File.WriteAllText(Path.Combine(dir, "Sample01_Assemble.xml"), "<Content/>");
		return new Game("editor", dir);
	}

	// tap the first kit on the shelf; back when its Information page has begun
	static PLSceneInformation Open(Game game)
	{
		// The two-second wait lets the shelf come up before the tap on the first kit at 200 170.
		game.Run("wait 2", "click 200 170");
		// Polls in 0.1 s steps for at most 50 steps, about 5 s of game time, and returns the
		// Information scene even if it never became current, so a failure shows up in the
		// assertions rather than as a hang.
		for (int i = 0; i < 50 && game.main.p_scene != game.main.p_sceneInformation; i++)
			game.Run("wait 0.1");
		return game.main.p_sceneInformation;
	}

	static float Alpha(PLSceneInformation info, int index)
	{
		// 0 means fully transparent and 1 fully shown, so the fade of each page object can be
		// checked by index.
		return info.p_objects[index].renderer.material.color.a;
	}

	static float CameraX(Game game)
	{
		return game.main.p_camRunner.transform.position.x;
	}

	static float RunnerX(Game game, int index)
	{
		// A runner's x is compared with the runner camera's x to check that the camera has centred
		// on the selected runner.
		return ((PLRunner)game.main.p_content.p_listRunner[index]).@object.transform.position.x;
	}

	[Fact]
	public void FromTheCollectionTheFramePlaysItsIntroAndFadesInStepByStep()
	{
		using Game game = new Game();
		PLSceneInformation info = Open(game);
		// At 0.3 s the intro animation is playing but still at normalized time 0 and object 0 is
		// transparent. After 2.8 s in all, objects 0, 4 and 9 are opaque while 22 stays hidden.
		game.Run("wait 0.3");
		Animation anim = info.p_objectInformation.animation;
		Assert.True(anim.isPlaying);
		Assert.Equal(0f, anim[anim.clip.name].normalizedTime);
		Assert.Equal(0f, Alpha(info, 0));		// the sticker comes after 0.8 s
		game.Run("wait 2.5");
		Assert.Equal(1f, Alpha(info, 0));
		Assert.Equal(1f, Alpha(info, 4));
		Assert.Equal(0f, Alpha(info, 22));
		Assert.Equal(1f, Alpha(info, 9));
	}

	[Fact]
	public void TapAnotherRunnerSwitchesTheInstructionPageToIt()
	{
		using Game game = new Game();
		PLSceneInformation info = Open(game);
		// The index is zero-based, so Runner2 gives 1. Object 4's _SubTex becomes index02 and
		// object 9 turns white. Going back to runner 1 dims object 9 to red 0.6, and the scene
		// stays Information, so one tap on an unselected runner only selects it.
		game.Run("wait 3", Runner2, "wait 0.5");
		Assert.Equal(1, info.p_selectedRunnerIndex);
		Assert.Equal("index02", info.p_objects[4].renderer.material.GetTexture("_SubTex").name);
		Assert.Equal(Color.white, info.p_objects[9].renderer.material.color);
		game.Run(Runner1, "wait 0.5");
		Assert.Equal("index01", info.p_objects[4].renderer.material.GetTexture("_SubTex").name);
		Assert.Equal(0.6f, info.p_objects[9].renderer.material.color.r, 3);
		Assert.Same(game.main.p_sceneInformation, game.main.p_scene);
	}

	[Fact]
	public void TapTheInstructionHidesItAndTapAgainShowsIt()
	{
		using Game game = new Game();
		PLSceneInformation info = Open(game);
		// The instruction tap toggles the page: object 4 hides and 22 shows, then a second tap
		// swaps them back.
		game.Run("wait 3", Instruction, "wait 0.5");
		Assert.Equal(0f, Alpha(info, 4));
		Assert.Equal(1f, Alpha(info, 22));
		game.Run(Instruction, "wait 0.5");
		Assert.Equal(1f, Alpha(info, 4));
		Assert.Equal(0f, Alpha(info, 22));
	}

	[Fact]
	public void TryAgainWithOKResetsTheRunnersAndDeletesTheSavedAssembly()
	{
		using Game game = Kit("CountOfRunner=\"3\" Complete=\"No\" Progress=\"Yes\"");
		PLSceneInformation info = Open(game);
		game.Run("wait 3");
		// With three runners against a default of two and Progress="Yes", try-again is live and
		// object 10 sits on the UI layer. After OK it drops to layer 0 and the button shows its
		// disabled texture.
		Assert.Equal(LayerMask.NameToLayer("UI"), info.p_objects[10].layer);
		game.Run(TryAgain, "wait 0.5");
		Assert.Contains("GUI button \"OK\"", game.Screen());
		// OK at 412 439 deletes the assembly file, returns the runner count to
		// CountOfRunnerDefault 2, clears progress and rewrites contents.xml with Progress="No".
		game.Run("click 412 439", "wait 2");
		Assert.False(File.Exists(Path.Combine(game.dir, "Sample01_Assemble.xml")));
		Assert.Equal(2, game.main.p_content.p_countOfRunner);
		Assert.False(game.main.p_content.p_progress);
		Assert.Contains("Progress=\"No\"", game.Read("contents.xml"));
		Assert.Equal(0, info.p_objects[10].layer);
		Assert.Equal("button_tryagain_disable", info.p_objects[1].renderer.material.mainTexture.name);
	}

	[Fact]
	public void TryAgainWithCancelChangesNothing()
	{
		using Game game = Kit("CountOfRunner=\"3\" Complete=\"No\" Progress=\"Yes\"");
		PLSceneInformation info = Open(game);
		// Cancel at 612 439 leaves the file, the count of 3, the progress flag and the enabled
		// button texture as they were.
		game.Run("wait 3", TryAgain, "wait 0.5", "click 612 439", "wait 2");
		Assert.True(File.Exists(Path.Combine(game.dir, "Sample01_Assemble.xml")));
		Assert.Equal(3, game.main.p_content.p_countOfRunner);
		Assert.True(game.main.p_content.p_progress);
		Assert.Equal("button_tryagain_af", info.p_objects[1].renderer.material.mainTexture.name);
	}

	[Fact]
	public void TryAgainIsDisabledForANewKit()
	{
		using Game game = new Game();
		PLSceneInformation info = Open(game);
		// A new kit has no progress, so the tap only finds the disabled button and no popup
		// appears.
		game.Run("wait 3", TryAgain, "wait 0.5");
		Assert.Equal("button_tryagain_disable", info.p_objects[1].renderer.material.mainTexture.name);
		Assert.DoesNotContain("\"OK\"", game.Screen());
	}

	[Fact]
	public void TapTheSelectedRunnerEntersTheWorkbenchWithItAndItsButtons()
	{
		using Game game = new Game();
		Open(game);
		// The first Runner2 tap selects runner 2, and the second, on the runner already selected,
		// enters the Workbench with it. The camera x must match runner 1's x to three decimals.
		game.Run("wait 3", Runner2, "wait 0.5", Runner2, "wait 3");
		PLContent content = game.main.p_content;
		Assert.Same(game.main.p_sceneWorkbench, game.main.p_scene);
		Assert.Equal(1, content.p_selectedRunner.index);
		Assert.Equal(RunnerX(game, 1), CameraX(game), 3);
		// the runners were loaded once: each runner is the one under the kit's runners object
		Assert.Same(content.p_objectMaster, content.p_selectedRunner.@object.transform.parent.gameObject);
		Assert.Same(content.p_objectMaster, GameObject.Find("runners"));
		Assert.Equal(0, game.main.p_sceneWorkbench.p_objects[19].layer);		// runner12 hidden
		Assert.Contains("GUI button button_reset_bf 970 14", game.Screen());
	}

	[Fact]
	public void TheWorkbenchButtonEntersWithTheFirstRunnerWhenNoneIsChosen()
	{
		using Game game = new Game();
		Open(game);
		// The Workbench button at 105 41 is tapped with no runner tapped beforehand, giving index
		// 0 and the R01 camera.
		game.Run("wait 3", "click 105 41", "wait 3");
		Assert.Same(game.main.p_sceneWorkbench, game.main.p_scene);
		Assert.Equal(0, game.main.p_content.p_selectedRunner.index);
		Assert.Contains("CameraRunner R01 ", game.Screen());
	}

	[Fact]
	public void ASecondKitOpenedFromTheShelfAfterTheWorkbenchStartsOnItsFirstRunner()
	{
		using Game game = new Game();
		Open(game);
		// Selects runner 2, enters the Workbench, goes back to the shelf, opens the kit at 500 170
		// and enters its Workbench. The new kit, Mini01, starts on R01, so the first kit's
		// selection does not carry over.
		game.Run("wait 3", Runner2, "wait 0.5", "click 105 41", "wait 5", "click 43 42", "wait 3", "click 500 170", "wait 5", "click 105 41", "wait 5");
		Assert.Same(game.main.p_sceneWorkbench, game.main.p_scene);
		Assert.Equal("Mini01", game.main.p_content.p_name);
		Assert.Contains("CameraRunner R01 ", game.Screen());
	}

	[Fact]
	public void ACompleteKitShowsOnlyTheModelThumbnailWhichOpensTheShowroom()
	{
		using Game game = Kit("CountOfRunner=\"2\" Complete=\"Yes\" Progress=\"No\"");
		PLSceneInformation info = Open(game);
		game.Run("wait 3");
		// For a complete kit the intro jumps straight to its end at normalized time 1, and the
		// runner objects 9 to 19 sit on layer 0. Object 8 keeps its default texture because this
		// folder holds no saved model picture.
		Assert.False(info.p_gotoWorkbench);
		Assert.Equal(1f, info.p_objectInformation.animation[info.p_objectInformation.animation.clip.name].normalizedTime);
		for (int i = 9; i < 20; i++)
			Assert.Equal(0, info.p_objects[i].layer);
		Assert.Equal("default", info.p_objects[8].renderer.material.mainTexture.name);
		game.Run(Runner1, "wait 2");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);
	}

	[Fact]
	public void TheShowroomButtonOpensTheShowroomForACompleteKit()
	{
		using Game game = Kit("CountOfRunner=\"2\" Complete=\"Yes\" Progress=\"No\"");
		Open(game);
		game.Run("wait 3", "click 169 38", "wait 2");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);
	}

	[Fact]
	public void TheCollectionButtonGoesBackToTheShelf()
	{
		using Game game = new Game();
		Open(game);
		// Leaving for the shelf drops p_objectInformation, and the shelf again lists Box_Sample01
		// with its rectangle.
		game.Run("wait 3", "click 43 42", "wait 2");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.Null(game.main.p_sceneInformation.p_objectInformation);
		Assert.Contains("Box_Sample01 113 109 200 129", game.Screen());
	}

	[Fact]
	public void TheRunnerButtonsMoveToTheNextAndPreviousRunner()
	{
		using Game game = new Game();
		Open(game);
		// Two Runner1 taps enter the Workbench on runner 0, where the left-runner image shows. The
		// right button at 571 42 moves selection and camera to runner 1, and 509 42 brings them
		// back to runner 0.
		game.Run("wait 3", Runner1, "wait 0.5", Runner1, "wait 3");
		Assert.Contains("GUI image button_runner_left_bf 481 14", game.Screen());
		game.Run("click 571 42", "wait 1");
		Assert.Equal(1, game.main.p_content.p_selectedRunner.index);
		Assert.Equal(RunnerX(game, 1), CameraX(game), 3);
		Assert.Contains("GUI image button_runner_right_bf 543 14", game.Screen());
		game.Run("click 509 42", "wait 1");
		Assert.Equal(0, game.main.p_content.p_selectedRunner.index);
		Assert.Equal(RunnerX(game, 0), CameraX(game), 3);
	}

	[Fact]
	public void ASwipeScrollsOnWithInertiaAndSnapsToTheNearestRunner()
	{
		using Game game = new Game();
		Open(game);
		// A 150-pixel drag to the left in 0.2 s keeps the camera moving after release. Three
		// seconds later it has settled on runner 1 exactly.
		game.Run("wait 3", Runner1, "wait 0.5", Runner1, "wait 3", "drag 600 400 450 400 0.2");
		float released = CameraX(game);
		game.Run("wait 0.1");
		Assert.NotEqual(released, CameraX(game));
		game.Run("wait 3");
		Assert.Equal(1, game.main.p_content.p_selectedRunner.index);
		Assert.Equal(RunnerX(game, 1), CameraX(game), 3);
		// a short slow drag snaps back to the runner it started on
		game.Run("drag 500 400 540 400 1", "wait 3");
		Assert.Equal(1, game.main.p_content.p_selectedRunner.index);
		Assert.Equal(RunnerX(game, 1), CameraX(game), 3);
	}
}
