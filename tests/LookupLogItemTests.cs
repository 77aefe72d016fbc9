/*
 * Checks that StandardControl finds its managers and cameras by object name, with the current
 * camera chosen by GameMode. It also checks that DebugUtil.Log writes nothing for any DebugType,
 * and that the static item rules hold at the edges of their ranges.
 */
using System;
using UnityEngine;
using Xunit;

public class LookupLogItemTests : SceneTest
{
    [Fact]
    public void StandardControlFindsTheNamedObjectsAndTheCurrentCamera()
    {
        Assert.Same(GameObject.Find("Serialize Manager").GetComponent<SerializeManager>(), StandardControl.GetSerializeManager());
        Assert.Same(GameObject.Find("Shader Manager").GetComponent<ShaderManager>(), StandardControl.GetShaderManager());
        Camera main = GameObject.Find("Camera Main").GetComponent<Camera>();
        Assert.Same(main, StandardControl.GetMainCamera());
        // In Game mode the current camera is the main one. The Map mode set below does not need
        // undoing, because the next test's constructor sets Game mode again.
        Assert.Same(main, StandardControl.GetCurrentCamera());

        GameState.Mode = GameMode.Map;
        Assert.Same(GameObject.Find("Camera Map").GetComponent<Camera>(), StandardControl.GetCurrentCamera());
    }

    [Fact]
    public void DebugLogTakesEveryTypeAndAllAreSwitchedOff()
    {
        // Each DebugType is passed through all three Log overloads, and the log must still be
        // empty afterwards.
        foreach (DebugType type in Enum.GetValues(typeof(DebugType)))
        {
            DebugUtil.Log(type);
            DebugUtil.Log("message", type);
            DebugUtil.Log("message", null, type);
        }

        Assert.Empty(Host.Logged);
    }

    [Fact]
    public void ItemRulesAtTheEdgesOfTheirRanges()
    {
        // Scrap is only metallic, Corn and Gras are organic plus a colour, and Wood has no
        // properties.
        Assert.Equal(new[] { ItemProperties.Metallic }, Item.GetProperties(ItemType.Scrap));
        Assert.Equal(new[] { ItemProperties.Organic, ItemProperties.Yellow }, Item.GetProperties(ItemType.Corn));
        Assert.Equal(new[] { ItemProperties.Organic, ItemProperties.Green }, Item.GetProperties(ItemType.Gras));
        Assert.Empty(Item.GetProperties(ItemType.Wood));

        Assert.Equal(1f, Item.GetValue(ItemType.Corn));
        Assert.Equal(0f, Item.GetValue(ItemType.Empty));
        // Checked here to show that Empty returns 0 as its set value without logging, while Wood
        // returns 0 only as a fallback and logs that its value is unset.
        Assert.Empty(Host.Logged);
        Assert.Equal(0f, Item.GetValue(ItemType.Wood));
        Assert.True(Logged("Item Value for 'Wood' is not set!"));

        // Corn and Egg are fruit, while Gras and GoldenEgg, which sit next to them, are not.
        Assert.Equal(new[] { false, true, true, false }, Array.ConvertAll(new[] { ItemType.Gras, ItemType.Corn, ItemType.Egg, ItemType.GoldenEgg }, Item.IsFruit));
        // Empty, DishEmpty and Crate are not collectable. Scrap, seed bags, and tools such as
        // Shovel, GoldenHammer and WateringCanRed are.
        Assert.Equal(new[] { false, true, true, false, false, true, true, true },
            Array.ConvertAll(new[] { ItemType.Empty, ItemType.Scrap, ItemType.SeedBagPumpkin, ItemType.DishEmpty, ItemType.Crate, ItemType.Shovel, ItemType.GoldenHammer, ItemType.WateringCanRed }, Item.IsCollectable));
        Assert.Equal(new[] { false, true, true, true, true }, Array.ConvertAll(new[] { ItemType.Potion, ItemType.Shovel, ItemType.GoldenHammer, ItemType.WateringCanRed, ItemType.SprinklerRed }, Item.IsTool));
    }
}
