using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Showroom's iOS and Android jobs, through the device stand-ins (what they print is read from the console).
public class DeviceTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own log.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	public DeviceTests() { Console.SetOut(log); }

	/// <summary>
	/// Restores the console saved at construction; without this, later output would go into a
	/// finished test's log.
	/// </summary>
	public void Dispose() { Console.SetOut(console); }

	// the game in a working folder whose one kit, the sample kit, is complete, under a product id of these tests only
	static Game Start(string platform)
	{
		string dir = Directory.CreateTempSubdirectory("plapp").FullName;
		File.WriteAllText(Path.Combine(dir, "contents.xml"), "<Contents><Content Id=\"devicetests.sample01\" Name=\"Sample01\" CountOfRunnerDefault=\"2\" CountOfRunner=\"2\" Complete=\"Yes\" Progress=\"No\" Purchased=\"No\" /></Contents>");
		return new Game(platform, dir);
	}

	// the tapped kit opens Information, whose Showroom button opens the Showroom
	static PLSceneShowroom Enter(Game game)
	{
		// The waits cover the page changes; asserting the Showroom here stops a failed walk before
		// any later check.
		game.Run("wait 3", "click 200 170", "wait 5", "click 169 38", "wait 5");
		Assert.Same(game.main.p_sceneShowroom, game.main.p_scene);
		return game.main.p_sceneShowroom;
	}

	// Android kits stay behind the purchase check: only the billing stand-in's test call passes it
	static PLSceneShowroom EnterBought(Game game)
	{
		GoogleIAB.testMarkPurchased("devicetests.sample01");
		return Enter(game);
	}

	/// <summary>
	/// Byte length of a PNG of a new texture of that size; the printed export lines give only a
	/// byte count, which is compared with this.
	/// </summary>
	static int Png(int width, int height) { return new Texture2D(width, height).EncodeToPNG().Length; }

	// a 64 x 48 PNG in the working folder, for the photo pickers to answer
	static string Photo(Game game)
	{
		string path = Path.Combine(game.dir, "photo.png");
		File.WriteAllBytes(path, new Texture2D(64, 48).EncodeToPNG());
		return path;
	}

	[Fact]
	public void TwoFingersPanAndTwistTheModel()
	{
		using Game game = Start("iphone");
		Transform model = Enter(game).p_content.p_objectModel.transform;
		Vector3 pos = model.position;
		Quaternion rot = model.rotation;
		// A 100-pixel pan along x moves the model about one unit in x and leaves y and the
		// rotation as they were.
		game.Run("pan 500 368 100 0");
		Assert.InRange(model.position.x - pos.x, 0.9f, 1.1f);
		Assert.Equal(pos.y, model.position.y, 3);
		Assert.Equal(rot, model.rotation);
		game.Run("twist 512 400 30");
		// turned 30 degrees about the view axis
		Quaternion turn = model.rotation * Quaternion.Inverse(rot);
		Assert.Equal(30.0, 2 * Math.Acos(Math.Abs(turn.w)) * 180 / Math.PI, 0);
		Assert.Equal(1f, Math.Abs(new Vector3(turn.x, turn.y, turn.z).normalized.z), 3);
	}

	[Fact]
	public void PinchZoomsTheModelCameraBetweenItsLimits()
	{
		using Game game = Start("iphone");
		Enter(game);
		Camera cam = game.main.p_camModel;
		// A point 300 pixels from the top of a 768-high screen has Unity y 468; z 6.5 is the depth
		// at which it becomes a world point.
		Vector3 at = new Vector3(700, 768 - 300, 6.5f);
		Vector3 before = cam.ScreenToWorldPoint(at);
		game.Run("pinch 700 300 150");
		// A pinch of 150 narrows the field of view to 50 degrees.
		Assert.Equal(50f, cam.fieldOfView, 1);
		// zooming in keeps the point between the fingers where it was
		Vector3 after = cam.ScreenToWorldPoint(at);
		Assert.Equal(before.x, after.x, 2);
		Assert.Equal(before.y, after.y, 2);
		// A very large pinch stops between 30 and 35 degrees, and six outward pinches of -150 stop
		// between 85 and 90.
		game.Run("pinch 512 400 900");
		Assert.InRange(cam.fieldOfView, 30f, 35f);
		game.Run("pinch 512 400 -150", "pinch 512 400 -150", "pinch 512 400 -150", "pinch 512 400 -150", "pinch 512 400 -150", "pinch 512 400 -150");
		Assert.InRange(cam.fieldOfView, 85f, 90f);
	}

	[Fact]
	public void SecondFingerCancelsAMaterialDragAndTakesBackItsPreview()
	{
		using Game game = Start("iphone");
		PLSceneShowroom showroom = Enter(game);
		GameObject body = GameObject.Find("body");
		Texture env = body.renderer.material.GetTexture("_EnvMap");
		// A drag started at 80 736 and held over the body previews the Chrome01 env map on it.
		game.Run("down 80 736", "move 300 500", "move 512 330", "move 515 330");
		Assert.Equal("Chrome01", body.renderer.material.GetTexture("_EnvMap").name);
		// A pinch during that drag cancels it: the body gets back its earlier env map and no
		// factor stays picked.
		game.Run("pinch 512 330 50", "wait 1");
		Assert.Same(env, body.renderer.material.GetTexture("_EnvMap"));
		Assert.Null(showroom.p_content.p_pickedFactor);
	}

	[Fact]
	public void IosPhotoPickerSetsTheBackgroundAndTheRemoveButtonTakesItAway()
	{
		using Game game = Start("iphone");
		Enter(game);
		GameObject bg = game.main.p_objBackground;
		// The photo path is answered before the tap at 740 40 opens the picker.
		game.Run("answer " + Photo(game), "click 740 40", "wait 1.5");
		Assert.Contains("InternalAPI iOSReguestPhoto", log.ToString());
		// The picture puts the background on the Background layer with the 64-pixel-wide texture
		// at half alpha; the tap at 675 45 returns it to layer 0.
		Assert.Equal(LayerMask.NameToLayer("Background"), bg.layer);
		Assert.Equal(64, bg.guiTexture.texture.width);
		Assert.Equal(0.5f, bg.guiTexture.color.a, 2);
		game.Run("click 675 45", "wait 1");
		Assert.Equal(0, bg.layer);
	}

	[Fact]
	public void IosExportMenuHandsTheShortcutToFacebookTwitterOrTheCameraRoll()
	{
		using Game game = Start("iphone");
		Enter(game);
		// Four answers, each before a tap on 818 40: facebook, twitter, save, and nothing.
		game.Run("answer facebook", "click 818 40", "wait 1", "answer twitter", "click 818 40", "wait 1",
			"answer save", "click 818 40", "wait 1", "answer nothing", "click 818 40", "wait 1");
		string text = log.ToString();
		// The shares get a 512 by 384 PNG and the camera roll a 1024 by 768 one; exactly three
		// byte-count lines show that the nothing answer sent none, and the export request flag is
		// cleared.
		Assert.Contains("InternalAPI iOSFacebook " + Png(512, 384) + " bytes", text);
		Assert.Contains("InternalAPI iOSTwitter " + Png(512, 384) + " bytes", text);
		Assert.Contains("InternalAPI iOSSavePhoto " + Png(1024, 768) + " bytes", text);
		Assert.Equal(3, text.Split("bytes").Length - 1);
		Assert.Equal((PL_SHOWROOMSTATUS)0, game.main.p_sceneShowroom.p_status & PL_SHOWROOMSTATUS.REQUESTEXPORT);
	}

	[Fact]
	public void IosLongPressPicksTheMeshColourAndTheNextTouchClosesThePicker()
	{
		using Game game = Start("iphone");
		PLSceneShowroom showroom = Enter(game);
		GameObject body = GameObject.Find("body");
		// the thumbnail is remade at most once in 6.4 s
		game.Run("wait 7", "answer 255 0 0", "down 512 330", "wait 1", "up 512 330");
		// A one-second hold on the body asks for a colour, printing the current white and the
		// picker's screen point; the answered red becomes both the factor's main colour and the
		// material colour, and the thumbnail timer starts again.
		Assert.Contains("InternalAPI iOSReguestColor 255 255 255 255 at 772 337", log.ToString());
		Assert.Equal(Color.red, showroom.GetFactorByMesh(body).colorMain);
		Assert.Equal(Color.red, body.renderer.material.color);
		Assert.InRange(showroom.p_timeElapseMakeThumbnail, 0f, 1f);
		// A second long press leaves the colour request open until a touch elsewhere hides the
		// picker and clears the flag.
		game.Run("down 512 330", "wait 1", "up 512 330");
		Assert.NotEqual((PL_SHOWROOMSTATUS)0, showroom.p_status & PL_SHOWROOMSTATUS.REQUESTCOLOR);
		game.Run("click 900 500");
		Assert.EndsWith("InternalAPI iOSHideColor\n", log.ToString());
		Assert.Equal((PL_SHOWROOMSTATUS)0, showroom.p_status & PL_SHOWROOMSTATUS.REQUESTCOLOR);
	}

	[Fact]
	public void SpinnerOnIosAndProgressDialogOnAndroidAreHiddenOnceTheNextPageIsIn()
	{
		using (Game game = Start("iphone"))
			Enter(game);
		// The iphone game is disposed before the check; its last two printed lines show the
		// spinner shown and then hidden.
		Assert.EndsWith("InternalAPI iOSShowSpinner True\nInternalAPI iOSShowSpinner False\n", log.ToString());
		using (Game game = Start("android"))
		{
			// The kit is marked bought first so the tap opens Information, where the progress
			// dialog has been shown and hidden.
			GoogleIAB.testMarkPurchased("devicetests.sample01");
			game.Run("wait 3", "click 200 170", "wait 5");
			Assert.Same(game.main.p_sceneInformation, game.main.p_scene);
			Assert.EndsWith("EtceteraAndroid showProgressDialog PLapp: Loading...\nEtceteraAndroid hideProgressDialog\n", log.ToString());
		}
	}

	[Fact]
	public void AndroidAlbumPickBecomesTheBackgroundOnce()
	{
		using Game game = Start("android");
		EnterBought(game);
		GameObject bg = game.main.p_objBackground;
		game.Run("answer " + Photo(game), "click 815 40", "wait 1.7");
		Assert.Contains("EtceteraAndroid promptForPictureFromAlbum 1024 768 albumImage.jpg", log.ToString());
		Assert.Equal(LayerMask.NameToLayer("Background"), bg.layer);
		Assert.Same(EtceteraAndroid.texture, bg.guiTexture.texture);
		Assert.Equal(0.5f, bg.guiTexture.color.a, 2);
	}

	[Fact]
	public void AndroidSaveWritesThePictureAndHandsItToTheGallery()
	{
		using Game game = Start("android");
		EnterBought(game);
		game.Run("click 876 40", "wait 1");
		// Saving writes exactly one PLapp*.png of 1024 by 768 into the working folder and prints
		// its path and file name for the gallery.
		string[] files = Directory.GetFiles(game.dir, "PLapp*.png");
		Assert.Single(files);
		Assert.Equal(Png(1024, 768), new FileInfo(files[0]).Length);
		Assert.Contains("EtceteraAndroid saveImageToGallery " + files[0] + " " + Path.GetFileName(files[0]), log.ToString());
	}

	[Fact]
	public void AndroidFacebookPostsTheShortcutToTheService()
	{
		using Game game = Start("android");
		EnterBought(game);
		game.Run("click 937 40", "wait 1");
		Assert.Contains("FacebookService postImage " + Png(512, 384) + " bytes: PLapp", log.ToString());
	}
}
