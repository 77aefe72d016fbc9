/*
 * The start: does the host's part for the scripts. It builds the scene that they look up, with a
 * wall and a short row of fences, plays frames, prints a path around the wall, saves the game to
 * an XML file and loads it back, and quits.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

public static class Scene
{
    /// <summary>The child parts that Fence shows and hides, each with a blank Renderer and Collider.</summary>
    public static readonly string[] FenceParts = {
        "FencePole", "FencePoleDestructed", "NorthFence", "NorthFenceDestructed", "WestFence", "WestFenceDestructed",
        "NorthWestFence", "NorthWestFenceDestructed", "NorthEastFence", "NorthEastFenceDestructed" };

    /// <summary>Builds the objects that the scripts find by name, on an empty scene.</summary>
    public static void Build()
    {
        Host.Reset();
        new GameObject("Serialize Manager").AddComponent<SerializeManager>();

        ShaderManager shaders = new GameObject("Shader Manager").AddComponent<ShaderManager>();
        shaders.ActiveObject = Shader.Find("FFYL/Active Object");
        shaders.ActiveObjectOutline = Shader.Find("FFYL/Active Object Outline");
        shaders.ActiveObjectShadow = Shader.Find("FFYL/Active Object Shadow");
        shaders.ActiveObjectShadowOutline = Shader.Find("FFYL/Active Object Shadow Outline");
        shaders.ActiveObjectWind = Shader.Find("FFYL/Active Object Wind");
        shaders.ActiveObjectOutlineWind = Shader.Find("FFYL/Active Object Outline Wind");
        shaders.ActiveObjectShadowWind = Shader.Find("FFYL/Active Object Shadow Wind");
        shaders.ActiveObjectShadowOutlineWind = Shader.Find("FFYL/Active Object Shadow Outline Wind");
        shaders.ActiveObjectShadowCutout = Shader.Find("FFYL/Active Object Shadow Cutout");
        shaders.ActiveObjectShadowCutoutOutline = Shader.Find("FFYL/Active Object Shadow Cutout Outline");
        shaders.ActiveObjectShadowTransparent = Shader.Find("FFYL/Active Object Shadow Transparent");
        shaders.ActiveObjectShadowTransparentOutline = Shader.Find("FFYL/Active Object Shadow Transparent Outline");

        GameObject mainCamera = new GameObject("Camera Main");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<SepiaToneEffect>().shader = Shader.Find("Hidden/Sepia Tone");
        new GameObject("Camera Map").AddComponent<Camera>();
        new GameObject("Debug");

        GameObject game = new GameObject("Game State");
        game.AddComponent<GameState>();
        game.AddComponent<PlakatScreenshot>();
    }

    /// <summary>A wall of Blocking cells from (fromX, fromZ) to (toX, toZ), marked on Start.</summary>
    public static BlockingAreaObject AddWall(int fromX, int fromZ, int toX, int toZ)
    {
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(fromX, 0, fromZ);
        BlockingAreaObject area = wall.AddComponent<BlockingAreaObject>();
        area.ToOffset = new Vector2(toX - fromX, toZ - fromZ);
        return area;
    }

    /// <summary>Places a fence as the game's fence prefab is laid out, and connects it.</summary>
    public static Fence AddFence(int x, int z)
    {
        GameObject go = new GameObject("Fence");
        go.transform.position = new Vector3(x, 0, z);
        foreach (string partName in FenceParts)
        {
            GameObject part = new GameObject(partName);
            part.AddComponent<Renderer>();
            part.AddComponent<Collider>();
            part.transform.parent = go.transform;
        }
        go.AddComponent<BlockingObject>();
        go.AddComponent<SerializableAgent>();
        go.AddComponent<MouseOverHighlight>();
        Fence fence = go.AddComponent<Fence>();
        fence.OnCreate();
        return fence;
    }

    /// <summary>Saves GameState and every registered agent to the file.</summary>
    public static void Save(string file)
    {
        SerializeManager manager = StandardControl.GetSerializeManager();
        manager.OnPreSerialize();
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        SerializerXmlWriter writer = new SerializerXmlWriter(XmlWriter.Create(file, settings));
        writer.OnSerializationStart();
        writer.WriteStartElement("Save");
        GameState.OnSerialize(writer);
        foreach (SerializableBase agent in manager.SerializableObjects.Values)
        {
            agent.OnSerialize(writer);
        }
        writer.WriteEndElement();
        writer.OnSerializationEnd();
    }

    /// <summary>Loads the file into GameState and the registered agents, by their Id.</summary>
    public static void Load(string file)
    {
        SerializeManager manager = StandardControl.GetSerializeManager();
        manager.CallOnPreDeserialize();
        using (XmlReader xml = XmlReader.Create(file))
        {
            SerializerXmlReader reader = new SerializerXmlReader(xml);
            GameState.OnDeserialize(reader);
            while (xml.ReadToFollowing("Serializable") && xml.Read() && xml.MoveToContent() == XmlNodeType.Element)
            {
                int id = int.Parse(xml.GetAttribute("Id"));
                manager.GetRegisteredObject(id).OnDeserialize(reader, id, int.Parse(xml.GetAttribute("Version")));
            }
        }
        foreach (SerializableBase agent in manager.SerializableObjects.Values)
        {
            agent.OnDeserializationComplete();
        }
        manager.CallOnDeserializeListeners();
    }
}

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Scene.AddWall(50, 40, 50, 60);
        for (int x = 20; x < 24; x++)
        {
            Scene.AddFence(x, 30);
        }
        Host.Frame(10);

        Console.WriteLine("Path around the wall: " + string.Join(" ", AStar.GetPath(new Vector3(45, 0, 50), new Vector3(55, 0, 50))));

        string file = Path.Combine(Application.persistentDataPath, "save.xml");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scene.Save(file);
        Console.WriteLine("Saved to " + file);
        Scene.Load(file);
        Console.WriteLine("Loaded game: player '" + GameState.PlayerName + "', time " + GameState.Time + ", difficulty " + GameState.DifficultyModifier + ", tutorial " + GameState.TutorialMode + ", peaceful " + GameState.PeacefulMode);
        foreach (Fence fence in UnityEngine.Object.FindObjectsOfType(typeof(Fence)))
        {
            Console.WriteLine("Loaded fence " + fence.GetId() + " at " + fence.transform.position + ", health " + fence.GetHealth());
        }

        GameState.Quit();
        Console.WriteLine("Quit: playing " + Application.isPlaying);
    }
}
