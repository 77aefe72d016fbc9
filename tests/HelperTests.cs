/*
 * Tests the static Helper functions on a three-level hierarchy of root, child and leaf. Each part
 * has its own tag and shader, a renderer with one material, and a collider. xUnit builds a new
 * instance, and so a fresh hierarchy, for each test. The tests cover grid snapping, the recursive
 * setters, child lookup by name, the nearest tagged object with an optional component filter,
 * progress bars drawn as clipped GUI groups, texture combining and the solid texture from
 * resources.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : SceneTest
{
    readonly GameObject root, child, leaf;

    public HelperTests()
    {
        root = Part("Root", null, "Player", "FFYL/Active Object");
        child = Part("Child", root, "Untagged", "Standard");
        leaf = Part("Leaf", child, "Untagged", "FFYL/Character 2 Layer");
    }

    static GameObject Part(string name, GameObject parent, string tag, string shader)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        if (parent != null) go.transform.parent = parent.transform;
        // A one-material array makes index 0 in MaterialOf the material built with the named
        // shader.
        go.AddComponent<Renderer>().materials = new[] { new Material(Shader.Find(shader)) };
        go.AddComponent<Collider>();
        return go;
    }

    static Material MaterialOf(GameObject go)
    {
        return go.renderer.materials[0];
    }

    [Fact]
    public void GridPositionSnapsToTheNearestCell()
    {
        // Each coordinate rounds to the nearest integer: 1.4 to 1, 2.6 to 3 and -0.6 to -1. The
        // two-argument form takes x and z and returns y as 0, so (2.4, 3.6) gives (2, 0, 4).
        Assert.Equal(new Vector3(1, 3, -1), Helper.GetGridPosition(new Vector3(1.4f, 2.6f, -0.6f)));
        Assert.Equal(new Vector3(2, 0, 4), Helper.GetGridPosition(2.4f, 3.6f));
    }

    [Fact]
    public void RecursiveSettersReachEveryChild()
    {
        // Root, which carries the Player tag passed as the third argument, keeps layer 0, while
        // child and leaf get 8.
        Helper.SetLayerRecursively(root, 8, "Player");
        Assert.Equal(new[] { 0, 8, 8 }, new[] { root.layer, child.layer, leaf.layer });

        Helper.SetVisibilityRecursively(root, false);
        Helper.SetColliderEnabledRecursively(root, false);
        Assert.False(leaf.renderer.enabled || leaf.collider.enabled || root.renderer.enabled);

        Helper.SetMaterialColorRecursively(root.transform, new Color(1, 0, 0));
        Assert.Equal(new Color(1, 0, 0), MaterialOf(leaf).GetColor("_Color"));

        Helper.SetShaderRenderQueueRecursively(root, 3000);
        // Root and leaf get queue 3000, but child, the only part on the Standard shader, keeps
        // 2000.
        Assert.Equal(new[] { 3000, 2000, 3000 }, new[] { MaterialOf(root).renderQueue, MaterialOf(child).renderQueue, MaterialOf(leaf).renderQueue });

        Helper.SetAllMaterialShadersRecursively(root, Shader.Find("Plain"));
        Assert.Equal("Plain", MaterialOf(leaf).shader.name);

        Assert.Same(leaf.transform, Helper.GetChildRecursively(root.transform, "Leaf"));
        Assert.Null(Helper.GetChildRecursively(root.transform, "Missing"));
    }

    [Fact]
    public void NearestObjectWithTagHonoursTheMatch()
    {
        GameObject near = Part("Near", null, "Zombie", "Standard");
        near.transform.position = new Vector3(3, 0, 0);
        GameObject middle = Part("Middle", null, "Zombie", "Standard");
        middle.transform.position = new Vector3(5, 0, 0);
        // Allowed on Refusal is the filter. Near has no Refusal, so the filtered search logs that
        // and passes it over; Middle is refused and Far is accepted. The unfiltered search still
        // returns Near.
        middle.AddComponent<Refusal>();
        GameObject far = Part("Far", null, "Zombie", "Standard");
        far.transform.position = new Vector3(10, 0, 0);
        far.AddComponent<Refusal>().Allowed = true;

        Assert.Same(near, Helper.FindNearestGameObjectWithTag(Vector3.zero, "Zombie"));
        Assert.Same(far, Helper.FindNearestGameObjectWithTag<Refusal>(Vector3.zero, "Zombie", refusal => refusal.Allowed));
        Assert.True(Logged("Near does not have component Refusal in search for tag 'Zombie'"));
    }

    [Fact]
    public void ProgressBarClipsTheOverlay()
    {
        Texture2D background = new Texture2D(1, 1), overlay = new Texture2D(1, 1);
        Helper.DrawProgressBar(new Rect(10, 20, 100, 8), background, overlay, 0.25f, 4);
        // At 0.25 the group clipping the overlay spans 28 of the bar's 100 pixels from x 10. At
        // 1.5 with a 6 as sixth argument, it spans x 14 to 104, and inside it the overlay is
        // shifted by -4 to stay aligned with the bar.
        Helper.DrawProgressBar(new Rect(10, 20, 100, 8), background, overlay, 1.5f, 4, 6);

        Drawing[] drawn = Host.Drawn.ToArray();
        Assert.Equal(new[] { "DrawTexture", "BeginGroup", "DrawTexture", "EndGroup" }, drawn.Take(4).Select(drawing => drawing.Kind));
        Assert.Same(background, drawn[0].Item);
        Assert.Equal(new Rect(10, 20, 28, 8), drawn[1].Rect);
        Assert.Same(overlay, drawn[2].Item);
        Assert.Equal(new Rect(14, 20, 90, 8), drawn[5].Rect);
        Assert.Equal(new Rect(-4, 0, 100, 8), drawn[6].Rect);
    }

    [Fact]
    public void CombinedTextureCopiesTheOverlayBlockIntoACopyOfTheBase()
    {
        Texture2D background = new Texture2D(4, 4), overlay = new Texture2D(4, 4);
        background.SetPixels(Enumerable.Repeat(new Color(1, 0, 0), 16).ToArray());
        overlay.SetPixels(Enumerable.Repeat(new Color(0, 0, 1), 16).ToArray());

        // The 2 by 2 block at (1, 1) covers pixels (1, 1) to (2, 2), indexed as row * 4 + column.
        // Pixels outside it keep red, and the base texture is left unchanged, so the result is a
        // copy.
        Color[] combined = Helper.GetCombinedTexture(background, overlay, new Rect(1, 1, 2, 2)).GetPixels();

        Assert.Equal(new Color(0, 0, 1), combined[1 * 4 + 1]);
        Assert.Equal(new Color(0, 0, 1), combined[2 * 4 + 2]);
        Assert.Equal(new Color(1, 0, 0), combined[0]);
        Assert.Equal(new Color(1, 0, 0), combined[3 * 4 + 3]);
        Assert.All(background.GetPixels(), pixel => Assert.Equal(new Color(1, 0, 0), pixel));
    }

    [Fact]
    public void SolidTextureIsLoadedFromResources()
    {
        // Expects the texture named solid from resources, with a white first pixel.
        Texture2D solid = Helper.GetSolidTexture();

        Assert.Equal("solid", solid.name);
        Assert.Equal(Color.white, solid.GetPixels()[0]);
    }
}
