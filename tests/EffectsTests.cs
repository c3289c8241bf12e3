/*
 * Drives the effect, mascot, sound, movie and parallax code through flowcharts built with
 * FungusFlow and through direct calls, advancing time in 0.1 s frames. Each test starts from a
 * reset world and its own temporary persistent-data folder, both set up in the constructor.
 * Helpers add a main camera with its effect location, fading parts that start transparent, and a
 * video manager holding a movie list and localisation. Most flowchart tests place a marker command
 * after the command under test, so whether the marker is active shows whether the block went on
 * past a waiting command.
 */
using System;
using System.IO;
using System.Linq;
using Fungus;
using PNetJson;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    public EffectsTests()
    {
        // xUnit builds a new instance for each test, so each test gets a fresh GUID-named folder
        // through this variable along with a reset world.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "effects-tests-" + Guid.NewGuid()));
        Engine.Reset();
    }

    // A main camera with its "EffectLocation" child.
    private static Transform EffectLocation()
    {
        // Tagged so it can be found as the main camera; the location sits at (2, 3, 0) so that any
        // move onto it is visible.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var location = new GameObject("EffectLocation").transform;
        location.SetParent(camera.transform, false);
        location.localPosition = new Vector3(2, 3, 0);
        return location;
    }

    private static T Faded<T>(string name, Transform parent = null) where T : AlphaModifier
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root of the scene.
        go.transform.SetParent(parent, false);
        // The renderer is added first so the modifier has something to fade, and Alpha 0 makes
        // each part start hidden.
        go.AddComponent<SpriteRenderer>();
        var part = go.AddComponent<T>();
        part.Alpha = 0;
        return part;
    }

    // The scene's VideoManager with the movie list, and the language set to "en".
    private static void Videos()
    {
        var go = new GameObject("VideoManager");
        // Inactive while DataJson and the private localisation file are set, so both are in place
        // when the components wake; one frame then lets their startup run.
        go.SetActive(false);
        go.AddComponent<VideoManager>().DataJson = Resources.Load<TextAsset>("movies");
        var owl = go.AddComponent<OwlLocalization>();
        FungusFlow.Set(owl, "_localizationFile", new TextAsset("{\"a\": {\"en\": \"A\"}}"));
        go.SetActive(true);
        FungusFlow.Steps(1);
    }

    [Fact]
    public void ShowAnimatedEffectGoesOnWhenTheClipSignalsItsEnd()
    {
        var location = EffectLocation();
        var effect = new GameObject("Flash").AddComponent<AnimatedEffect>();
        // The clip is 0.5 s long and raises OnEffectEnded at its end; with 0.1 s frames, that
        // falls between the check after 0.3 s and the one after 0.7 s.
        var ended = new AnimationEvent { functionName = "OnEffectEnded", time = 0.5f };
        var clip = new AnimationClip { name = "play", length = 0.5f, events = new[] { ended } };
        effect.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        var flow = new FungusFlow();
        // A command with no effect set comes first, and the block must get past it for the other
        // commands to run.
        flow.Add<ShowAnimatedEffect>();
        flow.Add<ShowAnimatedEffect>("CurrentEffect", effect, "WaitUntilFinished", true);
        var mark = flow.Mark();
        flow.Add<ShowAnimatedEffect>("CurrentEffect", effect, "Speed", 2f);

        // ExecuteBlock is used instead of Run so frames are stepped by hand and the wait can be
        // observed halfway through.
        flow.Flowchart.ExecuteBlock(flow.Block);
        FungusFlow.Steps(3);
        Assert.Same(location, effect.transform.parent);
        // The shown effect is moved under EffectLocation and listed in AnimatedEffect.Effects.
        Assert.Contains(effect, AnimatedEffect.Effects);
        Assert.False(mark.activeSelf);
        FungusFlow.Steps(4);
        Assert.True(mark.activeSelf);
        // The third command ran only after the wait, and it set the Animator speed to 2.
        Assert.Equal(2, effect.GetComponent<Animator>().speed);
    }

    [Fact]
    public void ShowAnimatedEffectWithoutEffectLocationLogsAndGoesOn()
    {
        // A main camera with no EffectLocation child.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        string logged = null;
        Application.LogCallback log = (text, stack, type) => logged = text;
        // The handler is removed right after the run so that later tests do not write to this
        // variable.
        Application.logMessageReceived += log;
        var flow = new FungusFlow();
        flow.Add<ShowAnimatedEffect>();
        var mark = flow.Mark();
        flow.Run();
        Application.logMessageReceived -= log;
        Assert.True(mark.activeSelf);
        Assert.Equal("EffectLocation not found!", logged);
    }

    [Fact]
    public void EffectFadesAndCallsBackAfterTheFadeTime()
    {
        // With parallax on, the shown effect is expected at a scale of 0.9, which is checked
        // below.
        GameSettings.Parallax = true;
        var effect = Faded<Effect>("Glow");
        int calls = 0;
        var options = new EffectOption { Alpha = 1, FadeDuration = 0.5f, WaitUntilFinished = true };
        // With a 0.5 s fade, at 0.3 s the callback has not run and alpha is partway up; at 0.6 s
        // it has run once and alpha is 1.
        effect.Show(options, () => calls++);
        FungusFlow.Steps(3);
        Assert.Equal(0, calls);
        Assert.InRange(effect.Alpha, 0.1f, 0.9f);
        FungusFlow.Steps(3);
        Assert.Equal(1, calls);
        Assert.Equal(1, effect.Alpha);
        Assert.Equal(0.9f, effect.transform.localScale.x, 3);

        // Showing an effect that is already visible calls back at once, without any frame being
        // stepped.
        effect.Show(options, () => calls++);
        Assert.Equal(2, calls);
        // Without WaitUntilFinished the callback runs at once while the fade goes on; 0.6 s later
        // the effect is hidden.
        effect.Hide(new EffectOption { FadeDuration = 0.5f }, () => calls++);
        Assert.Equal(3, calls);
        FungusFlow.Steps(6);
        Assert.False(effect.IsVisible());
    }

    [Fact]
    public void ShowRevolverEffectMovesTheRevolverToTheLocationAndFadesIt()
    {
        var location = EffectLocation();
        var flow = new FungusFlow();
        // One command is reused: its Display is switched to Hide before the third run.
        var command = flow.Add<ShowRevolverEffect>("Display", EffectDisplayType.Show);
        // With no effects root in the scene there is no revolver, and the block goes on.
        flow.Run();
        Assert.False(flow.Block.IsExecuting());
        // The revolver is looked up beneath an object with this tag.
        var root = new GameObject("Effects") { tag = "effects_root" };
        var revolver = Faded<RevolverEffect>("Revolver", root.transform);
        flow.Run();
        // 0.6 s of frames covers the fade.
        FungusFlow.Steps(6);
        // The camera is at the origin, so this world position is (2, 3, 0).
        Assert.Equal(location.position, revolver.transform.position);
        Assert.Equal(1, revolver.Alpha);

        command.Display = EffectDisplayType.Hide;
        flow.Run();
        FungusFlow.Steps(6);
        Assert.Equal(0, revolver.Alpha);
    }

    [Fact]
    public void ShowPendulumOnLocationSwingsAtThePositionAndHides()
    {
        var pendulum = new GameObject("Pendulum").AddComponent<PendulumOnLocation>();
        // The weight starts inactive, so showing has to activate it.
        pendulum.Pendulum = new GameObject("Weight").transform;
        pendulum.Pendulum.gameObject.SetActive(false);
        pendulum.FogPart = new GameObject("Fog");
        // Positions at x -5, 0 and 5; Right is expected to pick the one at 5.
        pendulum.Positions = new[] { -5, 0, 5 }.Select(x => new GameObject("At" + x) { transform = { position = new Vector3(x, 1, 0) } }.transform).ToArray();
        var flow = new FungusFlow();
        var show = flow.Add<ShowPendulumOnLocation>("Display", EffectDisplayType.Show, "Position", PendulumOnLocation.PendulumPosition.Right, "Fog", false);
        // The summary is expected to read this even though a PendulumOnLocation exists in the
        // scene.
        Assert.Equal("Error : no Pendulum", show.GetSummary());
        flow.Run();
        FungusFlow.Steps(2);
        Assert.True(pendulum.Pendulum.gameObject.activeSelf);
        Assert.Equal(new Vector3(5, 1, 0), pendulum.Pendulum.position);
        // A non-zero z angle after 0.2 s shows that the weight is swinging.
        Assert.NotEqual(0, pendulum.Pendulum.localRotation.eulerAngles.z);
        // Setting Fog to false keeps FogPart inactive.
        Assert.False(pendulum.FogPart.activeSelf);

        show.Display = EffectDisplayType.Hide;
        flow.Run();
        // Hiding deactivates the weight within the Run itself, with no extra frames stepped.
        Assert.False(pendulum.Pendulum.gameObject.activeSelf);
    }

    [Fact]
    public void ShowValaharMaskFadesTheChosenPartsAndWaits()
    {
        var mask = new GameObject("Mask").AddComponent<ValaharMask>();
        mask.Mask = Faded<AlphaModifier>("Face");
        mask.TattooPart = Faded<AlphaModifier>("Tattoo");
        mask.EyesPart = Faded<AlphaModifier>("Eyes");
        var flow = new FungusFlow();
        // MaxAlpha caps the shown parts at 0.8, and WaitUntilFinished holds the block until the
        // fade ends, which is after 0.3 s but by 0.7 s.
        flow.Add<ShowValaharMask>("Display", EffectDisplayType.Show, "MaxAlpha", 0.8f, "WaitUntilFinished", true);
        var mark = flow.Mark();
        flow.Flowchart.ExecuteBlock(flow.Block);
        FungusFlow.Steps(3);
        Assert.False(mark.activeSelf);
        FungusFlow.Steps(4);
        Assert.True(mark.activeSelf);
        Assert.Equal(0.8f, mask.Mask.Alpha);
        Assert.Equal(0.8f, mask.TattooPart.Alpha);
        // EyesPart is not among the parts this command shows, so it stays at 0.
        Assert.Equal(0, mask.EyesPart.Alpha);
    }

    [Fact]
    public void FogCmdThickensTheFog()
    {
        var fog = Faded<Fog>("Fog");
        var flow = new FungusFlow();
        flow.Add<FogCmd>("Visual", FogVisual.Light);
        flow.Run();
        // 1.2 s of frames lets the fade to Light finish at an alpha of 0.5.
        FungusFlow.Steps(12);
        Assert.Equal(0.5f, fog.Alpha);
    }

    [Fact]
    public void EffectCommandsWithoutTheirEffectsInTheSceneGoOn()
    {
        var flow = new FungusFlow();
        flow.Add<ShowPendulumOnLocation>("Display", EffectDisplayType.Show);
        flow.Add<ShowValaharMask>("Display", EffectDisplayType.Show, "WaitUntilFinished", true);
        flow.Add<FogCmd>("Visual", FogVisual.Dense);
        var mark = flow.Mark();
        // No frames are stepped: each command must let the block go on at once when its effect is
        // missing, including the one set to wait.
        flow.Flowchart.ExecuteBlock(flow.Block);
        Assert.True(mark.activeSelf);
    }

    [Fact]
    public void ShowMascotPlacesThePoseAndFallsBackToTheCurrentOnes()
    {
        var mascot = new GameObject("Owl").AddComponent<Mascot>();
        var calm = Faded<MascotPose>("Calm", mascot.transform);
        // The pose faces Left, so asking for Right mirrors it and its x scale becomes -1.
        calm.facing = FacingDirection.Left;
        var left = new GameObject("Left").AddComponent<MascotLocation>();
        left.transform.position = new Vector3(-3, 0, 0);
        var flow = new FungusFlow();
        // A Show and a Hide with no pose or location come before the real Show, and the block has
        // to get through both.
        flow.Add<ShowMascot>("mascot", mascot, "display", MascotDisplayType.Show);
        flow.Add<ShowMascot>("mascot", mascot, "display", MascotDisplayType.Hide);
        flow.Add<ShowMascot>("mascot", mascot, "display", MascotDisplayType.Show, "pose", calm, "location", left,
            "facing", FacingDirection.Right, "useDefaultSettings", false, "waitUntilFinished", true);
        var mark = flow.Mark();
        flow.Flowchart.ExecuteBlock(flow.Block);
        FungusFlow.Steps(3);
        Assert.False(mark.activeSelf);
        FungusFlow.Steps(4);
        Assert.True(mark.activeSelf);
        Assert.Equal(1, calm.Alpha);
        Assert.Equal(-1, calm.transform.localScale.x);
        // The mascot object itself moves to the location's position.
        Assert.Equal(new Vector3(-3, 0, 0), mascot.transform.position);

        // A second flowchart with its own name, for follow-up commands that run at once with no
        // fade.
        var again = new FungusFlow("Again");
        again.Add<ShowMascot>("mascot", mascot, "display", MascotDisplayType.Hide, "useDefaultSettings", false, "fadeDuration", 0f);
        again.Run();
        Assert.Equal(0, calm.Alpha);
        // Emptying the block lets the same flowchart run a new single command.
        again.Block.CommandList.Clear();
        // No pose, location or facing is given, so the Show falls back to the ones the mascot
        // keeps as current.
        again.Add<ShowMascot>("mascot", mascot, "display", MascotDisplayType.Show, "useDefaultSettings", false, "fadeDuration", 0f);
        again.Run();
        Assert.Equal(1, calm.Alpha);
        Assert.Same(left, mascot.CurrentLocation);
        Assert.Equal(FacingDirection.Right, mascot.CurrentFacing);
    }

    [Fact]
    public void StopSoundStopsThatClipOnly()
    {
        var shot = new AudioClip { name = "shot" };
        var ring = new AudioClip { name = "ring" };
        // Sounds are expected to play at this settings volume, which is checked at the end.
        GameSettings.SoundVolume = 0.5f;
        AudioManager.PlaySound(shot);
        AudioManager.PlaySound(ring);
        var flow = new FungusFlow();
        flow.Add<StopSound>("soundClip", shot);
        // A StopSound with no clip set must still let the block go on.
        flow.Add<StopSound>();
        var mark = flow.Mark();
        flow.Run();
        var sources = AudioManager.Instance.GetComponents<AudioSource>();
        Assert.True(mark.activeSelf);
        Assert.False(sources.Single(s => s.clip == shot).isPlaying);
        Assert.True(sources.Single(s => s.clip == ring).isPlaying);
        // The settings volume of 0.5 reached the audio source.
        Assert.Equal(0.5f, sources[0].volume);
    }

    [Fact]
    public void MovieCmdPlaysTheLocalisedMovieAndGoesOnWhenItEnds()
    {
        Videos();
        var say = new GameObject("Say").AddComponent<SayDialog>();
        var flow = new FungusFlow();
        // The name is localised to the current language and played as intro_en.mp4.
        flow.Add<MovieCmd>("MovieName", "intro");
        var mark = flow.Mark();
        flow.Flowchart.ExecuteBlock(flow.Block);
        Assert.True(VideoManager.Instance.IsPlaying);
        Assert.Equal("intro_en.mp4", Handheld.PlayedMovies.Single());
        // The say dialog is hidden while the movie plays.
        Assert.False(say.gameObject.activeSelf);
        Assert.False(mark.activeSelf);
        // Two frames are enough for the movie to end here, and after that the block goes on.
        FungusFlow.Steps(2);
        Assert.False(VideoManager.Instance.IsPlaying);
        Assert.True(mark.activeSelf);

        mark.SetActive(false);
        flow.Flowchart.ExecuteBlock(flow.Block);
        // Stopping all blocks while the movie plays also stops the video, and the marker stays off
        // afterwards.
        flow.Flowchart.StopAllBlocks();
        Assert.False(VideoManager.Instance.IsPlaying);
        FungusFlow.Steps(2);
        Assert.False(mark.activeSelf);
    }

    [Fact]
    public void MovieDataRoundTripsAndUnknownNamesGiveNull()
    {
        Videos();
        var json = JSONValue.Parse(Resources.Load<TextAsset>("movies").text).Array.First();
        // The first movie entry, read back through GetMovieData and written out again with ToJson,
        // gives the same JSON text.
        Assert.Equal(json.ToString(), VideoManager.GetMovieData("intro").ToJson().ToString());
        Assert.Null(VideoManager.GetMovieData("outro"));
    }

    [Fact]
    public void ParallaxMovesLayersAgainstTheTiltExceptDuringMoviesAndF1PutsThemBack()
    {
        GameSettings.Parallax = true;
        Videos();
        new GameObject("Graphics").AddComponent<GraphicsManager>();
        var layer = new GameObject("Hills").AddComponent<ParallaxLayer>();
        // The Near layer is expected to move visibly against the tilt.
        layer.Mode = ParallaxMode.Near;
        FungusFlow.Steps(1);
        // A tilt to the right; after 0.3 s the layer is expected left of zero.
        Input.acceleration = new Vector3(1, 0, 0);
        FungusFlow.Steps(3);
        float x = layer.transform.position.x;
        Assert.True(x < 0);

        // While a video plays, the layer holds its place.
        VideoManager.PlayVideo("intro");
        FungusFlow.Steps(1);
        Assert.Equal(x, layer.transform.position.x);

        // F1 turns parallax off and puts the layers back at the origin.
        Input.SetKey(KeyCode.F1, true);
        FungusFlow.Steps(1);
        Assert.False(GameSettings.Parallax);
        Assert.Equal(Vector3.zero, layer.transform.position);

        // A layer destroyed before its Awake never unregisters itself.
        var lost = new GameObject("Lost");
        lost.SetActive(false);
        GraphicsManager.RegisterParallaxObject(lost.AddComponent<ParallaxLayer>());
        UnityEngine.Object.Destroy(lost);
        FungusFlow.Steps(1);
        // Runs on a task with a 2 s limit, so a hang here fails the test instead of blocking the
        // whole run.
        Assert.True(System.Threading.Tasks.Task.Run(GraphicsManager.UnregisterAllParallaxObjects).Wait(2000));
        Assert.Empty(GraphicsManager.Instance.ParallaxLayers);
    }

    [Fact]
    public void ViewOrthoFitsTheBaseScreenByTheAspect()
    {
        GameSettings.Parallax = false;
        Screen.width = 1440;
        Screen.height = 1080;
        // 1440 x 1080 gives 7.2, while the wider 2400 x 1080 screen below gives 5.4.
        Assert.Equal(7.2f, GraphicsManager.ViewOrtho(), 3);
        Screen.width = 2400;
        Assert.Equal(5.4f, GraphicsManager.ViewOrtho(), 3);
        GameSettings.Parallax = true;
        // With parallax on, the result is 0.9 of 5.4, which is 4.86.
        Assert.Equal(4.86f, GraphicsManager.ViewOrtho(), 3);
    }

    [Fact]
    public void GraphicsManagerSetsTheCursorAtInitializeExceptOnMobile()
    {
        // Builds the manager inactive so CursorTexture is set before it wakes, then steps one
        // frame so its initialisation runs; it returns the texture for comparison.
        Func<Texture2D> start = () =>
        {
            var go = new GameObject("Graphics");
            go.SetActive(false);
            var texture = go.AddComponent<GraphicsManager>().CursorTexture = new Texture2D(8, 8);
            go.SetActive(true);
            Engine.Step(0.1f);
            return texture;
        };
        // On Android, no cursor is set.
        Application.platform = RuntimePlatform.Android;
        start();
        Assert.Null(Cursor.CurrentTexture);
        // After the reset the platform is expected to be off Android again, so the texture becomes
        // the cursor.
        Engine.Reset();
        Assert.Same(start(), Cursor.CurrentTexture);
        // CursorVisible passes straight through to Cursor.visible.
        GraphicsManager.CursorVisible = false;
        Assert.False(Cursor.visible);
    }
}
