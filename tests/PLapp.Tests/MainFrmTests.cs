using System.IO;
using UnityEngine;
using Xunit;

public class MainFrmTests
{
	[Fact]
	public void StartAnimationObjectMovesAndFadesOverFrames()
	{
		using Game game = new Game();
		GameObject obj = game.main.CreatePlane("Probe", new Rect(0, 0, 100, 100), null, game.main.p_camMain, "UI", 0);
		game.main.StartAnimationObject((object)obj, Vector3.zero, new Vector3(2, 0, 0), 0f, 1f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
		game.main.StartAnimationObject((object)obj, Color.white, new Color(1, 1, 1, 0), 0f, 1f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
		game.Run("wait 0.5");
		Assert.InRange(obj.transform.position.x, 0.5f, 1.5f);
		Assert.InRange(obj.renderer.material.color.a, 0.25f, 0.75f);
		game.Run("wait 0.6");
		Assert.Equal(2f, obj.transform.position.x, 3);
		Assert.Equal(0f, obj.renderer.material.color.a, 3);
	}

	[Fact]
	public void IntoSceneDropsTheOldSceneAfterItsFadeOutThenPreparesAndStartsTheNew()
	{
		using Game game = new Game();
		game.Run("wait 3");
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.NotNull(GameObject.Find("CollectionBar"));
		game.main.p_content = game.main.p_contents.p_listContent[0] as PLContent;
		game.main.IntoScene("PLSceneInformation");
		game.Run("wait 0.1");
		// fading out: still the old scene, its objects alive
		Assert.Same(game.main.p_sceneCollection, game.main.p_scene);
		Assert.True(game.main.p_timeScene < 0);
		Assert.NotNull(GameObject.Find("CollectionBar"));
		game.Run("wait 1");
		Assert.Same(game.main.p_sceneInformation, game.main.p_scene);
		Assert.Same(game.main.p_sceneCollection, game.main.p_scenePrev);
		Assert.Null(GameObject.Find("CollectionBar"));
		Assert.True(game.main.p_timeScene > 0);
	}

	[Fact]
	public void PLContentsWritesContentsXmlAndReadsItBack()
	{
		using Game game = new Game();
		game.Run("wait 1");
		PLContent kit = game.main.p_contents.p_listContent[0] as PLContent;
		kit.p_progress = true;
		game.main.SaveData(true, false);
		Assert.Contains("Progress=\"Yes\"", game.Read("contents.xml"));
		PLContents again = new PLContents(game.main);
		Assert.True((again.p_listContent[0] as PLContent).p_progress);
		Assert.Equal(game.main.p_contents.p_listContent.length, again.p_listContent.length);
	}
}
