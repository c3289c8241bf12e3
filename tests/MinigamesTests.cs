/*
 * Tests each minigame by enabling it through Fungus commands and feeding it simulated mouse input
 * frame by frame. The constructor resets the engine, sets up a 1000x1000 screen with a main
 * camera, and gives each of four messages a handler followed by a Count command, so Sent tells how
 * many times a minigame has sent that message. Game creates a minigame with its complete, fail and
 * mistake messages wired, and Run places a command in a new block with a Count after it, whose N
 * shows whether the block went on. Mouse, Click and Swipe turn world coordinates into pixels and
 * press, move and release, after which tests step frames and check positions, colours and message
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MinigamesTests
{
    /// <summary>Counts the runs of its block: one block per Fungus message a minigame sends.</summary>
    public class Count : Command
    {
        /// <summary>
        /// Number of times the block has reached this command.
        /// </summary>
        public int N;

        public override void OnEnter()
        {
            // Counts the visit and then calls Continue so the block carries on past it.
            N++;
            Continue();
        }
    }

    private readonly FungusFlow _flow;
    /// <summary>
    /// Maps each message name to the Count in its handler's block; filled in the constructor.
    /// </summary>
    private readonly Dictionary<string, Count> _sent = new Dictionary<string, Count>();

    // Scene: a 1000x1000 screen seen by a camera at the origin (100 pixels a world unit), a
    // flowchart that counts the messages "done", "fail", "mistake" and "accuracy".
    public MinigamesTests()
    {
        // Reset first, so the screen size, camera and flowchart below are part of the fresh state.
        Engine.Reset();
        Screen.width = 1000;
        Screen.height = 1000;
        // Tagged MainCamera so Camera.main returns it for the screen-to-world conversions.
        Add<Camera>(Obj("Main Camera")).gameObject.tag = "MainCamera";
        _flow = new FungusFlow("Story");
        foreach (var message in new[] { "done", "fail", "mistake", "accuracy" })
        {
            // The handler and the Count after it form the block run when the minigame sends this
            // message.
            _flow.Handler<MessageReceived>("message", message);
            _sent[message] = _flow.Add<Count>();
        }
    }

    /// <summary>
    /// Throws for any message other than the four set up in the constructor.
    /// </summary>
    private int Sent(string message) => _sent[message].N;

    /// <summary>A new inactive object at (x, y), with a box collider if asked.</summary>
    private static GameObject Obj(string name, float x = 0, float y = 0, bool collider = false)
    {
        var go = new GameObject(name);
        // Starts inactive so fields set later are in place before the components' activation code
        // runs.
        go.SetActive(false);
        go.transform.position = new Vector3(x, y);
        if (collider)
            go.AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>The component with its fields set, then the object activated, as a scene loads it.</summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // GetComponent comes first, so Add<Transform> returns the object's own transform instead
        // of adding a second one.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        FungusFlow.Set(component, fields);
        go.SetActive(true);
        return component;
    }

    private static T Game<T>(params object[] fields) where T : MiniGameBase
    {
        // The caller's fields come first and the three message fields are appended to every game.
        return Add<T>(Obj("Game"), fields.Concat(new object[] { "CompleteMessage", "done", "FailedMessage", "fail", "MistakeMessage", "mistake" }).ToArray());
    }

    /// <summary>Runs a block with the command, as the story does.</summary>
    private Count Run<T>(params object[] fields) where T : Command
    {
        // A new block each time, so the commands of earlier runs are not run again.
        _flow.Block = _flow.GameObject.AddComponent<Block>();
        _flow.Add<T>(fields);
        // N becomes 1 when the block goes past the command and stays 0 when it stops there, as the
        // no-minigame and no-canvas checks show.
        var after = _flow.Add<Count>();
        _flow.Run(3);
        return after;
    }

    private void Enable(MiniGameBase game, bool active = true)
    {
        // The active flag is passed wrapped in BooleanData.
        Run<EnableMinigameCmd>("Minigame", game, "Active", new BooleanData(active));
    }

    private static void Mouse(float x, float y)
    {
        // 100 pixels a world unit with the origin at the screen centre: world (1, 2) becomes pixel
        // (600, 700).
        Input.mousePosition = new Vector3(x * 100 + 500, y * 100 + 500);
    }

    /// <summary>
    /// A click is a swipe with no intermediate points: press, one frame, release.
    /// </summary>
    private static void Click(float x, float y) => Swipe(new Vector2(x, y));

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Positions count as equal within 0.01 units.
        Assert.True((expected - actual).magnitude < 0.01f);
    }

    /// <summary>Presses at from, moves to each point a frame at a time, releases, steps frames.</summary>
    private static void Swipe(Vector2 from, params Vector2[] to)
    {
        Mouse(from.x, from.y);
        // Press, one frame at each point, release, then six more steps so whatever the release
        // starts has finished before the asserts.
        Input.SetMouseButton(0, true);
        Engine.Step(0.1f);
        foreach (var point in to)
        {
            Mouse(point.x, point.y);
            Engine.Step(0.1f);
        }
        Input.SetMouseButton(0, false);
        FungusFlow.Steps(6);
    }

    private static AnimationClip Clip(string name, float length, string eventName = null)
    {
        var clip = new AnimationClip { name = name, length = length };
        if (eventName != null)
            clip.events = new[] { new AnimationEvent { functionName = eventName, time = length } };
        return clip;
    }

    private static Animator Animate(GameObject on, params AnimationClip[] clips)
    {
        var animator = on.AddComponent<Animator>();
        // The controller only holds the clips passed in.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        return animator;
    }

    [Fact]
    public void EnableMinigameCmdSwitchesTheMinigame()
    {
        var game = Game<MiniGameBase>();
        Enable(game);
        Assert.True(game.Active);
        Enable(game, false);
        Assert.False(game.Active);
        // No minigame: the block goes on.
        Assert.Equal(1, Run<EnableMinigameCmd>("Active", new BooleanData(true)).N);
    }

    [Fact]
    public void AssemblyIsSolvedByTheSlotButtonsFailsOnTimeAndSkips()
    {
        // Four signs start in slots x = 0 to 3, sign i in slot i.
        var signs = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            signs[i] = new GameObject("Sign" + i).transform;
            signs[i].localPosition = new Vector3(i, 0);
        }
        var gui = new GameObject("GUI");
        var game = Game<AssemblyMinigame>("Signs", signs, "GUI", gui, "RotateSpeed", 1000f, "SwapSpeed", 100f,
            "FadeInSpeed", 10f, "FadeOutSpeed", 10f, "FailAfterSeconds", 1f, "Step1FadeIn", new AlphaModifier[0],
            "Step2FadeIn", new AlphaModifier[0], "Step2FadeOut", new AlphaModifier[0],
            "TrueRotations", new[] { 0, 1, 2, 3 }, "TruePositions", new[] { 1, 2, 3, 0 });
        // The index of the sign standing in a slot, or -1 if none is there within 0.01.
        Func<int, int> at = slot => Array.FindIndex(signs, s => (s.localPosition - new Vector3(slot, 0)).magnitude < 0.01f);
        // Quarter turns clockwise, folded into 0 to 3: a z angle of 270 gives -3, -3 % 4 is -3, +4
        // makes 1, % 4 keeps 1.
        Func<int, int> turns = sign => ((int)Math.Round(-signs[sign].localRotation.eulerAngles.z / 90) % 4 + 4) % 4;
        // A fixed shuffle: an unseeded one could leave the signs solved, with nothing to press.
        UnityEngine.Random.InitState(1);

        Enable(game);
        // With FailAfterSeconds at 1, eleven steps outlast the limit and the game fails once.
        FungusFlow.Steps(11);
        Assert.Equal(1, Sent("fail"));
        // Skip puts every sign in its true slot with its true rotation, as the loop below checks,
        // and sends done.
        game.Skip();
        FungusFlow.Steps(2);
        Assert.Equal(1, Sent("done"));
        for (int slot = 0; slot < 4; slot++)
        {
            Assert.Equal(game.TruePositions[slot], at(slot));
            Assert.Equal(game.TrueRotations[slot], turns(slot));
        }

        // A long limit so the round solved by hand can't fail in between.
        game.FailAfterSeconds = 100;
        Enable(game);
        FungusFlow.Steps(2);
        Assert.True(gui.activeSelf);
        for (int slot = 0; slot < 4; slot++)
        {
            // Rotations are indexed by sign, so the sign now in the slot is turned up to four
            // times until it matches its own true rotation.
            for (int n = 0; n < 4 && turns(at(slot)) != game.TrueRotations[at(slot)]; n++)
            {
                game.OnRotateSign(slot);
                FungusFlow.Steps(2);
            }
        }
        // The slot where the sign now standing in a slot belongs, found from TruePositions.
        Func<int, int> rank = slot => Array.IndexOf(game.TruePositions, at(slot));
        // Nine passes over the pairs (0,1), (1,2), (2,3) are three bubble-sort passes, enough to
        // order four signs; each swap moves the lower-ranked sign left.
        for (int k = 0; k < 9; k++)
        {
            if (rank(k % 3) > rank(k % 3 + 1))
            {
                game.OnSwapSign(k % 3);
                FungusFlow.Steps(2);
            }
        }
        FungusFlow.Steps(2);
        // Solving by hand sends done a second time, hides the GUI and sends no further fail.
        Assert.Equal(2, Sent("done"));
        Assert.False(gui.activeSelf);
        Assert.Equal(1, Sent("fail"));
    }

    [Fact]
    public void GlyphDrawingCompletesOrFailsAndSwitchesTheTrack()
    {
        // The canvas maps glyph unit (x, y) to screen pixel (x + 372, y + 372).
        var track = new GameObject("Track");
        track.SetActive(false);
        // Example pen and track are given, with the track starting hidden.
        var canvas = Game<GlyphCanvas>("Size", 2.56f,
            "ExamplePen", new GameObject("Pen").transform, "ExampleTrack", track);
        Run<GlyphSelect>("Canvas", canvas, "CurrentGlyph", "cross", "ShowExample", false, "UseDefaultExampleShowSettings", false, "ExampleSpeed", 7f);
        // GlyphSelect activates the canvas and copies ExampleSpeed into Speed.
        Assert.True(canvas.Active && canvas.Ready && canvas.Speed == 7);
        Assert.False(track.activeSelf);
        // GlyphParameter lets the block go on, and the track appears a frame later.
        Assert.Equal(1, Run<GlyphParameter>("Canvas", canvas, "ShowExampleTrack", true).N);
        Engine.Step(0.1f);
        Assert.True(track.activeSelf);

        // Glyph units become world units by (x - 128) / 100, with eight evenly spaced points along
        // the stroke: (40, 40) starts at world (-0.88, -0.88).
        Action<float, float, float, float> stroke = (x1, y1, x2, y2) => Swipe(new Vector2((x1 - 128) / 100, (y1 - 128) / 100),
            Enumerable.Range(1, 8).Select(i => new Vector2((x1 + (x2 - x1) * i / 8 - 128) / 100, (y1 + (y2 - y1) * i / 8 - 128) / 100)).ToArray());
        // Two diagonal strokes don't match the selected glyph, so the drawing fails and done is
        // not sent.
        stroke(40, 40, 216, 216);
        stroke(40, 216, 216, 40);
        Assert.Equal(1, Sent("fail"));
        Assert.Equal(0, Sent("done"));
        // A vertical and a horizontal stroke through the middle match, sending done and turning
        // the canvas off.
        stroke(128, 32, 128, 224);
        stroke(32, 128, 224, 128);
        Assert.Equal(1, Sent("done"));
        Assert.False(canvas.Active);

        // No canvas: the block stops at the command.
        Assert.Equal(0, Run<GlyphSelect>().N);
        Assert.Equal(0, Run<GlyphParameter>().N);
    }

    [Fact]
    public void BeltsTightenInOrderResetOnAMistakeAndCompleteOnTheLastAnimation()
    {
        var belts = new Belt[2];
        for (int i = 0; i < 2; i++)
        {
            var go = Obj("Belt" + i);
            // The success clip calls AnimationEnded at its end; the fail clip has no event.
            Animate(go, Clip("success", 0.2f, "AnimationEnded"), Clip("fail", 0.2f));
            // Each belt's parts sit at x = -1 and 1, one unit from the centre, at height 0 for the
            // first belt and 2 for the second; the right part moves outwards by 0.1 per step.
            belts[i] = Add<Belt>(go, "LeftBelt", Add<BeltPart>(Obj("Left", -1, i * 2, true), "MoveDistance", -0.1f),
                "RightBelt", Add<BeltPart>(Obj("Right", 1, i * 2, true), "MoveDistance", 0.1f), "CorrectPosition", 2 - i, "MaxPosition", 3);
        }
        var game = Game<BeltsMinigame>("Belts", belts, "MeriamAnimator", Add<Animator>(Obj("Meriam")));
        Enable(game);
        // Clicking the second belt before the first is out of order and fails.
        Click(1, 2);
        Assert.Equal(1, Sent("fail"));
        Click(1, 0);
        Click(1, 0);
        // Two clicks move the right part out by 2 × 0.1 to x 1.2.
        Near(new Vector3(1.2f, 0), belts[0].RightBelt.transform.position);
        // A third click goes past CorrectPosition 2, fails, and returns the part to x 1.
        Click(1, 0);
        Assert.Equal(2, Sent("fail"));
        Near(new Vector3(1, 0), belts[0].RightBelt.transform.position);
        Click(1, 0);
        Click(1, 0);
        // Loosened and tightened back, the first belt is not counted twice.
        Click(-1, 0);
        Click(1, 0);
        Assert.Equal(0, Sent("done"));
        // The second belt needs one click to reach CorrectPosition 1, completing the game.
        Click(1, 2);
        Assert.Equal(1, Sent("done"));
        game.Skip();
        // Skip sends done again.
        Assert.Equal(2, Sent("done"));
    }

    [Fact]
    public void ChainsBreakInOrderAndTheLastBreakCompletes()
    {
        var prefab = Engine.CreatePrefab("Pointer").AddComponent<LinePointer>();
        var chains = new Chain[2];
        for (int i = 0; i < 2; i++)
        {
            var go = Obj("Chain" + i);
            Animate(go, Clip("play", 0.3f, "BreakChainEvent"));
            // Each chain runs from x -1 to 1, at height -1 for the first and 1 for the second.
            chains[i] = Add<Chain>(go, "Points", new[] { Obj("A", -1, i * 2 - 1).transform, Obj("B", 1, i * 2 - 1).transform });
        }
        var game = Game<ChainsMinigame>("PointerPrefab", prefab, "Chains", chains);
        Enable(game);
        // The newest child of the game is the pointer for the last swipe, and its particle colour
        // shows hit or miss.
        Func<Color> pointer = () => game.transform.GetChild(game.transform.childCount - 1).GetComponent<ParticleSystem>().startColor;
        // Across the second chain first: a miss.
        Swipe(new Vector2(0, 0), new Vector2(0, 2));
        // This swipe crosses only the second chain at height 1, which is not next, so the pointer
        // turns red and nothing breaks.
        Assert.True(pointer() == Color.red);
        Assert.False(chains[1].IsRemoving);
        Swipe(new Vector2(0, -2), new Vector2(0, 0));
        Assert.True(pointer() == Color.yellow);
        // Crossing the first chain at height -1 turns the pointer yellow and starts its removal.
        Assert.True(chains[0].IsRemoving);
        Assert.Equal(0, Sent("done"));
        Swipe(new Vector2(0, 0), new Vector2(0, 2));
        // Breaking the last chain sends done.
        Assert.Equal(1, Sent("done"));
    }

    [Fact]
    public void ElixirTakesItsIngredientsInOrderAndResetsOnAWrongOne()
    {
        var big = Add<SpriteRenderer>(Obj("Big"));
        var small = Add<SpriteRenderer>(Obj("Small"));
        var game = Game<ElixirMinigame>("BigFlask", big, "SmallFlask", small);
        // Each ingredient carries its own weight vector, used for the flask colours.
        var a = Add<Ingredient>(Obj("A", -2, 0, true), "Minigame", game, "Weight", new Vector3(2, 1, 1));
        var b = Add<Ingredient>(Obj("B", 2, 0, true), "Minigame", game, "Weight", new Vector3(1, 1, 2));
        game.IngredientsOrder = new[]
        {
            new ElixirMinigame.IngredientOrder { CurrentIngredient = a, Portion = 2 },
            new ElixirMinigame.IngredientOrder { CurrentIngredient = b, Portion = 1 }
        };
        Enable(game);
        Click(-2, 0);
        Assert.Equal(0.5f, big.color.g, 3);
        // The second ingredient while the first still needs its second portion is wrong: fail, and
        // the big flask resets to white.
        Click(2, 0);
        Assert.Equal(1, Sent("fail"));
        Assert.True(big.color == Color.white);
        Click(-2, 0);
        Click(-2, 0);
        Click(2, 0);
        // Two portions of the first, then one of the second, follow the order exactly and send
        // done.
        Assert.Equal(1, Sent("done"));
        Near(new Vector3(1, 0.25f, 0.5f), new Vector3(big.color.r, big.color.g, big.color.b));
        Near(new Vector3(0.25f, 1, 0.5f), new Vector3(small.color.r, small.color.g, small.color.b));
    }

    [Fact]
    public void RotationRingsTurnSnapAndUnlockFailOnTimeAndSkip()
    {
        // Rings are told apart by pixel radius: inner 0 to 100, outer 100 to 200.
        var parts = new[]
        {
            Add<RotatingPart>(Obj("Inner"), "ScalesMinRadius", 0f, "ScalesMaxRadius", 100f),
            Add<RotatingPart>(Obj("Outer"), "ScalesMinRadius", 100f, "ScalesMaxRadius", 200f)
        };
        // Only the inner ring starts turned, at 90 degrees.
        parts[0].transform.eulerAngles = new Vector3(0, 0, 90);
        var lockObject = Obj("Lock");
        var game = Game<RotationMinigame>("FailAfterSeconds", 2f, "FadeDuration", 0.5f, "MainAlpha", Add<AlphaModifier>(Obj("Alpha")),
            "Lock", lockObject, "RotatingParts", parts);
        // A screen-space object: the rings are picked by pixel distance from its centre.
        game.transform.position = new Vector3(500, 500);
        Enable(game);
        // With FailAfterSeconds at 2, 21 steps outlast the limit and one fail is sent.
        FungusFlow.Steps(21);
        Assert.Equal(1, Sent("fail"));

        var data = new PointerEventData(null);
        Action<float, float> drag = (degrees, r) =>
        {
            Input.mousePosition = new Vector3(500 + r, 500);
            game.OnBeginDrag(data);
            Input.mousePosition = new Vector3(500 + r * (float)Math.Cos(degrees * Math.PI / 180), 500 + r * (float)Math.Sin(degrees * Math.PI / 180));
            game.OnDrag(data);
            game.OnEndDrag(data);
            FungusFlow.Steps(7);
        };
        // The z angle as a distance from 0 in degrees: 300 gives a remainder of -60 and so 60.
        Func<RotatingPart, float> z = part => (float)Math.Abs(Math.IEEERemainder(part.transform.eulerAngles.z, 360));
        // A -40 degree drag at radius 50 turns the inner ring from 90 and it comes to rest at 60;
        // the lock stays hidden.
        drag(-40, 50);
        Assert.Equal(60, z(parts[0]), 2);
        Assert.False(lockObject.activeSelf);
        // A drag away from every ring turns none.
        drag(90, 300);
        Assert.Equal(60, z(parts[0]), 2);
        // A further -55 degrees brings the inner ring to 0; with the outer one already at 0 the
        // lock appears and done is sent.
        drag(-55, 50);
        Assert.Equal(0, z(parts[0]), 2);
        Assert.True(lockObject.activeSelf);
        Assert.Equal(1, Sent("done"));

        parts[1].transform.eulerAngles = new Vector3(0, 0, 40);
        // Skip turns the outer ring back from 40 to 0 and sends done, without a second fail.
        game.Skip();
        FungusFlow.Steps(26);
        Assert.Equal(0, z(parts[1]), 2);
        Assert.Equal(2, Sent("done"));
        Assert.Equal(1, Sent("fail"));
    }

    [Fact]
    public void RunesArePlacedSwappedOrReturnedHelpedAndSkipped()
    {
        // Target places at (-2, 2) and (2, 2); stack cells at (-0.3, -1.7), (-0.3, -3.1) and, for the fake, (1.1, -2.4).
        Func<float, (RunesCircleMinigame, DraggableRune[])> build = fail =>
        {
            var runes = new[] { Add<DraggableRune>(Obj("R0", -2, 2, true)), Add<DraggableRune>(Obj("R1", 2, 2, true)) };
            return (Game<RunesCircleMinigame>("Runes", runes, "FakeRunes", new[] { Add<DraggableRune>(Obj("Fake", 0, 3, true)) },
                "RuneStackStart", Obj("Stack", -1, -1).transform, "FailAfterSeconds", fail), runes);
        };
        var (game, r) = build(100);
        Enable(game);
        // On enable the first rune moves to the first stack cell.
        Near(new Vector3(-0.3f, -1.7f), r[0].transform.position);
        // Dropped far from any place, the rune returns to its stack cell.
        Swipe(new Vector2(-0.3f, -1.7f), new Vector2(5, 0));
        Near(new Vector3(-0.3f, -1.7f), r[0].transform.position);
        Swipe(new Vector2(-0.3f, -1.7f), new Vector2(2, 2));
        Near(new Vector3(2, 2), r[0].transform.position);
        // Dropped near the occupied place, the second rune takes it and the first rune goes back
        // to the second rune's cell.
        Swipe(new Vector2(-0.3f, -3.1f), new Vector2(2.2f, 2));
        Near(new Vector3(2, 2), r[1].transform.position);
        Near(new Vector3(-0.3f, -3.1f), r[0].transform.position);
        Assert.Equal(0, Sent("done"));
        // With both places filled, done is sent.
        Swipe(new Vector2(-0.3f, -3.1f), new Vector2(-2, 2.5f));
        Assert.Equal(1, Sent("done"));

        (game, r) = build(1);
        Enable(game);
        // One hint puts one rune in place, then the one-second limit fails the game.
        game.Help(1);
        FungusFlow.Steps(11);
        Assert.Equal(1, r.Count(rune => rune.transform.position.y == 2));
        Assert.Equal(1, Sent("fail"));
        // Skip places both runes and sends done.
        game.Skip();
        FungusFlow.Steps(21);
        Assert.Equal(2, r.Count(rune => rune.transform.position.y == 2));
        Assert.Equal(2, Sent("done"));

        // Hints with the required rune in a wrong slot and a fake in the other: each rune that held
        // a hinted slot takes the hinted rune's place, and a later drop works.
        foreach (var old in UnityEngine.Object.FindObjectsOfType<DraggableRune>())
            old.gameObject.SetActive(false);
        (game, r) = build(100);
        Enable(game);
        Swipe(new Vector2(-0.3f, -1.7f), new Vector2(2, 2));
        Swipe(new Vector2(1.1f, -2.4f), new Vector2(-2, 2));
        game.Help(2);
        FungusFlow.Steps(11);
        // After the hints the fake stands in the cell at (-0.3, -3.1).
        Near(new Vector3(-0.3f, -3.1f), game.FakeRunes[0].transform.position);
        Swipe(new Vector2(-0.3f, -3.1f), new Vector2(1.1f, -2.4f));
        Assert.Equal(3, Sent("done"));
    }

    private static ShootMinigame Shooting(ShootTargetFactory factory, params object[] fields)
    {
        // The gun hangs under an arm object; its animator holds a wait and a shot clip.
        var gun = Obj("Gun");
        // Add<Transform> returns the arm's own transform and activates the arm.
        gun.transform.SetParent(Add<Transform>(Obj("Arm")), false);
        var animator = Animate(gun, Clip("gun_wait", 1), Clip("shot", 0.5f));
        gun.SetActive(true);
        // Each shooting game gets three ammo objects and 0.3-second ammo and score check delays.
        return Game<ShootMinigame>(fields.Concat(new object[] { "Factory", factory, "Gun", gun.transform, "GunAnimator", animator,
            "Cross", Obj("Cross").transform, "UI", Obj("UI"), "Ammo", new[] { Obj("Ammo0"), Obj("Ammo1"), Obj("Ammo2") },
            "CheckAmmoDelay", 0.3f, "CheckScoreDelay", 0.3f }).ToArray());
    }

    [Fact]
    public void ShootingBottlesScoresHitsAndRethrowsMisses()
    {
        var prefab = Engine.CreatePrefab("Bottle");
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Rigidbody2D>();
        var bottle = prefab.AddComponent<FlyingBottle>();
        FungusFlow.Set(bottle, "DestroyHeight", -6f, "Debris", new SpriteRenderer[0]);
        // The factory below the screen throws the bottle upwards with a fixed force of 10 every
        // 0.2 seconds.
        var factory = Add<ShootBottlesFactory>(Obj("Factory", 0, -5), "BottlesPrefabs", new[] { bottle }, "ThrowDelay", 0.2f,
            "MinThrowForce", 10f, "MaxThrowForce", 10f);
        var game = Shooting(factory, "WinScore", 2);
        Enable(game);
        // The newest flying bottle, or null if none is left.
        Func<FlyingBottle> flying = () => UnityEngine.Object.FindObjectsOfType<FlyingBottle>().LastOrDefault();
        Action shoot = () => Click(flying().transform.position.x, flying().transform.position.y);
        FungusFlow.Steps(5);
        var first = flying();
        shoot();
        // A hit hides the bottle's sprite, scores 1 and uses the first ammo object.
        Assert.False(first.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1, game.GoodScore);
        Assert.False(game.Ammo[0].activeSelf);
        // The broken bottle falls away, the next one is thrown and missed, and another comes.
        FungusFlow.Steps(25);
        var missed = flying();
        // A destroyed Unity object compares equal to null, so this shows the broken bottle is gone
        // and another is in the air.
        Assert.True(first == null && missed != null);
        FungusFlow.Steps(25);
        Assert.True(missed == null && flying() != null);
        shoot();
        // A second hit reaches WinScore 2, sends done and turns the game off.
        Assert.Equal(1, Sent("done"));
        Assert.False(game.Active);
    }

    [Fact]
    public void ShootingTargetsScoresGoodAndBadAndCountsAmmo()
    {
        var targets = new[] { true, false }.Select(good =>
        {
            var go = Obj(good ? "Good" : "Bad", good ? -2 : 2, 0, true);
            go.AddComponent<Animator>();
            // The good target stands at x -2, the bad one at 2; a hit one falls 1 unit over 0.2
            // seconds.
            return Add<RunningTarget>(go, "GoodPoints", good, "FallDistance", 1f, "FallTime", 0.2f);
        }).ToArray();
        var game = Shooting(Add<ShootJekiFactory>(Obj("Factory"), "Targets", targets), "WinScore", 2, "LoseScore", 1,
            "ShootingAccuracy", 2, "MessageOnAccuracy", "accuracy");
        Enable(game);
        Click(-2, 0);
        // Hit once, the good target falls to x -3, where the next click hits it again.
        Near(new Vector3(-3, 0), targets[0].transform.position);
        Click(-3, 0);
        Assert.Equal(2, game.GoodScore);
        // Two hits from two shots meet ShootingAccuracy, so the accuracy message is sent and done
        // is not.
        Assert.Equal(1, Sent("accuracy"));
        Assert.Equal(0, Sent("done"));
        Assert.False(game.Active);

        Enable(game);
        // Hitting the bad target reaches LoseScore 1 and fails.
        Click(2, 0);
        Assert.Equal(1, Sent("fail"));

        // Out of ammo; a click while the shot still plays does not fire.
        Enable(game);
        Mouse(0, 3);
        // Press, release, then press again while the shot is still playing: only the first press
        // fires, leaving two of three ammo objects.
        foreach (var pressed in new[] { true, false, true, false, false, false, false })
        {
            Input.SetMouseButton(0, pressed);
            Engine.Step(0.1f);
        }
        Assert.Equal(2, game.Ammo.Count(a => a.activeSelf));
        // The fall left over from the first round is undone once.
        Near(new Vector3(-2, 0), targets[0].transform.position);
        Click(0, 3);
        Click(0, 3);
        // Two more misses use up the ammo and fail a second time.
        Assert.Equal(2, Sent("fail"));
        game.MistakeOnAmmo = true;
        Enable(game);
        FungusFlow.Steps(4);
        // With MistakeOnAmmo set, the restarted round sends mistake and no further fail.
        Assert.Equal(1, Sent("mistake"));
        Assert.Equal(2, Sent("fail"));

        // A restart while a target still falls stops the fall.
        Mouse(2, 0);
        Input.SetMouseButton(0, true);
        Engine.Step(0.1f);
        Input.SetMouseButton(0, false);
        Enable(game);
        FungusFlow.Steps(4);
        // The bad target is back at x 2 after the restart.
        Near(new Vector3(2, 0), targets[1].transform.position);
    }
}
