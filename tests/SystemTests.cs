/*
 * Checks whole-scene behaviour: the title map's rotation, bundle downloads and caching against a
 * local MapServer, platform depth, letterboxing with screenshots, and billboard sprites. Scenes
 * are loaded through EngineHost or the HostTest helpers, and time advances by "wait" steps or
 * single frames. The screen width is reset after the letterbox test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SystemTests : HostTest {
	[Fact]
	public void TitleMapTurnsBackAndForthShowingTheFrontmostBlocks() {
		Load("Main");
		Transform map = Find("Map").transform;
		// At 2.8 seconds the map should face 270 degrees with only the first Normal block
		// collidable. Another 2.1 seconds brings it back to 0, and the next block takes over.
		Run("wait 2.8");
		Assert.Equal(270f, map.localEulerAngles.y, 1);
		Assert.True(Find("Normal", 1).collider.enabled);
		Assert.False(Find("Normal", 2).collider.enabled);
		Run("wait 2.1");
		Assert.Equal(0f, map.localEulerAngles.y, 1);
		Assert.True(Find("Normal", 2).collider.enabled);
		Assert.False(Find("Normal", 3).collider.enabled);
	}

	[Fact]
	public void MapBundlesAreDownloadedOnceThenServedFromTheCache() {
		using (MapServer server = new MapServer(new Dictionary<string, string> {
				{ "version.xml", "<1 version=3/>\n<2 version=4/>" }, { "1.unity3d", "one" }, { "2.unity3d", "two" } })) {
			EngineHost.LoadScene("Main");
			// Named for BundleURL's asset, the name is not looked for in the other stages' bundles.
			Find("CachingLoad").GetComponent<CachingLoad>().AssetName = "1";
			TextWriter output = Console.Out;
			StringWriter log = new StringWriter();
			// Console output is captured so that an exception logged during the download fails the
			// test. The original writer is restored before asserting.
			Console.SetOut(log);
			Run("wait 0.1");
			Console.SetOut(output);
			Assert.DoesNotContain("Exception", log.ToString());
			// Stage 2's bundle is cached at its listed version 4, while stage 1's bundle is
			// expected under version 1 after two downloads.
			Assert.True(Caching.IsVersionCached(server.domain + "/maps/5/easy/2.unity3d", 4));
			Assert.True(Caching.IsVersionCached(server.domain + "/maps/5/easy/1.unity3d", 1));
			Assert.Equal(2, server.Count("1.unity3d"));
			// Reloading fetches the version list again but no bundle, because each bundle is
			// already cached.
			Load("Main");
			Run("wait 0.1");
			Assert.Equal(2, server.Count("version.xml"));
			Assert.Equal(2, server.Count("1.unity3d"));
			Assert.Equal(1, server.Count("2.unity3d"));
		}
	}

	[Fact]
	public void PlatformCollidersFollowThePlayersDepth() {
		EngineHost.LoadScene("Game");
		Transform player = Find("Player").transform;
		player.position = new Vector3(-10, 1, 0.4f);
		// One frame moves the player from x -10 to -10.25 and carries the platform to the player's
		// depth of 0.4.
		EngineHost.Frame();
		Assert.Equal(-10.25f, player.position.x, 3);
		Assert.Equal(0.4f, WorldZ(Find("Platform")), 3);
	}

	[Fact]
	public void NarrowScreensLetterboxAndSpaceTakesScreenshots() {
		EngineHost.screenWidth = 640;
		try {
			Load("Game");
			// At width 640 the view is letterboxed to 80 percent height and centred, so y is (1 -
			// 0.8) / 2 = 0.1.
			Assert.Equal(0.8f, Camera.main.rect.height, 3);
			Assert.Equal(0.1f, Camera.main.rect.y, 3);
			// Each Space press writes a numbered screenshot, starting at src0.png. The second
			// file's header bytes are then compared with fixed values.
			Run("key Space", "key Space");
			Assert.True(File.Exists(Path.Combine(EngineHost.persistentDataPath, "src0.png")));
			byte[] png = File.ReadAllBytes(Path.Combine(EngineHost.persistentDataPath, "src1.png"));
			Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 2, 128 }, new[] { png[0], png[1], png[2], png[3], png[16], png[17], png[18], png[19] });
		} finally {
			EngineHost.screenWidth = 800;
		}
	}

	[Fact]
	public void BillboardsFaceTheViewAndSpin() {
		Load("Game");
		Camera.main.transform.rotation = Quaternion.Euler(10, 20, 0);
		Transform spinner = Find("Rotatable").transform;
		float before = spinner.eulerAngles.z;
		EngineHost.Frame();
		Assert.Equal(10f, Find("LookAtCamera").transform.eulerAngles.x, 2);
		Assert.Equal(20f, Find("LookAtCamera").transform.eulerAngles.y, 2);
		// Adding 360 before the modulo keeps the per-frame spin of 3 degrees positive when z wraps
		// past 0.
		Assert.Equal(3f, (before - spinner.eulerAngles.z + 360) % 360, 2);
		Assert.Equal(180f, spinner.eulerAngles.y, 2);
	}
}
