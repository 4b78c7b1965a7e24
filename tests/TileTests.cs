/*
 * Tests the tile painting library directly, without HostTest. An ElraVik component is given rows
 * and columns, brushes are painted into its cells by row and column, and the placed GameObject and
 * its TileData are inspected. Basic brushes copy their own GameObject, oriented brushes pick a
 * child by an eight-character neighbour mask and a variation by index, and alias brushes paint
 * through another brush. Previews, material lookup and the swappable InternalUtility helper are
 * covered too, and the test that swaps the helper puts the old one back.
 */
using Rotorz.TileSystem;
using UnityEngine;
using Xunit;

public class TileTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts in a freshly loaded empty
	/// scene.
	/// </summary>
	public TileTests() {
		EngineHost.AddScene("Tiles", () => { });
		EngineHost.LoadScene("Tiles");
	}

	private static ElraVik TileSystem(int rows, int columns) {
		ElraVik system = new GameObject("System").AddComponent<ElraVik>();
		system.rows = rows;
		system.columns = columns;
		return system;
	}

	/// <summary>
	/// The renderer and collider give painted copies and previews components to keep or strip.
	/// </summary>
	private static BasicTileBrush Basic(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		return go.AddComponent<BasicTileBrush>();
	}

	/// <summary>
	/// A child for each orientation name, with the variations "name 0", "name 1" and "name 2".
	/// </summary>
	private static OrientedTileBrush Oriented(Coalesce coalesce, params string[] orientations) {
		OrientedTileBrush brush = new GameObject("Oriented").AddComponent<OrientedTileBrush>();
		brush.coalesce = coalesce;
		// Each orientation child is named by its mask, so a painted copy's name shows which
		// orientation and variation were chosen.
		foreach (string name in orientations) {
			GameObject child = new GameObject(name);
			child.transform.parent = brush.transform;
			child.AddComponent<TileBrushOrientation>().variations = new Object[] { new GameObject(name + " 0"), new GameObject(name + " 1"), new GameObject(name + " 2") };
		}
		return brush;
	}

	[Fact]
	public void PaintingPlacesACopyOfThePrefabWithoutItsBrush() {
		ElraVik system = TileSystem(3, 3);
		BasicTileBrush brush = Basic("Stone");
		brush.userFlags = 5;
		brush.transform.localRotation = Quaternion.Euler(0, 0, 90);
		brush.transform.localScale = new Vector3(2, 2, 2);
		system.PaintTile(1, 2, brush, 0);
		GameObject first = system.GetTile(1, 2).gameObject;
		// Painting the same cell again replaces the tile. The old object is only gone after a
		// frame, which is why Frame runs before the checks.
		system.PaintTile(1, 2, brush, 0);
		EngineHost.Frame();

		TileData tile = system.GetTile(1, 2);
		Assert.DoesNotContain(first, EngineHost.objects);
		Assert.Equal("Stone(Clone)", tile.gameObject.name);
		Assert.Same(system.transform, tile.gameObject.transform.parent);
		// Position comes from the cell: column 2 gives x 2 and row 1 gives y -1. Rotation and
		// scale are copied from the brush.
		Assert.Equal(new Vector3(2, -1, 0), tile.gameObject.transform.localPosition);
		Assert.Equal(90f, tile.gameObject.transform.localEulerAngles.z, 2);
		Assert.Equal(2f, tile.gameObject.transform.localScale.x);
		// The copy keeps the collider but loses the brush component, and the brush's userFlags
		// become the tile's flags.
		Assert.Null(tile.gameObject.GetComponent<TileBrush>());
		Assert.NotNull(tile.gameObject.GetComponent<BoxCollider>());
		Assert.Equal(5, tile._flags);
	}

	[Fact]
	public void OrientedPaintingFollowsTheNeighboursAndRefreshesThem() {
		ElraVik system = TileSystem(3, 3);
		OrientedTileBrush brush = Oriented(Coalesce.Own, "00000000", "00010000", "00001000", "00011000");
		system.PaintTile(1, 0, brush, 1);
		Assert.Equal("00000000 1(Clone)", system.GetTile(1, 0).gameObject.name);
		// Painting column 1 gives it a left neighbour, bit 3 of the mask. It also repaints column
		// 0 with a right neighbour, bit 4, while keeping that tile's variation 1.
		system.PaintTile(1, 1, brush, 2);
		Assert.Equal("00010000 2(Clone)", system.GetTile(1, 1).gameObject.name);
		Assert.Equal("00001000 1(Clone)", system.GetTile(1, 0).gameObject.name);
		system.PaintTile(1, 2, brush, 0);
		// With neighbours on both sides, the middle tile becomes "00011000" and still keeps
		// variation 2. The stored orientationMask names the same string.
		Assert.Equal("00011000 2(Clone)", system.GetTile(1, 1).gameObject.name);
		Assert.Equal("00011000", OrientationUtility.NameFromMask(system.GetTile(1, 1).orientationMask));
	}

	[Fact]
	public void VariationIndexWrapsOrIsPickedAtRandom() {
		ElraVik system = TileSystem(1, 3);
		OrientedTileBrush brush = Oriented(Coalesce.None, "00000000");
		// With three variations, -1 wraps to 2 and 3 wraps to 0.
		system.PaintTile(0, 0, brush, -1);
		system.PaintTile(0, 1, brush, 3);
		system.PaintTile(0, 2, brush, TileBrush.RANDOM_VARIATION);
		Assert.Equal(2, system.GetTile(0, 0).variationIndex);
		Assert.Equal(0, system.GetTile(0, 1).variationIndex);
		Assert.InRange(system.GetTile(0, 2).variationIndex, 0, 2);
	}

	[Fact]
	public void EachCoalesceModeJoinsItsOwnKindOfNeighbour() {
		ElraVik system = TileSystem(1, 3);
		BasicTileBrush own = Basic("Own"), other = Basic("Other");
		other.tileGroup = 2;
		system.PaintTile(0, 0, own, 0);
		system.PaintTile(0, 2, other, 0);
		// The middle cell is judged with the own brush. Own joins the left tile painted with it,
		// Other joins the right tile, Any joins both, and Group with coalesceTileGroup 2 joins
		// only the right tile, whose tileGroup is 2.
		int left = 1 << 3, right = 1 << 4;
		Coalesce[] modes = { Coalesce.None, Coalesce.Own, Coalesce.Other, Coalesce.Any, Coalesce.Group };
		int[] masks = { 0, left, right, left | right, right };
		for (int i = 0; i < modes.Length; i++) {
			own.coalesce = modes[i];
			own.coalesceTileGroup = 2;
			Assert.Equal(masks[i], OrientationUtility.DetermineTileOrientation(system, 0, 1, own));
		}
	}

	[Fact]
	public void OnlyNextBestFallsBackToAPartialMatch() {
		OrientedTileBrush brush = Oriented(Coalesce.Own, "00000000", "01000000");
		// Above plus left is "01010000", which the brush lacks, so the default fallback picks
		// "01000000" as the partial match.
		int aboveAndLeft = (1 << 1) | (1 << 3);
		Assert.Equal("01000000", brush.FindClosestOrientation(aboveAndLeft));
		// UseDefault gives "00000000" for a missing mask but still returns an exact match.
		brush.fallbackMode = FallbackMode.UseDefault;
		Assert.Equal("00000000", brush.FindClosestOrientation(aboveAndLeft));
		Assert.Equal("01000000", brush.FindClosestOrientation(1 << 1));
	}

	[Fact]
	public void AliasPaintsThroughItsTargetWithOnlyTheOverridesItChooses() {
		ElraVik system = TileSystem(1, 2);
		BasicTileBrush target = Basic("Stone");
		target.userFlags = 3;
		target.transform.localScale = new Vector3(2, 2, 2);
		AliasTileBrush alias = new GameObject("Alias").AddComponent<AliasTileBrush>();
		alias.aliasOf = target;
		alias.userFlags = 8;
		alias.transform.localScale = new Vector3(3, 3, 3);
		// Without overrides, the alias paints the target's prefab with the target's flags 3 and
		// scale 2, ignoring its own values.
		system.PaintTile(0, 0, alias, 0);
		Assert.Equal("Stone(Clone)", system.GetTile(0, 0).gameObject.name);
		Assert.Equal(3, system.GetTile(0, 0)._flags);
		Assert.Equal(2f, system.GetTile(0, 0).gameObject.transform.localScale.x);

		// With both overrides on, the alias's flags 8 and scale 3 win, while position still comes
		// from the cell.
		alias.overrideFlags = true;
		alias.overrideTransforms = true;
		alias.userFlags = 8;
		system.PaintTile(0, 1, alias, 0);
		Assert.Equal(8, system.GetTile(0, 1)._flags);
		Assert.Equal(3f, system.GetTile(0, 1).gameObject.transform.localScale.x);
		Assert.Equal(new Vector3(1, 0, 0), system.GetTile(0, 1).gameObject.transform.localPosition);
	}

	[Fact]
	public void PreviewsAreHiddenBrushlessCopiesAndMaterialsAreCountedOnce() {
		BasicTileBrush basic = Basic("Stone");
		basic.transform.localPosition = new Vector3(5, 5, 5);
		// The preview is hidden and unsaved, sits at the origin rather than at the brush's (5, 5,
		// 5), and is stripped of its brush and colliders.
		GameObject preview = basic.CreatePreviewObject();
		Assert.Equal(HideFlags.HideAndDontSave, preview.hideFlags);
		Assert.Equal(Vector3.zero, preview.transform.position);
		Assert.Null(preview.GetComponent<TileBrush>());
		Assert.Empty(preview.GetComponentsInChildren<Collider>());

		OrientedTileBrush oriented = Oriented(Coalesce.None, "00000000");
		GameObject variation = (GameObject)oriented.transform.GetChild(0).GetComponent<TileBrushOrientation>().variations[0];
		variation.AddComponent<BoxCollider>();
		Renderer variationRenderer = variation.AddComponent<Renderer>();
		// An oriented brush previews variation 0 of its first orientation, and the preview's
		// collider is gone by the next frame.
		GameObject orientedPreview = oriented.CreatePreviewObject();
		EngineHost.Frame();
		Assert.Equal("00000000 0(Clone)", orientedPreview.name);
		Assert.Empty(orientedPreview.GetComponentsInChildren<Collider>());

		AliasTileBrush alias = new GameObject("Alias").AddComponent<AliasTileBrush>();
		alias.aliasOf = basic;
		// With overrideTransforms, the alias preview takes the alias's own 90-degree rotation.
		alias.overrideTransforms = true;
		alias.transform.localRotation = Quaternion.Euler(0, 0, 90);
		Assert.Equal(90f, alias.CreatePreviewObject().transform.localEulerAngles.z, 2);
		// Empty and atlas manager brushes return no preview.
		Assert.Null(new GameObject().AddComponent<EmptyTileBrush>().CreatePreviewObject(null));
		Assert.Null(new GameObject().AddComponent<AtlasManagerBrush>().CreatePreviewObject());

		Material a = new Material(), b = new Material();
		// Stone has materials a and b, and its child repeats a. Because duplicates count once,
		// index 2 is null, and the alias reaches b through its target.
		basic.renderer.sharedMaterials = new[] { a, b };
		GameObject child = new GameObject("Child");
		child.transform.parent = basic.transform;
		child.AddComponent<Renderer>().sharedMaterial = a;
		Assert.Same(a, basic.GetNthMaterial(0));
		Assert.Same(b, alias.GetNthMaterial(1));
		Assert.Null(basic.GetNthMaterial(2));
		// The oriented brush's only material is the variation renderer's, and nulling another
		// variation entry leaves index 0 unchanged.
		Assert.Same(variationRenderer.sharedMaterial, oriented.GetNthMaterial(0));
		Assert.Null(oriented.GetNthMaterial(1));
		oriented.transform.GetChild(0).GetComponent<TileBrushOrientation>().variations[1] = null;
		Assert.Same(variationRenderer.sharedMaterial, oriented.GetNthMaterial(0));
	}

	/// <summary>
	/// Records each helper call by object name instead of doing the work, so the test can check the
	/// order in which painting and the static wrappers reach the overridable hooks.
	/// </summary>
	private class RecordingUtility : InternalUtility {
		public readonly System.Collections.Generic.List<string> calls = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Returning the asset itself rather than a copy makes the destroy during painting report
		/// "Stone".
		/// </summary>
		internal override Object InstantiatePrefabImpl(Object asset) { calls.Add("instantiate " + asset.name); return asset; }
		internal override void DestroyImpl(Object instance) { calls.Add("destroy " + instance.name); }
		internal override void HideEditorWireframeImpl(GameObject go) { calls.Add("hide " + go.name); }
		internal override void DisconnectPrefabInstanceImpl(Object targetObject) { calls.Add("disconnect " + targetObject.name); }
		internal override TransformOffset GetPrefabTransformOffsetImpl(GameObject targetObject) { calls.Add("offset " + targetObject.name); return TransformOffset.zero; }
	}

	[Fact]
	public void ASubclassInstanceTakesOverEveryHelper() {
		// InternalUtility.instance is static, so the previous instance is saved and restored even
		// if an assertion fails.
		InternalUtility saved = InternalUtility.instance;
		RecordingUtility recording = new RecordingUtility();
		InternalUtility.instance = recording;
		try {
			TileSystem(1, 1).PaintTile(0, 0, Basic("Stone"), 0);
			GameObject go = new GameObject("Tile");
			InternalUtility.HideEditorWireframe(go);
			InternalUtility.DisconnectPrefabInstance(go);
			InternalUtility.GetPrefabTransformOffset(go);
			Assert.Equal(new[] { "instantiate Stone", "destroy Stone", "hide Tile", "disconnect Tile", "offset Tile" }, recording.calls);
		} finally {
			InternalUtility.instance = saved;
		}
	}
}
