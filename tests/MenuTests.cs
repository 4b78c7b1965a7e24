/*
 * Drives the menu scenes through the host's commands and checks what they change: the main menu's
 * slide between its two button sets, the sound and effect toggles, quitting and starting; the
 * world list's labels, scrolling and selection; the level grid's locks, stars and choice of
 * difficulty; and whether a death outlives the save manager that recorded it. Each test starts
 * from its base class's fresh managers and empty save folder. Scene changes are read back from
 * EngineHost.sceneName.
 */
using UnityEngine;
using Xunit;

public class MenuTests : HostTest {
	[Fact]
	public void MainMenuSlidesTogglesOptionsStartsAndQuits() {
		Load("Main");
		Run("click Option", "wait 0.6");
		Assert.Equal(0.625f, Find("MenuButtons").transform.position.z, 3);
		Assert.Equal(0f, Find("MenuButtons").transform.localScale.x, 3);
		Assert.Equal(1f, Find("OptionButtons").transform.localScale.x, 3);
		Run("click Back", "wait 0.6");
		Assert.Equal(0f, Find("MenuButtons").transform.position.z, 3);
		Assert.Equal(1f, Find("MenuButtons").transform.localScale.x, 3);

		UILabel sound = Find("Sound").GetComponentInChildren<UILabel>(), effect = Find("Effect").GetComponentInChildren<UILabel>();
		Run("click Sound");
		Assert.False(GameManager.instance.IsSoundMode);
		Assert.Equal(0f, AudioListener.volume);
		// With sound off the listener volume is 0 and the label dims to 0.33; a second click
		// brings both back to 1.
		Assert.Equal(0.33f, sound.alpha, 3);
		Run("click Sound");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, sound.alpha, 3);
		Run("click Effect");
		// The effect label's alpha is 0.33 times one more than the level: 0.66 at level 1, 0.99 at
		// level 2. Going from 1 to 2 takes two more clicks.
		Assert.Equal(1, GameManager.instance.EffectLevel);
		Assert.Equal(0.66f, effect.alpha, 3);
		Run("click Effect", "click Effect");
		Assert.Equal(2, GameManager.instance.EffectLevel);
		Assert.Equal(0.99f, effect.alpha, 3);

		// Escape only raises EngineHost.quit and leaves the scene loaded, so Start can still be
		// clicked afterwards.
		Run("key Escape");
		Assert.True(EngineHost.quit);
		Run("click Start");
		Assert.Equal("World", EngineHost.sceneName);
	}

	[Fact]
	public void WorldSelectNamesItsButtonsAndPicksAWorld() {
		Load("World");
		Assert.Equal("Desert", Find("World2").GetComponentInChildren<UILabel>().text);
		Assert.Equal(3, GameManager.instance.LastWorldNumber);
		Run("click World2");
		Assert.Equal(2, GameManager.instance.SelectedWorld);
		Assert.Equal("Level", EngineHost.sceneName);
		// The scene is loaded again before Back and before Escape, because the previous click has
		// already left it. Both return to Main.
		Load("World");
		Run("click Back");
		Assert.Equal("Main", EngineHost.sceneName);
		Load("World");
		Run("key Escape");
		Assert.Equal("Main", EngineHost.sceneName);
	}

	[Fact]
	public void WorldListScrollsOncePerDragWithinItsBounds() {
		Load("World");
		Transform list = Find("WorldButtons").transform;
		Run("touch 400 240", "touch 395 240", "wait 0.4");
		// Rounded positions show 500-unit steps. After the first leftward drag the list sits at
		// -1000, and the 80-pixel drag steps it once to -1500. Of the next two separate drags, the
		// first reaches -2000 and the second adds nothing. A rightward drag then steps back to
		// -1500.
		Assert.Equal(-1000, Mathf.RoundToInt(list.localPosition.x));
		Run("touch 380 240", "touch 300 240", "wait 0.4", "untouch");
		Assert.Equal(-1500, Mathf.RoundToInt(list.localPosition.x));
		Run("touch 400 240", "touch 380 240", "wait 0.4", "untouch", "touch 400 240", "touch 380 240", "wait 0.4", "untouch");
		Assert.Equal(-2000, Mathf.RoundToInt(list.localPosition.x));
		Run("touch 400 240", "touch 450 240", "wait 0.4", "untouch");
		Assert.Equal(-1500, Mathf.RoundToInt(list.localPosition.x));
	}

	[Fact]
	public void LevelSelectLocksShowsStarsAndPicksADifficulty() {
		// Clearing world 1 level 1 once on Easy before the scene loads is what the grid reads
		// back: level 2 unlocked, level 3 locked, and only level 1's easy star shown at scale 12.
		SaveData first = SaveFileManager.instance.selectLevelClearInfo(1, 1);
		first.easy.clearCount = 1;
		SaveFileManager.instance.updateLevelClearInfo(first);
		GameManager.instance.SelectedWorld = 1;
		Load("Level");
		Transform one = Find("LevelButton(Clone)", 1).transform, two = Find("LevelButton(Clone)", 2).transform, three = Find("LevelButton(Clone)", 3).transform;
		// World 1 shows 21 level buttons; there is no 22nd object of that name.
		Assert.Null(Find("LevelButton(Clone)", 22));
		Assert.Equal("21", Find("LevelButton(Clone)", 21).GetComponentInChildren<UILabel>().text);
		Assert.Equal(0f, three.FindChild("label").GetComponent<UILabel>().alpha);
		Assert.Equal(1f, three.FindChild("lock").GetComponent<UISprite>().alpha);
		Assert.Equal(0f, two.FindChild("lock").GetComponent<UISprite>().alpha);
		Assert.Equal(12f, one.FindChild("easy").localScale.x);
		Assert.Equal(0f, one.FindChild("hard").localScale.x);

		// A click on locked level 3 changes neither the scene nor SelectedLevel. Picking 2 and
		// then 1 leaves level 1 selected, with its label and background dimmed to 0.5.
		Run("click Easy", "click LevelButton(Clone) 3");
		Assert.Equal("Level", EngineHost.sceneName);
		Assert.Equal(0, GameManager.instance.SelectedLevel);
		Run("click LevelButton(Clone) 2", "click LevelButton(Clone) 1", "wait 0.4");
		Assert.Equal(1, GameManager.instance.SelectedLevel);
		Assert.Equal(1f, two.GetComponentInChildren<UILabel>().alpha);
		Assert.Equal(0.5f, one.GetComponentInChildren<UILabel>().alpha);
		Assert.Equal(0.5f, one.FindChild("Background").GetComponent<UISprite>().alpha);
		Assert.Equal(0f, Find("Easy").transform.localEulerAngles.x, 2);
		Run("click Hard");
		// Hard is stored as -2 and starts the Game scene at once.
		Assert.Equal(-2, GameManager.instance.SelectedDiffcult);
		Assert.Equal("Game", EngineHost.sceneName);

		Load("Level");
		Run("click Back");
		Assert.Equal("World", EngineHost.sceneName);
		Load("Level");
		Run("key Escape");
		Assert.Equal("World", EngineHost.sceneName);
	}

	[Fact]
	public void DeathsAreSavedForTheNextRun() {
		Play("Hard");
		Run("enter Saw");
		// Replacing the manager checks that the death count outlives the instance that recorded
		// it, and that it lands only on the Hard record.
		SaveFileManager.instance = new SaveFileManager();
		Assert.Equal(1, SaveFileManager.instance.selectLevelClearInfo(1, 1).hard.deadCount);
		Assert.Equal(0, SaveFileManager.instance.selectLevelClearInfo(1, 1).easy.deadCount);
	}
}
