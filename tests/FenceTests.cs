/*
 * Builds fences on grid cells and checks three things: how a fence registers itself, which
 * connectors and pole it shows given its neighbours, and how damage swaps in destructed parts
 * while zero health removes it. Shown reads the renderer's enabled flag on a named child part. The
 * cases expect a west connector when a fence sits one cell west, a north one when a fence sits one
 * cell north, and a north-east one for a fence diagonally north-east. The pole hides on the middle
 * of a straight or diagonal row but shows at a corner.
 */
using UnityEngine;
using Xunit;

public class FenceTests : SceneTest
{
    static bool Shown(Fence fence, string part)
    {
        return fence.transform.Find(part).renderer.enabled;
    }

    [Fact]
    public void AwakeRegistersTheFenceAndMarksAFenceCell()
    {
        Fence fence = Scene.AddFence(20, 30);

        Assert.Same(fence, GameState.Fences[20, 30]);
        // The fence is expected both in the GameState table at its cell and as a Fence blocking
        // type in the A* grid.
        Assert.Equal(AStar.BlockingType.Fence, AStar.Instance.GetBlockingType(20, 30));
    }

    [Fact]
    public void StraightRowHidesTheMiddlePole()
    {
        Fence west = Scene.AddFence(20, 30);
        Fence middle = Scene.AddFence(21, 30);
        Fence east = Scene.AddFence(22, 30);

        Assert.False(west.ShowWestFence);
        Assert.True(middle.ShowWestFence && Shown(middle, "WestFence"));
        Assert.True(east.ShowWestFence);
        Assert.True(Shown(west, "FencePole") && Shown(east, "FencePole"));
        Assert.False(Shown(middle, "FencePole"));
    }

    [Fact]
    public void CornerShowsNorthConnectorAndCornerPole()
    {
        Scene.AddFence(20, 30);
        Fence corner = Scene.AddFence(21, 30);
        Fence north = Scene.AddFence(21, 31);

        Assert.True(corner.ShowWestFence && corner.ShowNorthFence && Shown(corner, "NorthFence"));
        Assert.True(Shown(corner, "FencePole"));
        Assert.False(north.ShowNorthFence || north.ShowWestFence);
    }

    [Fact]
    public void DiagonalShowsNorthEastConnectors()
    {
        Fence first = Scene.AddFence(20, 30);
        Fence middle = Scene.AddFence(21, 31);
        Scene.AddFence(22, 32);

        Assert.True(first.ShowNorthEastFence && middle.ShowNorthEastFence && Shown(middle, "NorthEastFence"));
        Assert.False(first.ShowWestFence || first.ShowNorthFence || first.ShowNorthWestFence);
        Assert.False(Shown(middle, "FencePole"));
    }

    [Fact]
    public void BelowHalfHealthShowsTheDestructedParts()
    {
        Scene.AddFence(20, 30);
        Fence fence = Scene.AddFence(21, 30);
        fence.SetHealthPercentage(0.5f);
        Assert.True(Shown(fence, "WestFence") && !Shown(fence, "WestFenceDestructed"));

        fence.SetHealthPercentage(0.4f);
        // The threshold lies between 0.5 and 0.4 health. At 0.5 the intact parts still show; at
        // 0.4 IsDestructed is true and each part gives way to its Destructed twin.
        Assert.True(fence.IsDestructed());
        Assert.True(Shown(fence, "WestFenceDestructed") && Shown(fence, "FencePoleDestructed"));
        Assert.False(Shown(fence, "WestFence") || Shown(fence, "FencePole"));
    }

    [Fact]
    public void ZeroHealthDestroysTheFenceAndReconnectsItsNeighbours()
    {
        Scene.AddFence(20, 30);
        Fence fence = Scene.AddFence(21, 30);
        Fence east = Scene.AddFence(22, 30);
        Host.Frame();
        int id = fence.GetId();

        fence.SetHealth(0);

        // The check relies on the engine's overloaded equality reporting a destroyed object as
        // null, while the C# reference itself is still set.
        Assert.True(fence == null);
        Assert.Null(GameState.Fences[21, 30]);
        Assert.Equal(AStar.BlockingType.Free, AStar.Instance.GetBlockingType(21, 30));
        // With the middle fence gone, east has no west neighbour, so its connector hides and its
        // pole, no longer mid-row, shows again.
        Assert.False(east.ShowWestFence);
        Assert.True(Shown(east, "FencePole"));
        // The id is checked after OnPreSerialize, by which point the destroyed fence is expected
        // to be unregistered.
        StandardControl.GetSerializeManager().OnPreSerialize();
        Assert.False(StandardControl.GetSerializeManager().IsIdRegistered(id));
    }
}
