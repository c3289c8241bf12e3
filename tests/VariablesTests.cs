/*
 * Exercises the variable store, its expression language, the Fungus commands that use it and the
 * debug screen, all through xunit tests. Each test builds a fresh VariablesManager from the
 * "variables" resource, then drives it in one of four ways: directly, through parsed
 * VariableCondition expressions, through commands run by FungusFlow, or through a DebugCanvas
 * whose private fields are wired by reflection. Expected values rest on that resource's defaults,
 * such as a counter of 0 and a string of none. Engine.Reset runs on both construction and
 * disposal, so no scene object or singleton carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Fungus;
using GalveLia;
using GalveLia.Play;
using PNetJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VariablesTests : IDisposable
{
    /// <summary>
    /// A per-instance temp folder with a GUID in its name, so repeated runs get separate save
    /// locations. Only the day-jump test points PERSISTENT_DATA_PATH at it.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "vars-tests-" + Guid.NewGuid().ToString("N"));

    public VariablesTests()
    {
        // xunit builds a new instance for each test, so this reset runs before every test.
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        // Setting the variable to null removes it, so a later test does not inherit this temp
        // folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        // The folder may never have been created, and Directory.Delete throws on a missing path.
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    // The scene's VariablesManager with its storage set, as the scene file holds it.
    private static VariablesManager NewManager()
    {
        var manager = new GameObject("Variables").AddComponent<VariablesManager>();
        // FungusFlow.Set fills the private _variablesStorage field with the TextAsset from
        // Resources/variables.
        FungusFlow.Set(manager, "_variablesStorage", Resources.Load<TextAsset>("variables"));
        return VariablesManager.Instance;
    }

    private static string Calculate(string expression)
    {
        // Parses, evaluates against the singleton and renders the result as text, e.g. "-9" or
        // "true". Parse and lookup errors reach the caller unchanged.
        return VariableCondition.Parse(expression).Calculate(VariablesManager.Instance).GetString(VariablesManager.Instance);
    }

    [Fact]
    public void ClearRestoresTheDefaultsAndVirtualValuesAreQuoted()
    {
        var manager = NewManager();
        manager.SetValue("garry.counter", 5);
        manager.SetValue("friend", VariableCondition.Parse("'jenny'").Calculate(manager));
        // The virtual value is the quoted form: the int 5 reads back as '5' and a string as
        // 'jenny'.
        Assert.Equal("'5'", manager.GetStringVirtualValue("garry.counter"));
        Assert.Equal("'jenny'", manager.GetStringVirtualValue("friend"));

        // Clear is static yet resets the live instance: the counter returns to 0, friend to none,
        // and a bool also reads quoted, as 'false'.
        VariablesManager.Clear();
        Assert.Equal(0, manager.GetIntValue("garry.counter"));
        Assert.Equal("none", manager.GetStringValue("friend"));
        Assert.Equal("'false'", manager.GetStringVirtualValue("mary.ep2.sex"));
    }

    [Fact]
    public void JsonDataRoundTripsAndWithDropResetsFirst()
    {
        var manager = NewManager();
        manager.SetValue("garry.counter", 2);
        manager.SetValue("mary.ep2.sex", true);
        // Re-parsing the serialized text gives a snapshot that the SetValue calls below cannot
        // alter.
        var saved = JSONValue.Parse(manager.GetJsonData().ToString());

        VariablesManager.Clear();
        manager.SetValue("jenny.counter", 4);
        // With false, SetJsonData merges: keys absent from the JSON, like jenny.counter at 4, keep
        // their values.
        manager.SetJsonData(new JSONObject(new JOPair("friend", "garry")), false);
        Assert.Equal(4, manager.GetIntValue("jenny.counter"));
        Assert.Equal("garry", manager.GetStringValue("friend"));
        // The default form resets everything first, so jenny.counter drops back to 0 while friend
        // becomes jenny.
        manager.SetJsonData(new JSONObject(new JOPair("friend", "jenny")));
        Assert.Equal(0, manager.GetIntValue("jenny.counter"));

        manager.SetJsonData(saved);
        Assert.Equal(2, manager.GetIntValue("garry.counter"));
        Assert.True(manager.GetBoolValue("mary.ep2.sex"));
        // friend reads none either way: it held none when the snapshot was taken, and this call
        // resets before applying.
        Assert.Equal("none", manager.GetStringValue("friend"));
    }

    [Fact]
    public void OldFlagsMapByEpisodeAndLeaveTheLiveVariablesAlone()
    {
        var manager = NewManager();
        var flags = new List<string> { "route_garry_v1", "mary_sex" };
        // Episode 1 maps these two flags to counter 3 and mary.ep2.sex true. Episode 2 maps the
        // same flags to friend garry and leaves the counter at 0.
        var ep1 = manager.GetOldJsonData(flags, 1);
        Assert.Equal(3, (int)ep1["garry.counter"]);
        Assert.True((bool)ep1["mary.ep2.sex"]);
        Assert.Equal("none", (string)ep1["friend"]);

        var ep2 = manager.GetOldJsonData(flags, 2);
        Assert.Equal("garry", (string)ep2["friend"]);
        Assert.False((bool)ep2["garry.ep1.shoot_jerry"]);
        Assert.Equal(0, (int)ep2["garry.counter"]);

        // Building the mapped JSON writes nothing into the manager.
        Assert.Equal(0, manager.GetIntValue("garry.counter"));
        Assert.False(manager.GetBoolValue("mary.ep2.sex"));
    }

    [Fact]
    public void IfExpressionPicksTheBranchAndElseIfChainTakesTheFirstTrueOne()
    {
        NewManager().SetValue("garry.counter", 3);
        var f = new FungusFlow();
        // With the counter at 3 and mary.ep2.sex at its default false, this holds, so the Else
        // mark must stay inactive.
        f.Add<IfExpression>("expression", "garry.counter >= 3 && !mary.ep2.sex");
        // The asserts read each mark's activeSelf as "execution reached here".
        GameObject taken = f.Mark();
        f.Add<Else>();
        GameObject notTaken = f.Mark();
        f.Add<End>();
        f.Add<IfExpression>("expression", "friend == 'garry'");
        GameObject garry = f.Mark();
        f.Add<ElseIfExpression>("expression", "garry.counter > 5");
        GameObject many = f.Mark();
        // friend is none and the counter is not above 5, so this is the first true branch. The
        // later "true" branch must then be skipped even though its condition holds.
        f.Add<ElseIfExpression>("expression", "garry.counter == 3");
        GameObject three = f.Mark();
        f.Add<ElseIfExpression>("expression", "true");
        GameObject skipped = f.Mark();
        f.Add<End>();
        // Shows that flow continues after the chain's End.
        GameObject after = f.Mark();

        f.Run();

        Assert.True(taken.activeSelf);
        Assert.False(notTaken.activeSelf);
        Assert.False(garry.activeSelf);
        Assert.False(many.activeSelf);
        Assert.True(three.activeSelf);
        Assert.False(skipped.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void SetVariableExpressionAssignsByTypeAndSkipsAnEmptyName()
    {
        var manager = NewManager();
        var f = new FungusFlow();
        // Commands run in order: the counter goes from 0 to 1, then friend becomes jenny, so the
        // third expression sees both new values and stores true.
        f.Add<SetVariableExpression>("variable", "garry.counter", "expression", "garry.counter + 1");
        f.Add<SetVariableExpression>("variable", "friend", "expression", "'jenny'");
        f.Add<SetVariableExpression>("variable", "mary.ep2.sex", "expression", "garry.counter == 1 && friend == 'jenny'");
        // An empty expression on its own raises ConditionException in Calculate, so reaching the
        // next mark shows this nameless command is skipped rather than evaluated.
        f.Add<SetVariableExpression>("variable", "", "expression", "");
        GameObject after = f.Mark();

        f.Run();

        Assert.Equal(1, manager.GetIntValue("garry.counter"));
        Assert.Equal("jenny", manager.GetStringValue("friend"));
        Assert.True(manager.GetBoolValue("mary.ep2.sex"));
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void SetVariableExpressionPastIntMaxThrowsAndKeepsTheValue()
    {
        var manager = NewManager();
        // In this expression language 99999 + 1 is past the integer limit. The throw comes before
        // assignment, so 99999 stays stored.
        manager.SetValue("garry.counter", 99999);
        var f = new FungusFlow();
        f.Add<SetVariableExpression>("variable", "garry.counter", "expression", "garry.counter + 1");

        Assert.Throws<ConditionException>(() => f.Run());
        Assert.Equal(99999, manager.GetIntValue("garry.counter"));
    }

    [Theory]
    [InlineData("1 + 2 * 3 - 8 / 4", "5")]
    [InlineData("(1 + 2) * -3", "-9")]
    [InlineData("10 - 4 - 3", "3")]
    [InlineData("true || false && false", "true")]
    [InlineData("!false == false", "false")]
    [InlineData("1 < 2 == 2 > 1", "true")]
    [InlineData("garry.counter + 2 >= 2 && friend == 'none' && !mary.ep2.sex", "true")]
    public void OperatorsFollowTheUsualPrecedence(string expression, string expected)
    {
        NewManager();
        Assert.Equal(expected, Calculate(expression));
    }

    [Theory]
    [InlineData("'false' == false", "true")]
    [InlineData("0 == mary.ep2.sex", "true")]
    [InlineData("true + 1", "2")]
    [InlineData("'3' + 4", "7")]
    [InlineData("'3' == 3", "true")]
    [InlineData("friend != 3", "true")]
    [InlineData("!'0'", "true")]
    public void MixedOperandsGoThroughTheConvertRules(string expression, string expected)
    {
        NewManager();
        Assert.Equal(expected, Calculate(expression));
    }

    [Theory]
    [InlineData("")]
    [InlineData("garry.counter +")]
    [InlineData("(1 + 2")]
    [InlineData("1 2")]
    [InlineData("garry.counter = 1")]
    [InlineData("'jenny")]
    [InlineData("99999999999")]
    [InlineData("1 / 0")]
    public void MalformedExpressionsAndDivisionByZeroRaiseConditionException(string expression)
    {
        NewManager();
        Assert.Throws<ConditionException>(() => Calculate(expression));
    }

    [Fact]
    public void UnknownVariableRaisesKeyNotFound()
    {
        NewManager();
        // An unknown name throws KeyNotFoundException, not ConditionException. || short-circuits,
        // though: with a true left side the unknown right-hand name is never looked up.
        Assert.Throws<KeyNotFoundException>(() => Calculate("1 + garry.count"));
        Assert.Equal("true", Calculate("true || garry.count"));
    }

    // The scene's debug screen: its panels and editors as children, three enum toggles.
    private static DebugCanvas NewDebugCanvas()
    {
        NewManager();
        // CanvasGroup is required because Show and the tests read and set its alpha.
        var root = new GameObject("DebugCanvas", typeof(CanvasGroup));
        var canvas = root.AddComponent<DebugCanvas>();
        var parts = new[] { "_flowchartExecBlocks", "_variablesPanel", "_variablesRoot", "_valuesRoot", "_goSceneInput", "_variablePanel", "_variablePanelName", "_inputField", "_toggle", "_toggles", "_logPanel", "_logs" };
        foreach (var part in parts)
        {
            // The field's declared type decides what is built: a Transform field gets the child's
            // transform, and any other field gets a new component of that exact type.
            var type = typeof(DebugCanvas).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic).FieldType;
            var go = new GameObject(part);
            go.transform.SetParent(root.transform);
            FungusFlow.Set(canvas, part, type == typeof(Transform) ? go.transform : go.AddComponent(type));
        }
        // Each toggle gets a Text label child, which the friend editor fills with its choices.
        for (int i = 0; i < 3; i++)
        {
            var toggle = new GameObject("toggle", typeof(Toggle));
            toggle.transform.SetParent(Part<Transform>(canvas, "_toggles"));
            new GameObject("label", typeof(Text)).transform.SetParent(toggle.transform);
        }
        return canvas;
    }

    private static T Part<T>(DebugCanvas canvas, string field)
    {
        // An unknown field name makes GetField return null, and the call then throws
        // NullReferenceException.
        return (T)typeof(DebugCanvas).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(canvas);
    }

    private static void Click(DebugCanvas canvas, string variable)
    {
        // Rows are found by child name, so each row is named after its variable key. A missing row
        // makes Find return null.
        Part<Transform>(canvas, "_variablesRoot").Find(variable).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void DebugCanvasListsShowsAndEditsTheVariables()
    {
        var canvas = NewDebugCanvas();
        var manager = VariablesManager.Instance;
        // One step lets the canvas build its lists: 11 rows each, one per variable.
        Engine.Step(0.1f);
        Assert.Equal(11, Part<Transform>(canvas, "_variablesRoot").childCount);
        Assert.Equal(11, Part<Transform>(canvas, "_valuesRoot").childCount);

        // Alpha is forced to 0 so that Show's raise to 1 is observable.
        canvas.GetComponent<CanvasGroup>().alpha = 0;
        DebugCanvas.Show();
        Assert.True(DebugCanvas.IsShow);
        Assert.Equal(1f, canvas.GetComponent<CanvasGroup>().alpha);
        manager.SetValue("garry.counter", 2);
        // The value row refreshes only on a step and shows the quoted virtual form.
        Engine.Step(0.1f);
        Assert.Equal("'2'", Part<Transform>(canvas, "_valuesRoot").Find("garry.counter").GetComponent<Text>().text);

        var input = Part<InputField>(canvas, "_inputField");
        Click(canvas, "garry.counter");
        // The editor shows the raw value, without quotes.
        Assert.Equal("2", input.text);
        input.text = "7";
        canvas.VariablePanelOk();
        Assert.Equal(7, manager.GetIntValue("garry.counter"));
        Click(canvas, "garry.counter");
        // Text that is not a number is rejected for an int variable, and 7 stays.
        input.text = "seven";
        canvas.VariablePanelOk();
        Assert.Equal(7, manager.GetIntValue("garry.counter"));

        Click(canvas, "mary.ep2.sex");
        Part<Toggle>(canvas, "_toggle").isOn = true;
        canvas.VariablePanelOk();
        Assert.True(manager.GetBoolValue("mary.ep2.sex"));

        Click(canvas, "friend");
        var toggles = Part<Transform>(canvas, "_toggles");
        Assert.Equal("jenny", toggles.GetChild(2).GetComponentInChildren<Text>().text);
        // The first toggle starts on for friend's current value. Turning it off and the third on
        // selects that label, jenny.
        Assert.True(toggles.GetChild(0).GetComponent<Toggle>().isOn);
        toggles.GetChild(0).GetComponent<Toggle>().isOn = false;
        toggles.GetChild(2).GetComponent<Toggle>().isOn = true;
        canvas.VariablePanelOk();
        Assert.Equal("jenny", manager.GetStringValue("friend"));
        // OK also hides the editor panel by dropping its alpha to 0.
        Assert.Equal(0f, Part<CanvasGroup>(canvas, "_variablePanel").alpha);
    }

    [Fact]
    public void DebugCanvasLogsWhileEnabledAndTogglesTheLogPanel()
    {
        var canvas = NewDebugCanvas();
        var logs = Part<Transform>(canvas, "_logs");
        Debug.Log("hello");
        Assert.Equal(1, logs.childCount);
        // Each log becomes one child Text, formatted as a newline, then the level in brackets,
        // then the message.
        Assert.Equal("\n [Log] : hello", logs.GetChild(0).GetComponent<Text>().text);
        // With the component disabled, logs add no rows.
        canvas.enabled = false;
        Debug.Log("unseen");
        Assert.Equal(1, logs.childCount);

        // HideLog flips the panel's active state, so a second call shows it again.
        canvas.HideLog();
        Assert.False(Part<Transform>(canvas, "_logPanel").gameObject.activeSelf);
        canvas.HideLog();
        Assert.True(Part<Transform>(canvas, "_logPanel").gameObject.activeSelf);
    }

    [Fact]
    public void DebugCanvasGoesToTheTypedDayWithClearedVariablesAndRegistersSaveables()
    {
        var canvas = NewDebugCanvas();
        var layers = new GameObject("Layers").AddComponent<LayersManager>();
        // The layers manager must survive the scene change that OnGoScene starts.
        UnityEngine.Object.DontDestroyOnLoad(layers.gameObject);
        layers.LayerPrefabs.Add(Engine.CreatePrefab("Loading").AddComponent<LoadingLayer>());
        // This points saves at the temp folder that Dispose deletes.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _data);
        new GameObject("Saves").AddComponent<SaveLoadManager>().DefaultIcon = new Sprite { name = "default" };
        new GameObject("Door").AddComponent<SaveableObject>().ID = "door";
        canvas.RegisterSaveables();
        // After RegisterSaveables, the door is found by its ID.
        Assert.Equal("door", SaveLoadManager.GetObjectById("door").ID);

        SceneManager.RegisterScene("Day3", () => new GameObject("Room"));
        VariablesManager.Instance.SetValue("garry.counter", 4);
        // The typed day number 3 leads to the registered scene Day3.
        Part<InputField>(canvas, "_goSceneInput").text = "3";
        canvas.OnGoScene();
        // Variables are cleared at once, before the new scene loads.
        Assert.Equal(0, VariablesManager.Instance.GetIntValue("garry.counter"));
        // Loading the scene takes three flow steps, after which Day3 is active and its Room
        // exists.
        FungusFlow.Steps(3);
        Assert.Equal("Day3", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Room"));
    }
}
