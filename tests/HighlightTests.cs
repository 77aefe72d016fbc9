/*
 * Tests of MouseOverHighlight. Each test first calls AddHighlighted, which builds a GameObject
 * whose Renderer holds one material per shader name and runs a frame. The test then sends
 * OnMouseEnter and OnMouseExit and checks the material shaders, the outline colour and width, and
 * the render queue. The GameObject is kept in the static Highlighted field, so the helper and the
 * test work on the same object.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// An AllowableFeature whose IsAllowed just returns Allowed. Allowed starts false, so a highlight
/// on the same object is refused until a test sets it true.
/// </summary>
public class Refusal : AllowableFeature
{
    public bool Allowed;

    public override bool IsAllowed()
    {
        return Allowed;
    }
}

public class HighlightTests : SceneTest
{
    /// <summary>
    /// Set by each AddHighlighted call, and each call replaces the object from the call before.
    /// </summary>
    static GameObject Highlighted;

    static Material[] AddHighlighted(MouseOverHighlightType type, params string[] shaders)
    {
        Highlighted = new GameObject("Highlighted");
        Renderer renderer = Highlighted.AddComponent<Renderer>();
        // Creates one material per name, in the same order, so each index in the returned array
        // matches the position of its shader name.
        renderer.materials = Array.ConvertAll(shaders, name => new Material(Shader.Find(name)));
        Highlighted.AddComponent<MouseOverHighlight>().Type = type;
        // A frame is run before returning, so the components have already been through a frame
        // when the test sends its first message.
        Host.Frame();
        return renderer.materials;
    }

    [Fact]
    public void MouseEnterSwapsInTheOutlineShadersAndMouseExitSwapsThemBack()
    {
        // The third material uses Standard, which has no outline counterpart, and the test checks
        // that the swap leaves it alone.
        Material[] materials = AddHighlighted(MouseOverHighlightType.NPC, "FFYL/Active Object", "FFYL/Active Object Shadow Wind", "Standard");
        ShaderManager shaders = StandardControl.GetShaderManager();

        Highlighted.SendMessage("OnMouseEnter");
        Assert.Same(shaders.ActiveObjectOutline, materials[0].shader);
        Assert.Same(shaders.ActiveObjectShadowOutlineWind, materials[1].shader);
        Assert.Equal("Standard", materials[2].shader.name);
        // An NPC gets the NPC outline colour, width 0.1 and the player-highlight render queue.
        Assert.Equal(GameState.NpcOutlineColor, materials[0].GetColor("_OutlineColor"));
        Assert.Equal(0.1f, materials[0].GetFloat("_Outline"));
        Assert.Equal(Helper.PlayerHighlightRenderQueue, materials[0].renderQueue);

        Highlighted.SendMessage("OnMouseExit");
        // Exit puts back the plain shaders and the ordinary object render queue.
        Assert.Same(shaders.ActiveObject, materials[0].shader);
        Assert.Same(shaders.ActiveObjectShadowWind, materials[1].shader);
        Assert.Equal(Helper.ObjectRenderQueue, materials[0].renderQueue);
    }

    [Fact]
    public void HeldBackByAFeatureOutsideGameModeAndOverTheGui()
    {
        Material[] materials = AddHighlighted(MouseOverHighlightType.Object, "FFYL/Active Object");
        // Refusal is added with Allowed still false, so the first enter must leave the shader
        // unchanged.
        Refusal refusal = Highlighted.AddComponent<Refusal>();
        Highlighted.SendMessage("OnMouseEnter");
        Assert.Equal("FFYL/Active Object", materials[0].shader.name);

        refusal.Allowed = true;
        // The feature now allows the highlight, but Menu mode still blocks it.
        GameState.Mode = GameMode.Menu;
        Highlighted.SendMessage("OnMouseEnter");
        Assert.Equal("FFYL/Active Object", materials[0].shader.name);

        GameState.Mode = GameMode.Game;
        // Back in Game mode, the mouse being over the GUI blocks the highlight.
        GameState.IsMouseOverGui = true;
        Highlighted.SendMessage("OnMouseEnter");
        Assert.Equal("FFYL/Active Object", materials[0].shader.name);

        // Two frames pass before the next enter, and that enter is accepted, switching to the
        // Outline shader.
        Host.Frame(2);
        Highlighted.SendMessage("OnMouseEnter");
        Assert.Equal("FFYL/Active Object Outline", materials[0].shader.name);
        // Going into Dialog mode and running one frame removes the highlight without any
        // OnMouseExit.
        GameState.Mode = GameMode.Dialog;
        Host.Frame();
        Assert.Equal("FFYL/Active Object", materials[0].shader.name);
    }

    [Fact]
    public void TaskMarkerOnlySwitchesItsOutlineWidth()
    {
        Material[] materials = AddHighlighted(MouseOverHighlightType.TaskMarker, "FFYL/Active Object Outline");
        materials[0].SetColor("_OutlineColor", Color.white);

        Highlighted.SendMessage("OnMouseEnter");
        Assert.Equal(0.1f, materials[0].GetFloat("_Outline"));
        Assert.Equal(Helper.TaskMarkerRenderQueue, materials[0].renderQueue);
        Highlighted.SendMessage("OnMouseExit");
        // Exit only sets the width to 0. The shader and colour stay.
        Assert.Equal(0f, materials[0].GetFloat("_Outline"));
        Assert.Equal("FFYL/Active Object Outline", materials[0].shader.name);
        Assert.Equal(Color.white, materials[0].GetColor("_OutlineColor"));
    }

    [Fact]
    public void MouseUpWhileGoingInMouseDirectionResendsMouseDown()
    {
        AddHighlighted(MouseOverHighlightType.Object, "FFYL/Active Object");
        GameObject child = new GameObject("Child");
        child.transform.parent = Highlighted.transform;
        // The counter sits on a child, so it counts only the mouse-downs that reach the
        // highlighted object's children.
        MessageCounter counter = child.AddComponent<MessageCounter>();
        Highlighted.SendMessage("OnMouseEnter");

        Host.Release(KeyCode.Mouse0);
        Host.Frame();
        // Releasing the button in the normal case resends nothing.
        Assert.Equal(0, counter.MouseDowns);

        GameState.IsGoingInMouseDirection = true;
        Host.Release(KeyCode.Mouse0);
        Host.Frame();
        // The flag is cleared at once because the SceneTest constructor does not reset it, and it
        // would otherwise carry over into later tests.
        GameState.IsGoingInMouseDirection = false;
        Assert.Equal(1, counter.MouseDowns);
    }
}
