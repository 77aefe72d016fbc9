using System.Collections.Generic;
using UnityEngine;

/// <summary>Properties of the items, Metallic, Organic, etc..</summary>
public enum ItemProperties {
    Metallic = 0,
    Organic = 1,
    Yellow = 2000,
    Red = 2001,
    Green = 2002,
}

/// <summary>The type of the item. Every number range represents a group.
/// Groups: Resources, Plants (Fruits, etc.), Tools</summary>
public enum ItemType {
    None = 0,
    Empty = 1,
    
    // Material Properties
    Scrap = 2,    
    ElectronicScrap = 3,

    // Basic Resources
    Wood = 4,

    WoodResource = 5,
    Coin = 6,
    Stone = 7,
    Weed = 8,
    Cloth = 9,
    Cart = 10,
    ZombieAttraction = 11,
    Herb = 12,
    Potion = 13,

    // Fruits
    Gras = 2000,
    Corn = 2001,
    Tomato = 2002,
    Wheat = 2003,
    Carrot = 2004,
    Salad = 2005,
    SugarBeet = 2006,
    Potato = 2007,
    Grape = 2008,
    Pumpkin = 2009,
    Apple = 2010,

    // Poultry
    Milk = 2011,
    Egg = 2012,
    GoldenEgg = 2013,
    
    // Seedbags
    SeedBagGras = 2100,
    SeedBagCorn = 2101,
    SeedBagTomato = 2102,
    SeedBagWheat = 2103,
    SeedBagCarrot = 2104,
    SeedBagSalad = 2105,
    SeedBagSugarBeet = 2106,
    SeedBagPotato = 2107,
    SeedBagGrape = 2108,
    SeedBagPumpkin = 2109,

    // Dishes
    DishEmpty = 3000,
    DishBakedCorn = 3001,
    DishBakedPotato = 3002,
    DishMixedVeggies = 3003,
    DishTomatoSalad = 3004,
    DishPumpkinSoup = 3005,
    DishMixedSalad = 3006,
    DishHotpot = 3007,
    DishFriedEgg = 3008,
    DishSpaghetti = 3009,
    DishPancake = 3010,
    
    // Glasses
    GlassAppleJuice = 3500,
    GlassGrapeJuice = 3501,
    GlassMilk = 3502,
    GlassEmpty = 3503,

    // Tools
    Shovel = 5000,
    WateringCan = 5001,
    Crate = 5002,
    Fertilizer = 5003,
    Axe = 5004,
    Sprinkler = 5005,
    Scythe = 5006,
    Hammer = 5007,

	GoldenShovel = 5008,
	GoldenAxe = 5009,
	GoldenScythe = 5010,
	GoldenHammer = 5011,

	WateringCanRed = 5012,
	SprinklerRed = 5013,

    FenceGate = 5014,

    // Recipes
    RecipeBakedCorn     = 6000,
    RecipeBakedPotato   = 6001,
    RecipeMixedVeggies  = 6002,
    RecipeTomatoSalad   = 6003,
    RecipePumpkinSoup   = 6004,
    RecipeMixedSalad    = 6005,
    RecipeHotpot        = 6006,
    RecipeFriedEgg      = 6007,
    RecipeSpaghetti     = 6008,
    RecipePancake       = 6009,

    // Weapons
    Slingshot = 7000,
    CornCannon = 7001,
    PumpkinCatapult = 7002,

    // Pets, Animals
    Chicken = 8000,
    Cow = 8001,
}

/// <summary>Provides static functionality to classify the given item-types.</summary>
public static class Item {

    /// <summary>Returns the properties for the given itemtype.</summary>
    public static ItemProperties[] GetProperties(ItemType type) {

        List<ItemProperties> parameters = new List<ItemProperties>();

        switch (type) {
            case ItemType.Scrap: {
                parameters.Add(ItemProperties.Metallic);
                break;
            }
            case ItemType.Corn: {
                parameters.Add(ItemProperties.Organic);
                parameters.Add(ItemProperties.Yellow);
                break;
            }
            case ItemType.Tomato: {
                parameters.Add(ItemProperties.Organic);
                parameters.Add(ItemProperties.Red);
                break;
            }
            case ItemType.Gras: {
                parameters.Add(ItemProperties.Organic);
                parameters.Add(ItemProperties.Green);
                break;
            }
        }

        return parameters.ToArray();

    }

    /// <summary>Returns the profit-value of the item by the given type</summary>
    public static float GetValue(ItemType type) {

        switch (type) {
            case ItemType.Corn: return 1f;

            default: {
                Debug.LogWarning("Item Value for '" + type + "' is not set!");
                return 0f;
            }

            case ItemType.None:
            case ItemType.Empty: {
                return 0f;
            }
        }

    }

    /// <summary>Returns true if the given item is a fruit, seed etc.</summary>
    public static bool IsFruit(ItemType type) {

        if (type >= ItemType.Corn && type <= ItemType.Egg) {
            return true;
        }

        return false;
    }

    /// <summary>Returns true if the given item can be collected.</summary>
    public static bool IsCollectable(ItemType type) {

        if (type == ItemType.Crate) {
            return false;
        }

        if (type >= ItemType.Scrap && type <= ItemType.SeedBagPumpkin) {
            return true;
        }

        if (type >= ItemType.Shovel && type <= ItemType.SprinklerRed) {
            return true;
        }

        return false;
    }

    /// <summary>Returns true if the given item is a tool</summary>
    public static bool IsTool(ItemType type) {
        if (type >= ItemType.Shovel && type <= ItemType.SprinklerRed) {
            return true;
        }

        return false;
    }
}
