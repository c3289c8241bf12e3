using System;
using System.Collections.Generic;
using System.Reflection;
using Fungus;
using GalveLia;
using GalveLia.Play;
using PNetJson;
using UnityEngine;
using Xunit;

public class VariablesTests : IDisposable
{
    public VariablesTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // The scene's VariablesManager with its storage set, as the scene file holds it.
    private static VariablesManager NewManager()
    {
        var manager = new GameObject("Variables").AddComponent<VariablesManager>();
        SetField(manager, "_variablesStorage", Resources.Load<TextAsset>("variables"));
        return VariablesManager.Instance;
    }

    private static string Calculate(string expression)
    {
        return VariableCondition.Parse(expression).Calculate(VariablesManager.Instance).GetString(VariablesManager.Instance);
    }

    [Fact]
    public void ClearRestoresTheDefaultsAndVirtualValuesAreQuoted()
    {
        var manager = NewManager();
        manager.SetValue("garry.counter", 5);
        manager.SetValue("friend", VariableCondition.Parse("'jenny'").Calculate(manager));
        Assert.Equal("'5'", manager.GetStringVirtualValue("garry.counter"));
        Assert.Equal("'jenny'", manager.GetStringVirtualValue("friend"));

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
        var saved = JSONValue.Parse(manager.GetJsonData().ToString());

        VariablesManager.Clear();
        manager.SetValue("jenny.counter", 4);
        manager.SetJsonData(new JSONObject(new JOPair("friend", "garry")), false);
        Assert.Equal(4, manager.GetIntValue("jenny.counter"));
        Assert.Equal("garry", manager.GetStringValue("friend"));

        manager.SetJsonData(saved);
        Assert.Equal(2, manager.GetIntValue("garry.counter"));
        Assert.True(manager.GetBoolValue("mary.ep2.sex"));
        Assert.Equal(0, manager.GetIntValue("jenny.counter"));
        Assert.Equal("none", manager.GetStringValue("friend"));
    }

    [Fact]
    public void OldFlagsMapByEpisodeAndLeaveTheLiveVariablesAlone()
    {
        var manager = NewManager();
        var flags = new List<string> { "route_garry_v1", "mary_sex" };
        var ep1 = manager.GetOldJsonData(flags, 1);
        Assert.Equal(3, (int)ep1["garry.counter"]);
        Assert.True((bool)ep1["mary.ep2.sex"]);
        Assert.Equal("none", (string)ep1["friend"]);

        var ep2 = manager.GetOldJsonData(flags, 2);
        Assert.Equal("garry", (string)ep2["friend"]);
        Assert.False((bool)ep2["garry.ep1.shoot_jerry"]);
        Assert.Equal(0, (int)ep2["garry.counter"]);

        Assert.Equal(0, manager.GetIntValue("garry.counter"));
        Assert.False(manager.GetBoolValue("mary.ep2.sex"));
    }

    [Fact]
    public void IfExpressionPicksTheBranchAndElseIfChainTakesTheFirstTrueOne()
    {
        NewManager().SetValue("garry.counter", 3);
        var f = new FungusFlow();
        f.Add<IfExpression>("expression", "garry.counter >= 3 && !mary.ep2.sex");
        GameObject taken = f.Mark();
        f.Add<Else>();
        GameObject notTaken = f.Mark();
        f.Add<End>();
        f.Add<IfExpression>("expression", "friend == 'garry'");
        GameObject garry = f.Mark();
        f.Add<ElseIfExpression>("expression", "garry.counter > 5");
        GameObject many = f.Mark();
        f.Add<ElseIfExpression>("expression", "garry.counter == 3");
        GameObject three = f.Mark();
        f.Add<ElseIfExpression>("expression", "true");
        GameObject skipped = f.Mark();
        f.Add<End>();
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
        f.Add<SetVariableExpression>("variable", "garry.counter", "expression", "garry.counter + 1");
        f.Add<SetVariableExpression>("variable", "friend", "expression", "'jenny'");
        f.Add<SetVariableExpression>("variable", "mary.ep2.sex", "expression", "garry.counter == 1 && friend == 'jenny'");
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
        Assert.Throws<KeyNotFoundException>(() => Calculate("1 + garry.count"));
        Assert.Equal("true", Calculate("true || garry.count"));
    }
}
