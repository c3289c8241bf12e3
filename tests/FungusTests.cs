/*
 * Checks the custom flowchart commands and handlers: conditions on variables, DLC status, runtime
 * platform and build type, list setters, callbacks, drag and drop, and the hover cursor. Each test
 * resets the world, builds a block with FungusFlow, places a marker command inside each branch,
 * and runs it; which markers became active shows which branches ran and whether the block reached
 * its end. Handlers get their own blocks through FungusFlow.Handler, so their markers turn on only
 * when their event fires.
 */
using Fungus;
using UnityEngine;
using Xunit;

public class FungusTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the world is reset before every one.
    /// </summary>
    public FungusTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void IfAndRunsItsBranchOnlyWhenEveryVariableMatches()
    {
        var f = new FungusFlow();
        BooleanVariable a = f.Variable<BooleanVariable>("a"), b = f.Variable<BooleanVariable>("b");
        BooleanVariable c = f.Variable<BooleanVariable>("c");
        a.Value = b.Value = true;
        // a and b are both true, so the first branch runs.
        f.Add<IfAnd>("variables", new[] { a, b }, "booleanData", new BooleanData(true));
        GameObject both = f.Mark();
        f.Add<Else>();
        GameObject notBoth = f.Mark();
        f.Add<End>();
        // c is false, so the Else branch runs instead.
        f.Add<IfAnd>("variables", new[] { a, c }, "booleanData", new BooleanData(true));
        GameObject withC = f.Mark();
        f.Add<Else>();
        GameObject withoutC = f.Mark();
        f.Add<End>();
        f.Add<IfAnd>("variables", new[] { c }, "booleanData", new BooleanData(true));
        // The false IfAnd jumps to this ElseIfRuntime, which names the current platform and so
        // runs its branch.
        f.Add<ElseIfRuntime>("_runtime", Application.platform);
        GameObject elseIfRuntime = f.Mark();
        f.Add<End>();

        f.Run();

        Assert.True(both.activeSelf);
        Assert.False(notBoth.activeSelf);
        Assert.False(withC.activeSelf);
        Assert.True(withoutC.activeSelf);
        Assert.True(elseIfRuntime.activeSelf);
    }

    [Fact]
    public void IfDLCTestsEqualOrDifferentStatus()
    {
        var f = new FungusFlow();
        // With BooleanData true, a branch runs when the status equals Status; with false, it runs
        // when the status differs. DLC 1 is expected to be Locked here.
        f.Add<IfDLC>("DLCNumber", 1, "Status", DLCStatus.Locked, "BooleanData", true);
        GameObject locked = f.Mark();
        f.Add<End>();
        f.Add<IfDLC>("DLCNumber", 1, "Status", DLCStatus.Installed, "BooleanData", false);
        GameObject notInstalled = f.Mark();
        f.Add<End>();
        f.Add<IfDLC>("DLCNumber", 1, "Status", DLCStatus.Installed, "BooleanData", true);
        GameObject installed = f.Mark();
        f.Add<End>();
        // This marker after every End shows that the block ran to its end.
        GameObject after = f.Mark();

        f.Run();

        Assert.True(locked.activeSelf);
        Assert.True(notInstalled.activeSelf);
        Assert.False(installed.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void IfRuntimeFalseJumpsToElseIfRuntimeAndTakenBranchSkipsItsElseIf()
    {
        RuntimePlatform here = Application.platform;
        // Picks a platform that is certain not to be the current one.
        RuntimePlatform other = here == RuntimePlatform.Android ? RuntimePlatform.WindowsPlayer : RuntimePlatform.Android;
        var f = new FungusFlow();
        f.Add<IfRuntime>("_runtime", other);
        GameObject notHere = f.Mark();
        f.Add<ElseIfRuntime>("_runtime", here);
        GameObject elseIfHere = f.Mark();
        f.Add<End>();
        // A true IfRuntime runs its branch and then skips its ElseIfRuntime branch, going on to
        // the End.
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
    public void IfBuildRunsOnlyTheAndroidBranchAndAFalseOneSkipsTheNestedEnd()
    {
        var f = new FungusFlow();
        // The tests expect the build type to be Android here.
        f.Add<IfBuild>("_build", BuildType.Android);
        GameObject android = f.Mark();
        f.Add<Else>();
        GameObject notAndroid = f.Mark();
        f.Add<End>();
        // Steam is false, so the skip must pass over the nested IfBuild and its End and land on
        // the outer End; the marker between them stays off.
        f.Add<IfBuild>("_build", BuildType.Steam);
        f.Add<IfBuild>("_build", BuildType.Android);
        f.Add<End>();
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
        // With nothing after the End, the false condition finishes the block instead of leaving it
        // running.
        f.Add<End>();

        f.Run();

        Assert.False(steam.activeSelf);
        Assert.False(f.Block.IsExecuting());
    }

    [Fact]
    public void UpdateRuntimeVariableWritesThePlatformName()
    {
        var f = new FungusFlow();
        // The command writes to the variable with this key.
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
        // Null entries sit among the targets; they are passed over and the block still finishes.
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
        // Two handler blocks, each listening for a different sender.
        f.Handler<CallbackReceived>("_sender", sender);
        GameObject called = f.Mark();
        f.Handler<CallbackReceived>("_sender", otherSender);
        GameObject notCalled = f.Mark();

        // With callbacks disabled on the sender, calling it starts no block.
        sender.callbackEnabled = false;
        sender.Callback();
        FungusFlow.Steps(2);
        Assert.False(called.activeSelf);

        sender.callbackEnabled = true;
        sender.Callback();
        FungusFlow.Steps(2);
        // Only the block tied to this sender ran.
        Assert.True(called.activeSelf);
        Assert.False(notCalled.activeSelf);
    }

    [Fact]
    public void DropOnTargetRunsDragCompletedAndReturnsToStart()
    {
        Draggable2DCustom piece = Piece(out SpriteRenderer sprite, out GameObject glow);
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(3f, 0f, 0f);
        var f = new FungusFlow();
        f.Handler<DragCompleted>("draggableObject", piece, "targetObject", target.AddComponent<BoxCollider2D>());
        GameObject completed = f.Mark();
        f.Handler<DragCancelled>("draggableObject", piece);
        GameObject cancelled = f.Mark();

        // Starting a drag lifts the sprite to sorting order 200 and hides the glow child.
        piece.OnBeginDrag(null);
        Assert.Equal(200, sprite.sortingOrder);
        Assert.False(glow.activeSelf);
        // Dropped at the target collider's position, so DragCompleted fires rather than
        // DragCancelled.
        piece.transform.position = target.transform.position;
        piece.OnEndDrag(null);
        // 1.5 s for the piece to return to its start at the origin, with the glow and order 5
        // restored.
        FungusFlow.Steps(15);

        Assert.True(completed.activeSelf);
        Assert.False(cancelled.activeSelf);
        Assert.Equal(Vector3.zero, piece.transform.position);
        Assert.True(glow.activeSelf);
        Assert.Equal(5, sprite.sortingOrder);
    }

    [Fact]
    public void DropElsewhereRunsDragCancelledAndNoDragStartsWhileClicksAreLocked()
    {
        Draggable2DCustom piece = Piece(out SpriteRenderer sprite, out GameObject glow);
        var f = new FungusFlow();
        f.Handler<DragCancelled>("draggableObject", piece);
        GameObject cancelled = f.Mark();
        FungusUIClickLocker locker = new GameObject("Locker").AddComponent<FungusUIClickLocker>();

        // While the pointer is over the click locker, OnBeginDrag does nothing, so order and glow
        // stay as they were.
        locker.OnPointerEnter(null);
        piece.OnBeginDrag(null);
        Assert.Equal(5, sprite.sortingOrder);
        Assert.True(glow.activeSelf);

        locker.OnPointerExit(null);
        piece.OnBeginDrag(null);
        piece.transform.position = new Vector3(1f, 1f, 0f);
        // Dropped away from any target, so DragCancelled runs and the piece still returns to the
        // origin.
        piece.OnEndDrag(null);
        FungusFlow.Steps(15);

        Assert.True(cancelled.activeSelf);
        Assert.Equal(Vector3.zero, piece.transform.position);
        Assert.True(glow.activeSelf);
        Assert.Equal(5, sprite.sortingOrder);
    }

    [Fact]
    public void Clickable2DCustomShowsNoHoverCursor()
    {
        var hand = new Texture2D(1, 1);
        Clickable2D plain = new GameObject("Plain").AddComponent<Clickable2D>();
        Clickable2DCustom custom = new GameObject("Custom").AddComponent<Clickable2DCustom>();
        // hoverCursor is private, so both components get it through reflection.
        FungusFlow.Set(plain, "hoverCursor", hand);
        FungusFlow.Set(custom, "hoverCursor", hand);

        // The custom clickable shows no hover cursor on pointer enter, while the plain one sets
        // it.
        custom.OnPointerEnter(null);
        Assert.Null(Cursor.CurrentTexture);
        plain.OnPointerEnter(null);
        Assert.Same(hand, Cursor.CurrentTexture);
    }

    private static Draggable2DCustom Piece(out SpriteRenderer sprite, out GameObject glow)
    {
        // A camera tagged MainCamera is placed in the scene for the drag code.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var piece = new GameObject("Piece");
        sprite = piece.AddComponent<SpriteRenderer>();
        // Order 5 is the resting value that the drag tests check is restored.
        sprite.sortingOrder = 5;
        // The glow child that the drag hides and then shows again.
        glow = new GameObject("Glow");
        glow.transform.SetParent(piece.transform, false);
        return piece.AddComponent<Draggable2DCustom>();
    }
}
