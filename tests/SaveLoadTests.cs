/*
 * Tests of saving and loading through SerializeManager and of the XML readers and writers
 * underneath it. Note is an extra Serializable put next to a fence's own, and CountingListener
 * counts the save and load notifications. Several tests build fences, run a frame so their agents
 * register ids, and then save to File or check ids and logs. The XML tests write values under a
 * decimal-comma culture and read them back in the same order.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>A Serializable beside the main one, as the game's objects carry.</summary>
public class Note : Serializable
{
    /// <summary>
    /// Starts empty, so after a load the text shows whether it came from the save.
    /// </summary>
    public string Text = "";

    public override string GetSerializationName()
    {
        return "Note";
    }

    public override int GetSerializationVersion()
    {
        return 1;
    }

    protected override void OnSerialize(SerializerBaseWriter writer)
    {
        writer.Write("Text", Text);
    }

    protected override void OnDeserialize(SerializerBaseReader reader, int id, int version)
    {
        // The id and version are not used. The text is read back under the same name it was
        // written with.
        Text = reader.ReadString("Text");
    }
}

/// <summary>
/// Counts OnSerialize and OnDeserialize calls, so a test can check that one save and one load each
/// notify the listener exactly once.
/// </summary>
public class CountingListener : SerializeListener
{
    public int Saved, Loaded;

    public override void OnSerialize()
    {
        Saved++;
    }

    public override void OnDeserialize()
    {
        Loaded++;
    }
}

public class SaveLoadTests : SceneTest
{
    /// <summary>
    /// Lies inside DataPath, which SceneTest empties at the start of the run.
    /// </summary>
    static readonly string File = Path.Combine(DataPath, "save.xml");

    static SerializeManager Manager
    {
        // Looked up again on each access rather than cached.
        get { return StandardControl.GetSerializeManager(); }
    }

    static SerializableStaticAgent AddStaticAgent(int staticId)
    {
        SerializableStaticAgent agent = new GameObject("Static " + staticId).AddComponent<SerializableStaticAgent>();
        agent.StaticId = staticId;
        return agent;
    }

    [Fact]
    public void SaveAndLoadBringBackGameStateAndFences()
    {
        Fence fence = Scene.AddFence(20, 30);
        Note note = fence.gameObject.AddComponent<Note>();
        note.Text = "by the gate";
        CountingListener listener = new GameObject("Listener").AddComponent<CountingListener>();
        // The frame comes before any values are set, so the objects are registered before the
        // save.
        Host.Frame();
        GameState.PlayerName = "Ann";
        GameState.Time = 12.5f;
        GameState.DishesAccepted = 3;
        GameState.FertilityLossModifier = 0.25f;
        GameState.PeacefulMode = true;
        // Health is given as a fraction. After load, GetHealth returns 8, which means 0.8 of a
        // maximum of 10.
        fence.SetHealthPercentage(0.8f);
        Scene.Save(File);

        // Every saved value is changed before the load, so each assert below shows that the load
        // really restored it.
        GameState.PlayerName = "";
        GameState.Time = 0;
        GameState.DishesAccepted = 0;
        GameState.FertilityLossModifier = 0;
        GameState.PeacefulMode = false;
        fence.transform.position = new Vector3(25, 0, 35);
        fence.SetHealthPercentage(0.3f);
        note.Text = "";
        Scene.Load(File);

        Assert.Equal("Ann", GameState.PlayerName);
        Assert.Equal(12.5f, GameState.Time);
        Assert.Equal(3, GameState.DishesAccepted);
        Assert.Equal(0.25f, GameState.FertilityLossModifier);
        Assert.True(GameState.PeacefulMode);
        Assert.Equal(new Vector3(20, 0, 30), fence.transform.position);
        Assert.Equal(8f, fence.GetHealth());
        Assert.Equal("by the gate", note.Text);
        Assert.Equal(1, listener.Saved);
        Assert.Equal(1, listener.Loaded);
        // Cleared because the SceneTest constructor does not reset PeacefulMode, and other tests
        // expect it to start false.
        GameState.PeacefulMode = false;
    }

    [Fact]
    public void AgentsGetIdsOnStartAndAClashGetsANewOne()
    {
        Fence first = Scene.AddFence(20, 30);
        Host.Frame();
        Fence second = Scene.AddFence(21, 30);
        // The second fence takes the first fence's id before its first frame, so the clash is
        // found when it registers. It is logged, a new id is given, and the agent is registered
        // under that new id.
        second.GetComponent<SerializableAgent>().SetId(first.GetId());
        Host.Frame();

        Assert.NotEqual(first.GetId(), second.GetId());
        Assert.True(Logged("wants to register id " + first.GetId()));
        Assert.Same(second.GetComponent<SerializableAgent>(), Manager.GetRegisteredObject(second.GetId()));
    }

    [Fact]
    public void StaticAgentsRegisterUnderMinusTheirStaticId()
    {
        SerializableStaticAgent three = AddStaticAgent(3);
        AddStaticAgent(3);
        AddStaticAgent(0);
        Host.Frame();

        // Of the two agents with static id 3, the first keeps -3, and a Note added to its object
        // takes the same id.
        Assert.Same(three, Manager.GetRegisteredObject(-3));
        Assert.Equal(-3, three.gameObject.AddComponent<Note>().GetId());
        Assert.True(Logged("Duplicate priority 3"));
        // A static id of 0 is rejected as not positive.
        Assert.True(Logged("Static Id must be positive for 'Static 0'"));
    }

    [Fact]
    public void DisabledAgentIsUnregisteredBeforeTheNextSave()
    {
        Scene.AddFence(20, 30);
        Fence disabled = Scene.AddFence(24, 30);
        Host.Frame();
        // Disabled after both fences have registered. The two fences got ids 0 and 1 in the order
        // they were made.
        disabled.GetComponent<SerializableAgent>().enabled = false;
        Scene.Save(File);

        string xml = System.IO.File.ReadAllText(File);
        Assert.Contains("<Fence Id=\"0\"", xml);
        // The disabled agent was dropped before the save wrote anything, so only id 0 appears.
        Assert.DoesNotContain("<Fence Id=\"1\"", xml);
    }

    [Fact]
    public void SerializableWithoutBaseLogsAFrameLater()
    {
        new GameObject("Loose").AddComponent<Note>();
        GameObject child = new GameObject("Child");
        child.transform.parent = Scene.AddFence(20, 30).transform;
        child.AddComponent<Note>();
        // Nothing is reported until a frame has run.
        Assert.False(Logged("needs SerializableBase!"));

        Host.Frame();
        Assert.True(Logged("Loose needs SerializableBase!"));
        // The Note under a fence's object is not reported, because its parent carries the base.
        Assert.False(Logged("Child needs SerializableBase!"));
    }

    [Fact]
    public void SerializerReadsBackFractionsUnderADecimalComma()
    {
        // Under a decimal comma, a number written with the culture's separator would not read
        // back, and this test catches that.
        UseDecimalComma();
        StringWriter text = new StringWriter();
        SerializerXmlWriter writer = new SerializerXmlWriter(XmlWriter.Create(text));
        writer.OnSerializationStart();
        writer.WriteStartElement("Serializable");
        writer.Write("Position", new Vector3(1.5f, 2, -3));
        writer.Write("Rotation", new Quaternion(0.1f, 0.2f, 0.3f, 0.9f));
        writer.Write("Health", 7.5f);
        writer.WriteEndElement();
        writer.OnSerializationEnd();
        // The reader goes forward only, so values are read in the order they were written.
        SerializerXmlReader reader = new SerializerXmlReader(XmlReader.Create(new StringReader(text.ToString())));

        Assert.Equal(new Vector3(1.5f, 2, -3), reader.ReadVector());
        Assert.Equal(new Quaternion(0.1f, 0.2f, 0.3f, 0.9f), reader.ReadQuaternion());
        Assert.Equal(7.5f, reader.ReadFloat("Health"));
    }

    [Fact]
    public void XmlHelperRoundTripsEachValueKind()
    {
        UseDecimalComma();
        Fence fence = Scene.AddFence(20, 30);
        Host.Frame();
        StringWriter text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
        {
            writer.WriteStartElement("Serializable");
            XmlHelper.Write(writer, "Vector", new Vector3(1.5f, 2, -3));
            XmlHelper.Write(writer, "Rotation", new Quaternion(0.1f, 0.2f, 0.3f, 0.9f));
            XmlHelper.Write(writer, "Name", "Ann");
            XmlHelper.Write(writer, "Count", 7);
            XmlHelper.Write(writer, "Flag", true);
            XmlHelper.Write(writer, "Amount", 0.25f);
            XmlHelper.Write(writer, "Object", fence.gameObject);
            // A GameObject without a SerializableBase is logged, and since no read below looks for
            // Plain, it is skipped.
            XmlHelper.Write(writer, "Plain", new GameObject("Plain"));
            XmlHelper.Write(writer, "Base", (SerializableBase)null);
            XmlHelper.Write(writer, "Component", (Serializable)fence);
            XmlHelper.Write(writer, "Empty");
            XmlHelper.Write(writer, "Item", ItemType.Corn);
            writer.WriteEndElement();
        }
        XmlReader reader = XmlReader.Create(new StringReader(text.ToString()));

        Assert.Equal(new Vector3(1.5f, 2, -3), XmlHelper.ReadVector(reader));
        Assert.Equal(new Quaternion(0.1f, 0.2f, 0.3f, 0.9f), XmlHelper.ReadQuaternion(reader));
        Assert.Equal("Ann", XmlHelper.ReadString(reader, "Name"));
        Assert.Equal(7, XmlHelper.ReadInt(reader, "Count"));
        Assert.True(XmlHelper.ReadBool(reader, "Flag"));
        Assert.Equal(0.25f, XmlHelper.ReadFloat(reader, "Amount"));
        Assert.Equal(fence.GetId(), XmlHelper.ReadSerializable(reader, "Object"));
        Assert.True(Logged("Could not serialize Plain because it has no SerializableBase"));
        // A null base and an empty element both read as -1, while a GameObject or component that
        // has a base reads as its id.
        Assert.Equal(-1, XmlHelper.ReadSerializable(reader, "Base"));
        Assert.Equal(fence.GetId(), XmlHelper.ReadSerializable(reader, "Component"));
        Assert.Equal(-1, XmlHelper.ReadSerializable(reader, "Empty"));
        Assert.Equal(ItemType.Corn, XmlHelper.ReadItem(reader, "Item"));
        // Reading a name that is not there returns false and logs the closing tag it reached
        // instead.
        Assert.False(XmlHelper.ReadToFollowing(reader, "Missing"));
        Assert.True(Logged("ReadToFollowing: Missing - </Serializable> found."));
    }
}
