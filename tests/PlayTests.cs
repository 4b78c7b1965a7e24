/*
 * Plays world 1 stage 1 through the host's commands and checks the game's rules one at a time:
 * arrow keys, touches and dash for movement; death, its saved count and the reset of player, map
 * and blocks; map turns and which blocks stay active after them; and each block kind, the stars,
 * the timer. Play picks the stage through the Level scene. The power test and the second chain
 * case load Game directly, so inspector fields can be set before the first frame runs. Physics
 * values are compared to three decimals.
 */
using UnityEngine;
using Xunit;

public class PlayTests : HostTest {
	[Fact]
	public void ArrowsStepTheSpeedAndADoubleTapDashes() {
		Play();
		Run("hold RightArrow");
		// One extra frame with the key held gives the first speed step, 1.2. A further 0.3 s
		// reaches 4, which is also the x velocity.
		EngineHost.Frame();
		Assert.Equal(1.2f, player.acceleration, 3);
		Run("wait 0.3");
		Assert.Equal(4f, player.acceleration, 3);
		Assert.Equal(4f, player.rigidbody.velocity.x, 3);
		Run("release RightArrow", "wait 0.6");
		Assert.Equal(0f, player.acceleration, 3);

		player.setEnableDash(true);
		// Two LeftArrow taps in a row with dash enabled set the x velocity to -10 and the y
		// velocity to a third of the 8.35 bounce.
		Run("key LeftArrow", "key LeftArrow");
		Assert.Equal(-10f, player.rigidbody.velocity.x, 3);
		Assert.Equal(8.35f / 3, player.rigidbody.velocity.y, 3);

		// A touch at x 100 speeds the player leftward, no faster than -4, and one at x 700 speeds
		// it rightward.
		Run("wait 0.5", "touch 100 240", "wait 0.2");
		Assert.True(player.acceleration < 0 && player.acceleration >= -4f);
		Run("untouch", "touch 700 240", "wait 0.5");
		Assert.True(player.acceleration > 0);
	}

	[Fact]
	public void DeathCountsHidesThePlayerAndRestartsTheLevel() {
		Play();
		// HorizonLeft turns the map first, so the reset is also shown to undo that turn. Moving
		// the player to y -30 is what kills it.
		Run("enter HorizonLeft", "wait 0.8");
		player.transform.position = new Vector3(0, -30, 0);
		Run("wait 0.1");
		Assert.True(player.IsDead());
		Assert.False(player.renderer.enabled);
		Assert.Equal(1, SaveFileManager.instance.selectLevelClearInfo(1, 1).easy.deadCount);
		Run("wait 0.6");
		Assert.False(player.IsDead());
		Assert.True(player.renderer.enabled);
		// After the 0.6 s restart the player is back at its start, the map's yaw and its pending
		// turn are zero, and HorizonLeft is shown again at x -8.
		Assert.Equal(new Vector3(-10.25f, 1, 0).ToString(), player.transform.position.ToString());
		Assert.Equal(0f, Find("Map").transform.localEulerAngles.y, 3);
		Assert.Equal(Vector3.zero, Find("Map").GetComponent<MapRotater>().rotateManager);
		Assert.True(Find("HorizonLeft").renderer.enabled);
		Assert.Equal(-8f, Find("HorizonLeft").transform.position.x, 3);
	}

	[Fact]
	public void TurnBlocksTurnTheMapAndKeepTheFrontmostBlocks() {
		Play();
		Transform map = Find("Map").transform;
		Run("enter HorizonLeft");
		// HorizonLeft's turn is still running when this one is asked for. The map ends at 270, the
		// same as -90, so the extra 90 adds nothing.
		map.GetComponent<MapRotater>().RotateMap(0, 90, 0);
		Run("wait 0.8");
		Assert.Equal(270f, map.localEulerAngles.y, 1);
		// After the turn the player is out of the map again at z 0. Of the blocks lined up with
		// it, only the frontmost, Normal, keeps its collider, and it sits at z 0.
		Assert.Null(player.transform.parent);
		Assert.Equal(0f, player.transform.position.z, 3);
		Assert.True(player.collider.enabled);
		Assert.True(Find("Normal").collider.enabled);
		Assert.False(Find("Jump").collider.enabled);
		Assert.Equal(0f, WorldZ(Find("Normal")), 3);
		// Escape from a level hides the banner ad and returns to the Level scene.
		Run("key Escape");
		Assert.True(AdvertisementManager.isBannerHidden);
		Assert.Equal("Level", EngineHost.sceneName);

		Play();
		Run("enter HorizonRight", "wait 0.8");
		Assert.Equal(90f, Find("Map").transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void NormalBlockBouncesPushesAndEndsFlight() {
		Play();
		player.IsFlying = true;
		Run("hit Normal top");
		Assert.False(player.IsFlying);
		Assert.Equal(8.35f, player.rigidbody.velocity.y, 3);
		Assert.True(Find("Normal").audio.isPlaying);
		player.rigidbody.velocity = new Vector3(0, 2, 0);
		// A hit on the block's left side pushes the player leftward and a right-side hit
		// rightward, each by about 2.3.
		Run("hit Normal left");
		Assert.InRange(player.getAccelerate(), -2.5f, -2.1f);
		Assert.Equal(2.2f, player.rigidbody.velocity.y, 3);
		Run("hit Normal right");
		Assert.InRange(player.getAccelerate(), 2.1f, 2.5f);
	}

	[Fact]
	public void JumpBlockBouncesHigherWithItsSound() {
		Play();
		Run("hit Jump top");
		// Jump bounces at 1.5 times the normal 8.35, about 12.5, and plays its own jumpAudio
		// instead of the block's audio source.
		Assert.Equal(8.35f * 1.5f, player.rigidbody.velocity.y, 3);
		Assert.True(Find("Jump").GetComponent<Jump>().jumpAudio.isPlaying);
		Assert.False(Find("Jump").audio.isPlaying);
	}

	[Fact]
	public void LeftAndRightBlocksLaunchThePlayerFlying() {
		Play();
		float x = player.transform.position.x;
		// Each launch first moves the player one unit sideways, to x - 1 for Left and back to x
		// for Right, at y -5 with gravity off.
		Run("hit Left top");
		Assert.True(player.IsFlying);
		Assert.False(player.rigidbody.useGravity);
		Assert.Equal(x - 1, player.transform.position.x, 3);
		Assert.Equal(-5f, player.transform.position.y, 3);
		Assert.Equal(-10f, player.rigidbody.velocity.x, 3);
		Run("hit Right top");
		Assert.Equal(x, player.transform.position.x, 3);
		Assert.Equal(10f, player.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void DropBlockFallsWhenSteppedOnAndResetsFrozen() {
		Play();
		GameObject drop = Find("Drop");
		Assert.Equal(0.5f, drop.renderer.material.color.a);
		// Drop starts at half alpha. Once stepped on, it turns opaque and falls with gravity, free
		// only along Y, until hook() freezes it in place.
		Run("hit Drop top");
		Assert.Equal(8.35f, player.rigidbody.velocity.y, 3);
		Assert.True(drop.rigidbody.useGravity);
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, drop.rigidbody.constraints);
		Assert.Equal(1f, drop.renderer.material.color.a);
		drop.GetComponent<Drop>().hook();
		Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, drop.rigidbody.constraints);
		// Moving it down to y -9 shows that the reset after a death puts it back at y -5, still
		// and translucent.
		drop.transform.position = new Vector3(2, -9, 0);
		Run("enter Saw", "wait 0.6");
		Assert.False(drop.rigidbody.useGravity);
		Assert.Equal(Vector3.zero, drop.rigidbody.velocity);
		Assert.Equal(-5f, drop.transform.position.y, 3);
		Assert.Equal(0.5f, drop.renderer.material.color.a);
	}

	[Fact]
	public void DashBlockGivesDashOnceAndShowsTheBlockBehind() {
		Play();
		// The first entry tints the player, hides the Dash block and brings Behind forward to z 0.
		// The second entry finds the Dash's collider off, so dash is given only once.
		Run("enter Dash");
		Assert.Equal(0f, player.renderer.material.color.r);
		Assert.False(Find("Dash").renderer.enabled);
		Assert.Equal(0f, WorldZ(Find("Behind")), 3);
		Run("enter Dash");
		Assert.False(Find("Dash").collider.enabled);

		// Turned left twice (yaw -180), the nearest block left in the cell takes the Dash's place.
		Play();
		// The three blocks share x 5 and y -1 and lie one unit apart in z.
		Find("Dash").transform.position = new Vector3(5, -1, 0);
		Find("Behind").transform.position = new Vector3(5, -1, -1);
		Find("Normal").transform.position = new Vector3(5, -1, -2);
		Run("enter HorizonLeft", "wait 0.8");
		Find("Map").GetComponent<MapRotater>().RotateMap(0, -90, 0);
		Run("wait 0.8", "enter Dash");
		Assert.True(Find("Behind").collider.enabled);
		Assert.False(Find("Normal").collider.enabled);
	}

	[Fact]
	public void StarsAreCollectedAndTheLastOneClearsTheLevel() {
		Play("Hard");
		GameObject star = Find("Star");
		// This level has two stars. The first is hidden with its glow child, bursts into 4
		// particles and leaves the scene running; the second object named Star clears the level.
		Run("enter Star");
		Assert.False(star.renderer.enabled);
		Assert.False(star.transform.GetChild(0).renderer.enabled);
		Assert.Equal(4, star.transform.GetChild(1).particleSystem.particleCount);
		Assert.True(star.audio.isPlaying);
		Assert.Equal("Game", EngineHost.sceneName);
		Run("enter Star 2");
		Assert.Equal("Level", EngineHost.sceneName);
		Assert.Equal(1, SaveFileManager.instance.selectLevelClearInfo(1, 1).hard.clearCount);
		// Back in Level, the hard clear shows as level 1's hard star at scale 12.
		Assert.Equal(12f, Find("LevelButton(Clone)").transform.FindChild("hard").localScale.x);
	}

	[Fact]
	public void StarSwitchTurnsStarsEatableAndBack() {
		Play();
		// Stars start eatable. After one switch, entering the star leaves it shown; after a second
		// switch it is eaten.
		Run("enter StarSwitch", "enter Star");
		Assert.True(Find("Star").renderer.enabled);
		Run("enter StarSwitch", "enter Star");
		Assert.False(Find("Star").renderer.enabled);
	}

	[Fact]
	public void PoweredSparkKillsAndUnpoweredIsHarmless() {
		Play();
		// The spark starts powered and kills. Hitting Power unpowers it, dims it to 0.25 alpha and
		// makes it harmless.
		Run("enter Spark");
		Assert.True(player.IsDead());
		Run("wait 0.6", "hit Power top");
		Assert.Equal(0.25f, Find("Spark").renderer.sharedMaterial.color.a, 3);
		Run("enter Spark");
		Assert.False(player.IsDead());
	}

	[Fact]
	public void PowerSwitchStartsFromItsInspectorValueAndFlips() {
		EngineHost.LoadScene("Game");
		Power power = Find("Power").GetComponent<Power>();
		Spark spark = Find("Spark").GetComponent<Spark>();
		// Set before the first frame, false is the state the spark's texture starts from. The
		// first hit flips both Power and Spark to their on textures.
		power.power = false;
		EngineHost.Frame();
		Assert.Same(spark.offTexture, spark.renderer.sharedMaterial.mainTexture);
		Run("hit Power top");
		Assert.Equal(8.35f, player.rigidbody.velocity.y, 3);
		Assert.Same(spark.onTexture, spark.renderer.sharedMaterial.mainTexture);
		Assert.Same(power.onTexture, power.renderer.sharedMaterial.mainTexture);
		Run("hit Power top");
		Assert.Same(power.offTexture, power.renderer.sharedMaterial.mainTexture);
	}

	[Fact]
	public void SawMovesBetweenItsEndsKillsAndHidesSideOn() {
		Play();
		Transform saw = Find("Saw").transform;
		// min and max start from the far ends, 0 and -2, so the first frames replace both. Over
		// 150 frames the saw sweeps x from about -1.3 to -0.7 and its child spins.
		float spin = saw.GetChild(0).localEulerAngles.z, min = 0, max = -2;
		for (int i = 0; i < 150; i++) {
			EngineHost.Frame();
			min = Mathf.Min(min, saw.localPosition.x);
			max = Mathf.Max(max, saw.localPosition.x);
		}
		Assert.InRange(min, -1.32f, -1.27f);
		Assert.InRange(max, -0.73f, -0.68f);
		Assert.NotEqual(spin, saw.GetChild(0).localEulerAngles.z);
		Run("enter Saw");
		Assert.True(player.IsDead());
		// Seen side on after HorizonLeft's turn, the saw is hidden and can't be touched.
		Run("wait 0.6", "enter HorizonLeft", "wait 0.8");
		Assert.False(saw.renderer.enabled);
		Assert.False(saw.collider.enabled);
	}

	[Fact]
	public void ChainHooksThroughTheSwitchAndPullsTheBlockIn() {
		Play();
		GameObject hook = Find("Hook");
		// The first hit sends the chain out to scale -4, carrying the hook and turning
		// StarSwitch's collider off. The second pulls the hook to x -3, shrinks the chain to 0 and
		// turns StarSwitch back on.
		Run("hit Chain top", "wait 0.5");
		Assert.Same(Find("Chain").transform, hook.transform.parent);
		Assert.False(Find("StarSwitch").collider.enabled);
		Assert.Equal(-4f, Find("Chain(Clone)").transform.localScale.x, 2);
		Run("hit Chain top", "wait 0.5");
		Assert.Equal(-3f, hook.transform.position.x, 2);
		Assert.Equal(0f, Find("Chain(Clone)").transform.localScale.x, 2);
		Assert.True(Find("StarSwitch").collider.enabled);

		// Every chain of the turn's group extended: the pull runs once, not every frame.
		EngineHost.LoadScene("Game");
		Chain chain = Find("Chain").GetComponent<Chain>();
		// With LEFT and DOWN set and Normal moved to (-6, -3), the pull brings Normal right to x
		// -5 and Jump down to y -4.
		chain.LEFT = chain.DOWN = true;
		Find("Normal").transform.position = new Vector3(-6, -3, 0);
		EngineHost.Frame();
		Run("hit Chain top", "wait 0.5", "hit Chain top");
		// Stopping the sound after the second hit shows it is not started again over the next half
		// second.
		chain.chainAudio.isPlaying = false;
		Run("wait 0.5");
		Assert.False(chain.chainAudio.isPlaying);
		Assert.Equal(-5f, Find("Normal").transform.position.x, 2);
		Assert.Equal(-4f, Find("Jump").transform.position.y, 2);
	}

	[Fact]
	public void TurningBlocksTakeTheMapsXTurnAndResetToY180() {
		Play();
		Transform block = Find("RivisionBlock").transform;
		// FlipVertical moves to y -1 and turns RivisionBlock to z 180. A death resets the block to
		// y 180 and z 0.
		Run("enter FlipVertical", "wait 0.8");
		Assert.Equal(-1f, Find("FlipVertical").transform.position.y, 3);
		Assert.Equal(180f, block.localEulerAngles.z, 1);
		Run("enter Saw", "wait 0.6");
		Assert.Equal(180f, block.localEulerAngles.y, 1);
		Assert.Equal(0f, block.localEulerAngles.z, 1);
	}

	[Fact]
	public void LevelTimerCountsDownWrapsAndRestartsOnReset() {
		Play();
		UILabel label = Find("Timer").GetComponent<UILabel>();
		// 1.5 s in, the label reads 59, and a death puts it back at 60.
		Run("wait 1.5");
		Assert.Equal("TIME : 59", label.text);
		Run("enter Saw", "wait 0.6");
		Assert.Equal("TIME : 60", label.text);
		// Set to 0.5 s and left for 0.6 s, the timer runs past zero and the label then reads 1.
		Find("Timer").GetComponent<LabelTimer>().timer = 0.5f;
		Run("wait 0.6");
		Assert.Equal("TIME : 1", label.text);
	}
}
