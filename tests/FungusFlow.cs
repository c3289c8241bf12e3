using System.Reflection;
using Fungus;
using UnityEngine;

/// <summary>
/// Test kit: a flowchart built in code (one GameObject holding the Flowchart, its Blocks and their
/// commands), serialized fields set by name as the engine's serializer would, and frames stepped
/// until the block ends.
/// </summary>
public class FungusFlow
{
    public readonly GameObject GameObject;
    public readonly Flowchart Flowchart;
    public Block Block;

    public FungusFlow(string name = "Flowchart")
    {
        GameObject = new GameObject(name);
        Flowchart = GameObject.AddComponent<Flowchart>();
        Block = GameObject.AddComponent<Block>();
    }

    /// <summary>Adds a command to the end of the current block; fields as name, value pairs.</summary>
    public T Add<T>(params object[] fields) where T : Command
    {
        T command = GameObject.AddComponent<T>();
        Set(command, fields);
        Block.CommandList.Add(command);
        return command;
    }

    /// <summary>Adds a command that activates a new inactive object: shows whether a branch ran.</summary>
    public GameObject Mark()
    {
        GameObject marker = new GameObject("Marker");
        marker.SetActive(false);
        Add<SetActiveList>("_targetGameObjects", new[] { marker }, "activeState", new BooleanData(true));
        return marker;
    }

    /// <summary>Adds an event handler whose block (new, made current) the next Add calls fill.</summary>
    public T Handler<T>(params object[] fields) where T : EventHandler
    {
        Block = GameObject.AddComponent<Block>();
        T handler = GameObject.AddComponent<T>();
        handler.ParentBlock = Block;
        Set(handler, fields);
        return handler;
    }

    public T Variable<T>(string key) where T : Variable
    {
        T variable = GameObject.AddComponent<T>();
        variable.Key = key;
        Flowchart.Variables.Add(variable);
        return variable;
    }

    /// <summary>Runs the current block and steps frames until it ends.</summary>
    public void Run(int maxFrames = 100)
    {
        Flowchart.ExecuteBlock(Block);
        for (int i = 0; i < maxFrames && Block.IsExecuting(); i++)
        {
            Engine.Step(0.1f);
        }
    }

    public static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(0.1f);
        }
    }

    public static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            for (System.Type t = target.GetType(); field == null; t = t.BaseType)
            {
                field = t.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            field.SetValue(target, fields[i + 1]);
        }
    }
}
