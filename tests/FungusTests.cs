using Fungus;
using UnityEngine;
using Xunit;

public class FungusTests
{
    public FungusTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void IfRuntimeFalseJumpsToElseIfRuntimeAndTakenBranchSkipsItsElseIf()
    {
        RuntimePlatform here = Application.platform;
        RuntimePlatform other = here == RuntimePlatform.Android ? RuntimePlatform.WindowsPlayer : RuntimePlatform.Android;
        var f = new FungusFlow();
        f.Add<IfRuntime>("_runtime", other);
        GameObject notHere = f.Mark();
        f.Add<ElseIfRuntime>("_runtime", here);
        GameObject elseIfHere = f.Mark();
        f.Add<End>();
        f.Add<IfRuntime>("_runtime", here);
        GameObject ifHere = f.Mark();
        f.Add<ElseIfRuntime>("_runtime", here);
        GameObject skipped = f.Mark();
        f.Add<End>();
        GameObject after = f.Mark();

        f.Run();

        Assert.False(notHere.activeSelf);
        Assert.True(elseIfHere.activeSelf);
        Assert.True(ifHere.activeSelf);
        Assert.False(skipped.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void IfBuildRunsOnlyTheAndroidBranch()
    {
        var f = new FungusFlow();
        f.Add<IfBuild>("_build", BuildType.Android);
        GameObject android = f.Mark();
        f.Add<Else>();
        GameObject notAndroid = f.Mark();
        f.Add<End>();
        f.Add<IfBuild>("_build", BuildType.Steam);
        GameObject steam = f.Mark();
        f.Add<End>();
        GameObject after = f.Mark();

        f.Run();

        Assert.True(android.activeSelf);
        Assert.False(notAndroid.activeSelf);
        Assert.False(steam.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void FalseConditionBeforeAFinalEndStopsTheBlock()
    {
        var f = new FungusFlow();
        f.Add<IfBuild>("_build", BuildType.Steam);
        GameObject steam = f.Mark();
        f.Add<End>();

        f.Run();

        Assert.False(steam.activeSelf);
        Assert.False(f.Block.IsExecuting());
    }

    [Fact]
    public void UpdateRuntimeVariableWritesThePlatformName()
    {
        var f = new FungusFlow();
        StringVariable platform = f.Variable<StringVariable>("runtime_platform");
        f.Add<UpdateRuntimeVariable>();

        f.Run();

        Assert.Equal(Application.platform.ToString(), platform.Value);
    }

    [Fact]
    public void SetListsSetEveryListedObjectAndSkipNulls()
    {
        var shown = new GameObject("Shown");
        shown.SetActive(false);
        Clickable2D clickable = new GameObject("Clickable").AddComponent<Clickable2D>();
        Draggable2D draggable = new GameObject("Draggable").AddComponent<Draggable2D>();
        var f = new FungusFlow();
        f.Add<SetActiveList>("_targetGameObjects", new[] { shown, null }, "activeState", new BooleanData(true));
        f.Add<SetClickable2DList>("targetClickable2D", new[] { null, clickable }, "activeState", new BooleanData(false));
        f.Add<SetDraggable2DList>("targetDraggable2D", new[] { draggable, null }, "activeState", new BooleanData(false));

        f.Run();

        Assert.True(shown.activeSelf);
        Assert.False(clickable.ClickEnabled);
        Assert.False(draggable.DragEnabled);
        Assert.False(f.Block.IsExecuting());
    }

    [Fact]
    public void CallbackRunsOnlyTheBlocksWaitingForTheSender()
    {
        CallbackSender sender = new GameObject("Sender").AddComponent<CallbackSender>();
        CallbackSender otherSender = new GameObject("Other").AddComponent<CallbackSender>();
        var f = new FungusFlow();
        f.Handler<CallbackReceived>("_sender", sender);
        GameObject called = f.Mark();
        f.Handler<CallbackReceived>("_sender", otherSender);
        GameObject notCalled = f.Mark();

        sender.callbackEnabled = false;
        sender.Callback();
        FungusFlow.Steps(2);
        Assert.False(called.activeSelf);

        sender.callbackEnabled = true;
        sender.Callback();
        FungusFlow.Steps(2);
        Assert.True(called.activeSelf);
        Assert.False(notCalled.activeSelf);
    }
}
