/*
 * Each test builds a widget through its factory or AddComponent, lets the host step or run, then
 * inspects the helper GameObject the widget keeps in a private obj field: its mesh, transform and
 * renderer. Helper reaches that field by reflection, MeshOf and World build on it, and Near
 * compares vectors within 0.001. In most tests a GUI point (x, y) at depth d lands at world (2x,
 * −2y, 1 − d), so GUI y grows downward. Tests whose widgets load font, number or background
 * materials first register textured ones with the host.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The GUI widgets: each builds its own mesh on a helper object; the tests read the meshes and renderers back.
public class WidgetTests : GameTest
{
	// The helper object each widget keeps in its private field "obj".
	static GameObject Helper(Component widget)
	{
		// If the type has no instance field named obj, GetField returns null and GetValue throws a
		// NullReferenceException. The field keeps its reference after the helper is destroyed, so
		// callers test it with == null.
		return (GameObject)widget.GetType().GetField("obj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(widget);
	}
	/// <summary>
	/// sharedMesh is read so that reading does not make Unity instantiate a per-renderer copy, as
	/// the mesh property would.
	/// </summary>
	static Mesh MeshOf(Component widget) { return Helper(widget).GetComponent<MeshFilter>().sharedMesh; }
	/// <summary>
	/// Vertices are stored in the helper's local space; TransformPoint applies its position,
	/// rotation and scale.
	/// </summary>
	static Vector3 World(Component widget, int vertex) { return Helper(widget).transform.TransformPoint(MeshOf(widget).vertices[vertex]); }

	static void Near(Vector3 expected, Vector3 actual)
	{
		// The tolerance applies to the length of the difference, not to each component.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
	}

	// A material with a texture, as the project's material assets hold.
	static Material TexturedMaterial(string path, int width, int height)
	{
		var material = new Material(Shader.Find("Commons/GUIShader"));
		material.mainTexture = new Texture2D(width, height);
		// Each test calls this before creating the widget that loads the path.
		Host.RegisterResource(path, material);
		return material;
	}

	[Fact]
	public void TextureExDrawsItsCellAtItsPlaceAndHidesAndGoes()
	{
		var go = new GameObject("gui");
		var tex = new Texture2D(256, 128);
		GUITextureEx picture = GUITextureEx.CreateGUITexture(go, tex, new Vector2(0.1f, 0.2f), 0.3f, new Rect(0, 0, 0.5f, 0.25f), 0.6f);
		GUITextureEx other = GUITextureEx.CreateGUITexture(go, tex, Vector2.zero, 1, new Rect(0.5f, 0.5f, 0.5f, 0.5f));
		picture.color = new Color(1, 0, 0, 0.5f);
		Host.Step();

		GameObject helper = Helper(picture);
		Assert.Equal(8, helper.layer);
		Assert.True(helper.renderer.enabled);
		Assert.Same(tex, helper.renderer.sharedMaterial.mainTexture);
		// Position (0.1, 0.2) doubles to (0.2, 0.4) with y negated, and depth 0.6 gives z = 1 −
		// 0.6 = 0.4.
		Near(new Vector3(0.2f, -0.4f, 0.4f), helper.transform.position);
		Near(new Vector3(0.3f * 4, 0.3f, 0.3f), helper.transform.localScale);	// 128×32 pixels: 4 wide to 1 high
		// Order is top right, bottom right, top left, bottom left; cells count from the top, so
		// the cell's y range 0..0.25 maps to v 1 down to 0.75.
		Assert.Equal(new[] { new Vector2(0.5f, 1), new Vector2(0.5f, 0.75f), new Vector2(0, 1), new Vector2(0, 0.75f) }, MeshOf(picture).uv);
		Assert.All(MeshOf(picture).colors, c => Assert.Equal(new Color(1, 0, 0, 0.5f), c));
		// The cell (0.5, 0.5, 0.5, 0.5) gives top right (1, 1 − 0.5).
		Assert.Equal(new Vector2(1, 0.5f), MeshOf(other).uv[0]);

		picture.enabled = false;
		Assert.False(helper.activeSelf);
		picture.enabled = true;
		Assert.True(helper.activeSelf);
		Object.Destroy(picture);
		Host.Step(2);
		// Object.Destroy is deferred, so the check waits for the steps; Unity's == reports a
		// destroyed object as null.
		Assert.True(helper == null);
		// Both widgets share one GameObject, so destruction is per widget.
		Assert.True(Helper(other) != null);
	}

	[Fact]
	public void TextExLaysCharactersFromTheFontAtlasOnLinesAndCentres()
	{
		// 512 by 256 is read as 32 columns by 16 rows of cells, hence u = 1/32 and v = 1/16 below.
		TexturedMaterial("General/res/Materials/DefaultFontMaterial", 512, 256);
		var text = GUITextEx.CreateGUIText(new GameObject("gui"), "A♥\nあ→…漢", new Vector2(0.1f, 0.2f), 0.05f, 0.7f);
		Host.Step();

		Mesh mesh = MeshOf(text);
		// Six characters on two lines, yet 32 vertices: each line gets four quads, the longest
		// line's width, so the second line starts at vertex 16 and its fourth slot at 28.
		Assert.Equal(4 * 4 * 2, mesh.vertexCount);
		Vector2[] uv = mesh.uv;
		float u = 1 / 32f, v = 1 / 16f;
		// Cell 33 is column 33 mod 32 = 1 and row 33 / 32 = 1, so its top left is (1/32, 1 −
		// 1/16).
		Assert.Equal(new Vector2(1 * u, 1 - 1 * v), uv[0]);		// 'A': 0x41 - 0x20 = 33
		Assert.Equal(new Vector2(18 * u, 1 - 11 * v), uv[4]);		// ♥
		Assert.Equal(new Vector2(2 * u, 1 - 5 * v), uv[16]);		// あ: U+3042, row 3 + 2
		Assert.Equal(new Vector2(2 * u, 1 - 11 * v), uv[20]);		// →: U+2192
		Assert.Equal(new Vector2(17 * u, 1 - 11 * v), uv[24]);		// …
		Assert.Equal(new Vector2(0, 1), uv[28]);					// a kanji: the blank cell
		// Vertex 3 is the corner opposite vertex 0, one cell right and one down.
		Assert.Equal(uv[16] + new Vector2(u, -v), uv[19]);

		// each character is size wide and 2·size high; the second line starts below the first
		Near(new Vector3(0.2f, -0.4f, 0.3f), World(text, 0));
		Near(new Vector3(0.2f + 0.05f, -0.4f - 0.1f, 0.3f), World(text, 3));
		Near(new Vector3(0.2f, -0.4f - 0.1f, 0.3f), World(text, 16));
		// The extent is in GUI units, half the world size: four columns of 0.025 and two lines of
		// 0.05 make 0.1 by 0.1.
		Assert.Equal(new Vector2(4 * 0.5f, 2) * 0.05f, text.GetTextExtent(text.text));

		text.centered = true;
		Host.Step();
		// That block is 0.2 by 0.2 in world units, so centring moves vertex 0 by 0.1 left and up,
		// and vertex 31, the last slot's bottom right, by 0.1 right and down.
		Near(new Vector3(0.2f - 0.1f, -0.4f + 0.1f, 0.3f), World(text, 0));	// the block's centre is on the position
		Near(new Vector3(0.2f + 0.1f, -0.4f - 0.1f, 0.3f), World(text, 31));
	}

	[Fact]
	public void NumberTakesDigitsAndColonFromTheNumberAtlasLeftOrCentred()
	{
		// 256 by 192 is read as 4 columns by 3 rows, so u steps by 0.25 and v by 1/3.
		TexturedMaterial("General/res/Materials/DefaultNumberMaterial", 256, 192);
		var number = GUINumber.CreateGUINumber(new GameObject("gui"), "1:5", new Vector2(0.1f, 0.2f), 0.12f, 0.55f);
		Host.Step();

		Vector2[] uv = MeshOf(number).uv;
		Assert.Equal(new Vector2(0.5f, 1), uv[0]);				// '1': cell 2
		// Cell 11 in four columns is column 3, row 2; cell 6 below is column 2, row 1.
		Assert.Equal(new Vector2(0.75f, 1 - 2 / 3f), uv[4]);		// ':': cell 11
		Assert.Equal(new Vector2(0.5f, 1 - 1 / 3f), uv[8]);		// '5': cell 6
		Near(new Vector3(0.2f, -0.4f, 0.45f), World(number, 0));
		Near(new Vector3(0.2f + 0.06f, -0.4f - 0.08f, 0.45f), World(number, 3));	// a cell is size/2 wide, 2·size/3 high

		number.centered = true;
		Host.Step();
		// Three cells make a block 0.18 wide and 0.08 high, so centring shifts by half of each.
		Near(new Vector3(0.2f - 0.09f, -0.4f + 0.04f, 0.45f), World(number, 0));	// the block's centre is on the position
		Near(new Vector3(0.2f + 0.09f, -0.4f - 0.04f, 0.45f), World(number, 11));
		// Centring moves vertices only; texture cells stay.
		Assert.Equal(new Vector2(0.5f, 1), MeshOf(number).uv[0]);
	}

	[Fact]
	public void VerticesDrawTheRectanglesAddedSinceClearAtTheirPosition()
	{
		var tex = new Texture2D(64, 64);
		// Depth 0.9 gives z = 0.1. Each rectangle is an offset from position in GUI units, paired
		// with a texture cell.
		GUIVertices gauge = GUIVertices.CreateGUITexture(new GameObject("gui"), tex, 0.9f);
		gauge.position = new Vector2(0.1f, -0.1f);
		gauge.AddRectangle(new Rect(0, 0, 0.2f, 0.1f), new Rect(0, 0, 0.25f, 0.5f));
		gauge.AddRectangle(new Rect(-0.3f, 0.1f, 0.1f, 0.1f), new Rect(0.5f, 0.5f, 0.5f, 0.5f));
		gauge.color = new Color(1, 1, 1, 0.25f);
		Host.Step();

		Assert.Equal(8, Helper(gauge).layer);
		Assert.True(Helper(gauge).renderer.enabled);
		Assert.Same(tex, Helper(gauge).renderer.sharedMaterial.mainTexture);
		Mesh mesh = MeshOf(gauge);
		Assert.Equal(8, mesh.vertexCount);
		// Each rectangle adds four vertices and two triangles, (0, 1, 2) and (3, 2, 1), offset by
		// 4 for the second.
		Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 4, 5, 6, 7, 6, 5 }, mesh.triangles);
		// Top is the smaller GUI y, −0.1, so (0.3, −0.1) becomes world (0.6, 0.2).
		Near(new Vector3(0.6f, 0.2f, 0.1f), World(gauge, 0));		// top right of (0.1..0.3, -0.1..0) in GUI units
		Near(new Vector3(0.2f, 0f, 0.1f), World(gauge, 3));
		// The second rectangle spans GUI x −0.2..−0.1 and y 0..0.1; its bottom left becomes world
		// (−0.4, −0.2).
		Near(new Vector3(-0.4f, -0.2f, 0.1f), World(gauge, 7));
		Assert.Equal(new Vector2(0.25f, 1), mesh.uv[0]);			// texture cells count from the top, as in GUITextureEx
		Assert.Equal(new Vector2(0, 0.5f), mesh.uv[3]);
		Assert.Equal(new Vector2(0.5f, 0), mesh.uv[7]);
		Assert.All(mesh.colors, c => Assert.Equal(0.25f, c.a));

		// Clear drops earlier rectangles, leaving only the one added afterwards.
		gauge.Clear();
		gauge.AddRectangle(new Rect(0, 0, 0.1f, 0.1f), new Rect(0, 0, 1, 1));
		Host.Step();
		Assert.Equal(4, MeshOf(gauge).vertexCount);
		gauge.enabled = false;
		Assert.False(Helper(gauge).activeSelf);
		GUIVertices bare = GUIVertices.CreateGUIMaterial(new GameObject("gui"), Resources.Load<Material>("General/res/Materials/GUIGaugeMaterial"), 0.5f);
		bare.AddRectangle(new Rect(0, 0, 0.1f, 0.1f), new Rect(0, 0, 1, 1));
		Host.Step();
		Assert.False(Helper(bare).renderer.enabled);		// a material without a texture draws nothing
	}

	[Fact]
	public void SplashSlidesInFromTheRightFadesAndRemovesItself()
	{
		var go = new GameObject("gui");
		var tex = new Texture2D(128, 64);
		GUISplash.CreateSplash(go, tex, 0.5f);
		// Fetched before the first step: index 0 is the picture and index 1 its shadow.
		GUITextureEx[] layers = go.GetComponents<GUITextureEx>();
		Host.Step();
		Assert.InRange(Helper(layers[0]).transform.position.x, 1.99f, 2f);	// x = 1 in GUI units: off the right side

		Host.Run(1f);		// half of the 2 s period
		Assert.Same(tex, Helper(layers[0]).renderer.sharedMaterial.mainTexture);
		// At t = 1 of p = 2 the picture is at 1 − 1/4 = 0.75, world 1.5; the shadow's 1 − 1/2 =
		// 0.5 puts it ahead at world 1.0, and 0.05 higher.
		Near(new Vector3((1 - 0.25f) * 2, -0.5f * 2, 0), Helper(layers[0]).transform.position);		// 1 - t²/p²
		Near(new Vector3((1 - 0.5f) * 2, -0.45f * 2, 0.2f), Helper(layers[1]).transform.position);	// the shadow: 1 - t/p
		Assert.InRange(MeshOf(layers[0]).colors[0].a, 0.99f, 1f);
		Assert.InRange(MeshOf(layers[1]).colors[0].a, 0.24f, 0.26f);
		// Height is the 0.5 passed in; width 1 follows the 2:1 texture.
		Near(new Vector3(1, 0.5f, 0.5f), Helper(layers[0]).transform.localScale);

		Host.Run(0.5f);
		Assert.InRange(MeshOf(layers[0]).colors[0].a, 0.49f, 0.51f);
		Host.Run(1f);
		// By 2.5 s the splash has removed itself, both layers and their helpers.
		Assert.Null(go.GetComponent<GUISplash>());
		Assert.Empty(go.GetComponents<GUITextureEx>());
		Assert.True(Helper(layers[0]) == null && Helper(layers[1]) == null);
	}

	[Fact]
	public void SpeechBubbleTypesLinesUnderABalloonThatFollowsItsWorldPosition()
	{
		TexturedMaterial("General/res/Materials/DefaultFontMaterial", 512, 256);
		TexturedMaterial("General/res/Materials/TextBackMaterial", 64, 64);
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		// The view is 2 · 10 · tan 30° ≈ 11.55 world units high and spans one GUI unit, so a world
		// unit is about 0.0866 GUI units.
		float unit = (float)(1 / (2 * 10 * System.Math.Tan(System.Math.PI / 6)));	// one world unit at 10 in front, in GUI units (60° field)

		var go = new GameObject("talker");
		GUISpeechBubble bubble = GUISpeechBubble.Attach(go, new Vector3(1, -1, 0));
		GUIVertices balloon = go.GetComponent<GUIVertices>();
		GUITextEx[] lines = go.GetComponents<GUITextEx>();
		bubble.text = new[] { "abc", "de", "fgh" };
		Host.Run(0.25f);

		// the text block is 3 characters by 2 lines of 0.08; the balloon sits above the point
		Vector2 size = new Vector2(1.5f * 0.08f, 2 * 0.08f - 0.01f);
		// Eleven quads.
		Assert.Equal(44, MeshOf(balloon).vertexCount);
		Assert.True(Helper(balloon).renderer.enabled);
		// The balloon's centre is 0.04 plus half the block height above the point's GUI (unit,
		// unit), then doubled with y negated.
		Near(new Vector3(unit * 2, -(unit - 0.04f - size.y / 2) * 2, 0.2f), Helper(balloon).transform.position);
		// Vertex 2 is the top left: the block's half size plus a margin of 0.05.
		Near(new Vector3(-size.x / 2 - 0.05f, size.y / 2 + 0.05f, 0), MeshOf(balloon).vertices[2]);
		Assert.Equal("ab", lines[0].text);				// a character every 0.1 s
		Assert.False(Helper(lines[1]).activeSelf);

		Host.Run(0.55f);		// "abc" then "de" are out: the third line comes in and the first scrolls away
		Assert.Equal("de", lines[0].text);
		Assert.Equal("fg", lines[1].text);
		Assert.Equal("abc", lines[2].text);
		// The line scrolled away sits in lines[2] and fades out over about a second.
		Assert.InRange(lines[2].color.a, 0.3f, 0.7f);
		Host.Run(1f);
		Assert.Equal("fgh", lines[1].text);
		Assert.True(lines[2].color.a < 0.05f);

		bubble.position = new Vector3(0, 0, 0);
		Host.Step();
		// At the camera axis the point is GUI (0, 0), and the balloon keeps the same offset above
		// it.
		Near(new Vector3(0, (0.04f + size.y / 2) * 2, 0.2f), Helper(balloon).transform.position);

		// a new, shorter text is typed from its start
		bubble.text = new[] { "ij" };
		Host.Run(0.15f);
		// One character after 0.15 s means typing restarted at the new text's start.
		Assert.Equal("i", lines[0].text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void FrameAndStretchTextureDrawAtTheirPositions()
	{
		// Aspect 1.6 scales GUIFrame's x.
		Host.SetScreen(1280, 800);
		var tex = new Texture2D(64, 32);
		GUIFrame frame = GUIFrame.CreateGUITexture(new GameObject("gui"), tex, new Vector2(0.75f, 0.25f), 0.4f, new Rect(0, 0, 1, 1), 0.7f);
		GUIStretchTexture stretch = GUIStretchTexture.CreateGUITexture(new GameObject("gui"), tex, new Rect(0.1f, 0.2f, 0.4f, 0.2f), new Rect(0, 0, 0.5f, 0.5f), 0.6f);
		Host.Step();

		Assert.True(Helper(frame).renderer.enabled);
		Assert.Equal("GameGUI", Helper(frame).renderer.sharedMaterial.shader.name);
		// Frame coordinates run 0..1 from the top left: x = (2 · 0.75 − 1) · 1.6 = 0.8, y = 1 − 2
		// · 0.25 = 0.5, z = 1 − 0.7.
		Near(new Vector3(0.5f * 1.6f, 0.5f, 0.3f), Helper(frame).transform.position);	// 0..1 from the top left
		Near(new Vector3(0.8f, 0.4f, 0.4f), Helper(frame).transform.localScale);
		// The stretched texture's centre (0.3, 0.3) doubles to (0.6, −0.6); its scale is the
		// rect's size.
		Near(new Vector3(0.6f, -0.6f, 0.4f), Helper(stretch).transform.position);
		Near(new Vector3(0.4f, 0.2f, 1), Helper(stretch).transform.localScale);
		Assert.Equal(new Vector2(0.5f, 1), MeshOf(stretch).uv[0]);
		Assert.Same(tex, Helper(stretch).renderer.sharedMaterial.mainTexture);
	}

	[Fact]
	public void ColorLineDrawsACircleOfItsRadiusWidthAndColour()
	{
		var go = new GameObject("ring");
		LineRenderer line = go.AddComponent<LineRenderer>();
		ColorLine ring = go.AddComponent<ColorLine>();
		ring.radius = 2;
		ring.width = 0.5f;
		ring.color = Color.red;
		Host.Step();

		// 33 points for 32 segments, the last closing the circle; index 8 is a quarter turn from
		// +x to +z.
		Assert.Equal(33, line.positionCount);
		Near(new Vector3(2, 0, 0), line.GetPosition(0));
		Near(new Vector3(0, 0, 2), line.GetPosition(8));
		Near(new Vector3(-2, 0, 0), line.GetPosition(16));
		Near(line.GetPosition(0), line.GetPosition(32));
		Assert.False(line.useWorldSpace);
		Assert.Equal(0.5f, line.startWidth);
		Assert.Equal(0.5f, line.endWidth);
		// The colour reaches the line through its material's texture.
		Assert.Equal(Color.red, ((Texture2D)line.sharedMaterial.mainTexture).GetPixel(0, 0));
	}

	[Fact]
	public void BackgroundIsTheCurvedMeshWithTheMaterialItIsGiven()
	{
		GameBackground back = new GameObject("back").AddComponent<GameBackground>();
		Host.Step();
		GameObject helper = Helper(back);
		Assert.Equal(11, helper.layer);
		// Hidden until a material is given.
		Assert.False(helper.renderer.enabled);

		Mesh mesh = MeshOf(back);
		// Four vertices to each of 20 segments.
		Assert.Equal(80, mesh.vertexCount);
		Near(new Vector3(1, 1, 0), mesh.vertices[0]);
		Near(new Vector3(-1, -1, 0), mesh.vertices[79]);
		float t = 0.25f;		// segment 10 starts at (10/20)²
		// Segment k starts at t = (k/20)², bunching segments toward the start; the angle t · π
		// bends the edge from (1, 1, 0) over a half circle.
		Near(new Vector3(1, Mathf.Cos(t * Mathf.PI), Mathf.Sin(t * Mathf.PI)), mesh.vertices[40]);
		// A logistic curve centred on t = 0.5: at t = 0.25, 1 − 1/(1 + e^3.25) ≈ 0.963.
		Assert.Equal(1 - 1 / (1 + Mathf.Exp(13 * (0.5f - t))), mesh.uv[40].y, 4);
		Near(Vector3.one * 1.58f, helper.transform.localScale);

		Material start = TexturedMaterial("StartBackMaterial", 16, 16), penalty = TexturedMaterial("StartBackMaterial2", 16, 16);
		// Assigning a material enables the renderer; a later one replaces it on the same helper.
		back.material = start;
		Host.Step();
		Assert.True(helper.renderer.enabled);
		Assert.Same(start, helper.renderer.sharedMaterial);
		back.material = penalty;
		Host.Step();
		Assert.Same(penalty, helper.renderer.sharedMaterial);
	}
}
