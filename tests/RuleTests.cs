/*
 * Exercises game rules through the shared HostTest harness. Scenes are loaded or played, scripted
 * steps such as "enter", "hit" and "wait" are run, and objects are looked up by name to check
 * their colliders, transforms and UI state. Global state that a test changes, such as gravity, is
 * put back afterwards. Save records are written through SaveFileManager before the scene that
 * reads them is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : HostTest {
	[Fact]
	public void ColliderDirectionReadsTheSidesForEitherGravity() {
		Load("Game");
		// Under the default downward gravity, y below -0.5 reads as TOP and y above 0.7 reads as
		// BOTTOM. The exact bounds -0.5 and 0.7 fall through to a side, and a positive x gives
		// LEFT.
		Assert.Equal(ColliderDirection.TOP, ColliderDirection.getColliderDirection(new Vector3(0, -0.6f, 0)));
		Assert.Equal(ColliderDirection.RIGHT, ColliderDirection.getColliderDirection(new Vector3(0, -0.5f, 0)));
		Assert.Equal(ColliderDirection.BOTTOM, ColliderDirection.getColliderDirection(new Vector3(0, 0.71f, 0)));
		Assert.Equal(ColliderDirection.RIGHT, ColliderDirection.getColliderDirection(new Vector3(0, 0.7f, 0)));
		Assert.Equal(ColliderDirection.LEFT, ColliderDirection.getColliderDirection(new Vector3(0.1f, 0, 0)));
		// Flipping gravity mirrors every threshold and swaps LEFT and RIGHT. The finally block
		// restores the default because Physics.gravity is static and would otherwise leak into
		// later tests.
		Physics.gravity = new Vector3(0, 9.81f, 0);
		try {
			Assert.Equal(ColliderDirection.TOP, ColliderDirection.getColliderDirection(new Vector3(0, 0.51f, 0)));
			Assert.Equal(ColliderDirection.LEFT, ColliderDirection.getColliderDirection(new Vector3(0, 0.5f, 0)));
			Assert.Equal(ColliderDirection.BOTTOM, ColliderDirection.getColliderDirection(new Vector3(0, -0.71f, 0)));
			Assert.Equal(ColliderDirection.RIGHT, ColliderDirection.getColliderDirection(new Vector3(0.1f, 0, 0)));
		} finally {
			Physics.gravity = new Vector3(0, -9.81f, 0);
		}
	}

	[Fact]
	public void RelocateKeepsTheFrontmostBlockOfEachCell() {
		Play();
		Run("enter Saw", "wait 0.6");
		// After the Saw step, only Dash, the frontmost block of its cell, keeps a live collider.
		Assert.True(Find("Dash").collider.enabled);
		Assert.False(Find("Behind").collider.enabled);
		// Flipping the map changes which block is frontmost, so the colliders swap and Behind is
		// expected at world depth 0.
		Run("enter FlipVertical", "wait 0.8");
		Assert.False(Find("Dash").collider.enabled);
		Assert.True(Find("Behind").collider.enabled);
		Assert.Equal(0f, WorldZ(Find("Behind")), 3);
	}

	[Fact]
	public void StagesUnlockFromTheClearBeforeThem() {
		// Only the hard clears of world 1's stage 21 and world 2's stage 1 are recorded before the
		// level screen loads for world 2.
		SaveData last = SaveFileManager.instance.selectLevelClearInfo(1, 21), first = SaveFileManager.instance.selectLevelClearInfo(2, 1);
		last.hard.clearCount = 1;
		first.hard.clearCount = 1;
		SaveFileManager.instance.updateLevelClearInfo(last);
		SaveFileManager.instance.updateLevelClearInfo(first);
		GameManager.instance.SelectedWorld = 2;
		Load("Level");
		Transform one = Find("LevelButton(Clone)", 1).transform, two = Find("LevelButton(Clone)", 2).transform, three = Find("LevelButton(Clone)", 3).transform;
		// A hard clear alone is expected to show both the easy and hard marks at full scale 12,
		// while the perfect mark stays hidden at scale 0.
		Assert.Equal(12f, one.FindChild("easy").localScale.x);
		Assert.Equal(12f, one.FindChild("hard").localScale.x);
		Assert.Equal(0f, one.FindChild("perfect").localScale.x);
		// Button 2 gets a click target because stage 1 is cleared, and button 3 has none because
		// stage 2 is not.
		Assert.NotNull(two.GetComponent<UIButtonMessage>().target);
		Assert.Null(three.GetComponent<UIButtonMessage>().target);

		// The easy clear is set on the same record without calling updateLevelClearInfo, yet the
		// reload is expected to show the perfect mark. The test therefore relies on the returned
		// SaveData being the stored record.
		first.easy.clearCount = 1;
		Load("Level");
		Assert.Equal(12f, Find("LevelButton(Clone)", 1).transform.FindChild("perfect").localScale.x);
		// With no clear recorded for world 2's last stage, the first button of world 3 is expected
		// to have a fully transparent label.
		GameManager.instance.SelectedWorld = 3;
		Load("Level");
		Assert.Equal(0f, Find("LevelButton(Clone)", 1).transform.FindChild("label").GetComponent<UILabel>().alpha);
	}

	[Fact]
	public void SaveFileReadsBackEveryCountOfEveryStage() {
		// A stage that was never written reads back with zero counts.
		Assert.Equal(0, SaveFileManager.instance.selectLevelClearInfo(4, 7).hard.deadCount);
		SaveData a = SaveFileManager.instance.selectLevelClearInfo(1, 2), b = SaveFileManager.instance.selectLevelClearInfo(2, 21);
		a.easy.clearCount = 3;
		a.easy.deadCount = 4;
		a.hard.clearCount = 5;
		a.hard.deadCount = 6;
		b.hard.deadCount = 9;
		SaveFileManager.instance.updateLevelClearInfo(a);
		SaveFileManager.instance.updateLevelClearInfo(b);

		// A fresh manager's init must read back what the first manager wrote. selectWorldClearInfo
		// returns 21 records indexed from 0, so stage 2 is world[1].
		SaveFileManager next = new SaveFileManager();
		next.init();
		SaveData[] world = next.selectWorldClearInfo(1);
		Assert.Equal(21, world.Length);
		Assert.Equal(new[] { 3, 4, 5, 6 }, new[] { world[1].easy.clearCount, world[1].easy.deadCount, world[1].hard.clearCount, world[1].hard.deadCount });
		Assert.Equal(0, world[0].easy.clearCount);
		Assert.Equal(9, next.selectLevelClearInfo(2, 21).hard.deadCount);
	}

	[Fact]
	public void VersionListIgnoresTabsAndStagesOutOfRange() {
		// The version list mixes tab depths and names stage 22, which is past a world's 21 stages.
		// Stages 1 and 12 must still be cached at their listed versions, stage 22 must never be
		// requested, and stage 21, absent from the list, is fetched once.
		using (MapServer server = new MapServer(new Dictionary<string, string> {
				{ "version.xml", "<maps>\n\t<1 version=3/>\n\t\t<12 version=17/>\n\t<22 version=5/>\n</maps>" }, { "1.unity3d", "one" }, { "12.unity3d", "twelve" } })) {
			Load("Main");
			Run("wait 0.1");
			Assert.True(Caching.IsVersionCached(server.domain + "/maps/5/easy/1.unity3d", 3));
			Assert.True(Caching.IsVersionCached(server.domain + "/maps/5/easy/12.unity3d", 17));
			Assert.Equal(0, server.Count("22.unity3d"));
			Assert.Equal(1, server.Count("21.unity3d"));
		}
	}

	[Fact]
	public void ChainLetsGoOfAHookedBlockThatVanishes() {
		Play();
		Run("hit Chain top", "wait 0.5");
		GameObject hook = Find("Hook");
		// Hiding the hooked block's renderer counts as the block vanishing: the hook is expected
		// back under Map, the chain shrunk to zero length and the hook left at x 1.
		hook.renderer.enabled = false;
		Run("wait 0.5");
		Assert.Same(Find("Map").transform, hook.transform.parent);
		Assert.Equal(0f, Find("Chain(Clone)").transform.localScale.x, 2);
		Assert.Equal(1f, hook.transform.position.x, 3);
	}
}
