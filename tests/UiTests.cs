/*
 * Tests the UI layers, the Fungus commands that show them, localization, story-click locking and
 * the settings panel. Each test resets the Engine, points persistent data at a fresh directory and
 * builds a LayersManager. Prefab registers layer prefabs with that manager, Child builds the
 * minimal child components that layer fields need, and MessagePrefab assembles a message layer
 * with a hidden button template. Tests build a FungusFlow of commands, use Mark objects to see
 * which commands ran and Listen to see broadcast Fungus messages, then step the engine and inspect
 * the layers found in the scene.
 */
using System;
using System.IO;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class UiTests
{
    private readonly LayersManager _layers;

    public UiTests()
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
        // A new directory per test instance, so each test starts with empty persistent data.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        _layers = new GameObject("Layers").AddComponent<LayersManager>();
    }

    // A layer prefab the scene hands to the manager.
    private T Prefab<T>() where T : LayerBase
    {
        // Named after the layer type and added to LayerPrefabs, where Push and GetLayer look
        // layers up by type.
        T layer = Engine.CreatePrefab(typeof(T).Name).AddComponent<T>();
        _layers.LayerPrefabs.Add(layer);
        return layer;
    }

    private static T Child<T>(Component parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // worldPositionStays is false, so the child keeps default local values under its parent.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    private MessageLayer MessagePrefab()
    {
        var m = Prefab<MessageLayer>();
        m.Header = Child<Text>(m);
        m.Content = Child<Text>(m);
        m.Icon = Child<Image>(m);
        m.Overlay = Child<Transform>(m).gameObject;
        // Buttons are created directly under the layer, where tests look for them with
        // GetComponentsInChildren.
        m.ButtonsRoot = m.transform;
        m.ButtonPrefab = Child<Button>(m);
        Child<Text>(m.ButtonPrefab);
        // The template is inactive, and GetComponentsInChildren skips inactive objects by default,
        // so tests find only the buttons cloned for a message.
        m.ButtonPrefab.gameObject.SetActive(false);
        return m;
    }

    private static void Localization(string json)
    {
        // The JSON is keyed by text ID, then by language code; one step lets the component load
        // it.
        new GameObject("Localization").AddComponent<OwlLocalization>()._localizationFile = new TextAsset(json);
        FungusFlow.Steps(1);
    }

    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    private static GameObject Listen(FungusFlow f, string message)
    {
        // A separate block started by the Fungus message; the returned mark becomes active only
        // once that message is broadcast.
        f.Handler<MessageReceived>("message", message);
        return f.Mark();
    }

    [Fact]
    public void ShowMessageWaitsForItsButtonThenBroadcastsPopsAndGoesOn()
    {
        Localization("{\"popup.help.ok\": {\"en\": \"OK\"}}");
        MessagePrefab();
        var f = new FungusFlow();
        var icon = new Sprite();
        int clicks = 0;
        var click = new UnityEvent();
        click.AddListener(() => clicks++);
        // The button text ID resolves to "OK" through the localization loaded above, and clicking
        // it invokes the event and broadcasts "closed".
        var buttons = new[] { new ShowMessage.ButtonSetting { TextId = "popup.help.ok", Event = click, FungusMessage = "closed" } };
        // flipIcon mirrors the icon through a negative x scale, and waitForClick keeps the block
        // executing until a button is clicked.
        f.Add<ShowMessage>("header", "H", "content", "C", "icon", icon, "flipIcon", true, "buttonSettings", buttons, "waitForClick", true);
        GameObject after = f.Mark();
        Block main = f.Block;
        GameObject heard = Listen(f, "closed");

        // The block is started directly instead of with Run, so the test can inspect it while it
        // waits.
        f.Flowchart.ExecuteBlock(main);
        FungusFlow.Steps(3);
        var layer = Find<MessageLayer>();
        Assert.True(main.IsExecuting());
        Assert.Equal("H", layer.Header.text);
        Assert.Same(icon, layer.Icon.sprite);
        Assert.True(layer.Icon.transform.localScale.x < 0);
        Assert.True(layer.Overlay.activeSelf);
        var shown = layer.GetComponentsInChildren<Button>();
        Assert.Single(shown);
        Assert.Equal("OK", shown[0].GetComponentInChildren<Text>().text);

        // One click invokes the listener once, broadcasts "closed", pops the layer and lets the
        // block continue to after.
        shown[0].onClick.Invoke();
        FungusFlow.Steps(3);
        Assert.Equal(1, clicks);
        Assert.True(heard.activeSelf);
        Assert.False(layer.gameObject.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void ShowMessageWithTutorialMarkShowsOnceGoesOnAtOnceAndStopsSayDialogs()
    {
        MessagePrefab();
        var say = new GameObject("Say").AddComponent<SayDialog>();
        var f = new FungusFlow();
        // Both commands share the tutorial mark "tut.msg", so the second is skipped and the header
        // stays "First". Neither waits, and hideSayDialogsWhenDone deactivates the say dialog.
        f.Add<ShowMessage>("header", "First", "tutorialMark", "tut.msg", "hideSayDialogsWhenDone", true);
        f.Add<ShowMessage>("header", "Again", "tutorialMark", "tut.msg");
        GameObject after = f.Mark();

        f.Run();

        Assert.True(after.activeSelf);
        Assert.Equal("First", Find<MessageLayer>().Header.text);
        Assert.False(say.gameObject.activeSelf);
    }

    [Fact]
    public void ShowSkipAndShowLayerPushTheirLayersAndSkipClickPops()
    {
        var skipPrefab = Prefab<SkipLayer>();
        skipPrefab.LeftButton = Child<Button>(skipPrefab).gameObject;
        skipPrefab.RightButton = Child<Button>(skipPrefab).gameObject;
        var waitPrefab = Engine.CreatePrefab("Wait").AddComponent<WaitLayer>();
        var f = new FungusFlow();
        var events = new ButtonEvents { FungusMessage = "skipped" };
        // Right position shows only the right button; the event's Fungus message is broadcast when
        // skip is clicked.
        f.Add<ShowSkip>("Display", SkipMessageDisplayType.Show, "ButtonPosition", SkipLayer.SkipButtonPosition.Right, "Event", events);
        f.Add<ShowLayer>("Layer", waitPrefab);
        GameObject after = f.Mark();
        GameObject heard = Listen(f, "skipped");

        f.Flowchart.ExecuteBlock(f.GameObject.GetComponents<Block>()[0]);
        FungusFlow.Steps(2);
        var skip = Find<SkipLayer>();
        // Neither ShowSkip nor ShowLayer waits, so the block has already reached after.
        Assert.True(after.activeSelf);
        Assert.True(skip.RightButton.activeSelf);
        Assert.False(skip.LeftButton.activeSelf);

        // Clicking skip broadcasts "skipped" and pops the skip layer, while the wait layer pushed
        // by ShowLayer stays.
        skip.SkipButtonClick();
        FungusFlow.Steps(2);
        Assert.True(heard.activeSelf);
        Assert.False(skip.gameObject.activeSelf);
        Assert.NotNull(Find<WaitLayer>());

        // A Hide display pops a skip layer even when it was pushed directly, not by ShowSkip.
        LayersManager.Push<SkipLayer>();
        var hide = new FungusFlow();
        hide.Add<ShowSkip>("Display", SkipMessageDisplayType.Hide);
        hide.Run();
        Assert.False(skip.gameObject.activeSelf);
    }

    private ExitConfirmLayer ExitPrefab()
    {
        var exit = Prefab<ExitConfirmLayer>();
        exit.Overlay = Child<Transform>(exit).gameObject;
        // Overlay starts inactive, so tests can see that showing the confirm turns it on.
        exit.Overlay.SetActive(false);
        var menu = Prefab<IngameMenuLayer>();
        // IngameMenuLayer is registered with its ExitToggle, because answering No in the exit
        // confirm unchecks it.
        menu.ExitToggle = Child<Toggle>(menu);
        return exit;
    }

    [Fact]
    public void ShowGameOverPushesItsLayerWhichBlocksClicksAndRunsItsButtons()
    {
        var alt = Prefab<AlternativeEndingLayer>();
        alt.Description = Child<Text>(alt);
        ExitPrefab();
        var f = new FungusFlow();
        int restarts = 0;
        var events = new ButtonEvents { FungusMessage = "restart" };
        events.Event.AddListener(() => restarts++);
        // _text becomes the ending layer's description text.
        f.Add<ShowGameOver>("EndingType", EndingType.Alternative, "RestartEvents", events, "_text", "The end");
        GameObject after = f.Mark();
        GameObject heard = Listen(f, "restart");

        f.Flowchart.ExecuteBlock(f.GameObject.GetComponents<Block>()[0]);
        FungusFlow.Steps(2);
        var layer = Find<AlternativeEndingLayer>();
        Assert.True(after.activeSelf);
        Assert.Equal("The end", layer.Description.text);
        // Story clicks are blocked while the ending layer is shown.
        Assert.False(IngameMenuLayer.IsClickAllowed);

        layer.ExitButtonClick();
        var exit = Find<ExitConfirmLayer>();
        Assert.True(exit.Overlay.activeSelf);
        // StopExit pops only the exit confirm and leaves the ending layer shown.
        layer.StopExit();
        Assert.False(exit.gameObject.activeSelf);
        Assert.True(layer.gameObject.activeSelf);

        // Restart pops the layer, invokes the event once, broadcasts "restart" and allows story
        // clicks again.
        layer.RestartButtonClick();
        FungusFlow.Steps(2);
        Assert.False(layer.gameObject.activeSelf);
        Assert.Equal(1, restarts);
        Assert.True(heard.activeSelf);
        Assert.True(IngameMenuLayer.IsClickAllowed);

        layer.OnExit();
        Assert.True(Application.QuitRequested);

        // A plain game over has no restart events, so restarting only pops its layer and the
        // counter stays 1.
        Prefab<GameOverLayer>();
        var plain = new FungusFlow();
        plain.Add<ShowGameOver>("EndingType", EndingType.GameOver);
        plain.Run();
        var over = Find<GameOverLayer>();
        over.RestartButtonClick();
        Assert.False(over.gameObject.activeSelf);
        Assert.Equal(1, restarts);
    }

    [Fact]
    public void ShowConfirmExitStopsTheBlockYesQuitsNoPopsAndUnchecksExitToggle()
    {
        ExitPrefab();
        var f = new FungusFlow();
        f.Add<ShowConfirmExit>();
        GameObject after = f.Mark();
        // Five steps are not enough to reach after, because the block stops at the exit confirm.
        f.Run(5);
        var exit = Find<ExitConfirmLayer>();
        Assert.False(after.activeSelf);
        Assert.True(exit.Overlay.activeSelf);

        var toggle = LayersManager.GetLayer<IngameMenuLayer>().ExitToggle;
        toggle.isOn = true;
        // No pops the confirm and unchecks the in-game menu's exit toggle.
        exit.NoButtonClick();
        Assert.False(exit.gameObject.activeSelf);
        Assert.False(toggle.isOn);

        exit.YesButtonClick();
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void StartMenuTutorialShowsTheOverlayOnceAndGoesOnWhenItCloses()
    {
        var prefab = Engine.CreatePrefab("Tutorial").AddComponent<TutorialOverlay>();
        var f = new FungusFlow();
        f.Add<StartMenuTutorial>("tutorialPrefab", prefab, "tutorialId", "tut.menu");
        GameObject after = f.Mark();
        // The block waits while the tutorial overlay is shown.
        f.Run(3);
        var overlay = Find<TutorialOverlay>();
        Assert.False(after.activeSelf);

        // Closing removes the overlay from the scene and lets the block go on.
        overlay.Close();
        FungusFlow.Steps(2);
        Assert.True(after.activeSelf);
        Assert.Null(Find<TutorialOverlay>());

        after.SetActive(false);
        // A second run with the same tutorial ID shows no overlay and goes on at once.
        f.Run(3);
        Assert.True(after.activeSelf);
        Assert.Null(Find<TutorialOverlay>());
    }

    [Fact]
    public void FungusUIClickLockerBlocksStoryClicksWhileThePointerIsOverIt()
    {
        var locker = new GameObject("Locker").AddComponent<FungusUIClickLocker>();
        var data = new PointerEventData(null);

        // Pointer enter blocks story clicks, and pointer up releases them again.
        locker.OnPointerEnter(data);
        Assert.False(IngameMenuLayer.IsClickAllowed);
        locker.OnPointerUp(data);
        Assert.True(IngameMenuLayer.IsClickAllowed);

        // With StaticButton, pointer up keeps clicks blocked; deactivating the object or pointer
        // exit releases them.
        locker.StaticButton = true;
        locker.OnPointerEnter(data);
        locker.OnPointerUp(data);
        Assert.False(IngameMenuLayer.IsClickAllowed);
        locker.gameObject.SetActive(false);
        Assert.True(IngameMenuLayer.IsClickAllowed);
        locker.gameObject.SetActive(true);
        locker.OnPointerExit(data);
        Assert.True(IngameMenuLayer.IsClickAllowed);
    }

    [Fact]
    public void DialogsLayerFlushesWrappedEntriesUpToMaxLogs()
    {
        var prefab = Prefab<DialogsLayer>();
        prefab.DialogLogRoot = Child<Transform>(prefab);
        // At most two entries stay in the log root.
        prefab.MaxLogs = 2;
        var entry = Engine.CreatePrefab("Entry").AddComponent<Text>();
        entry.font = new Font();
        entry.fontSize = 10;
        // A 10-point font in a 60 by 20 box, so the entry text must wrap to fit.
        entry.rectTransform.sizeDelta = new Vector2(60, 20);
        prefab.DialogLogPrefab = entry;
        var layer = LayersManager.Push<DialogsLayer>();

        // Push starts an entry with the speaker, Append continues the same line and Add starts a
        // new one. The flush therefore writes one Text of "<b>Ann:</b> hello\nworld".
        DialogsLayer.PushDialogLog("Ann");
        DialogsLayer.AppendDialogLog("hello");
        DialogsLayer.AddDialogLog("world");
        DialogsLayer.FlushDialogLog();
        var shown = layer.DialogLogRoot.GetComponentsInChildren<Text>();
        Assert.Single(shown);
        Assert.Equal("<b>Ann:</b> hello\nworld", shown[0].text);

        DialogsLayer.PushDialogLog("Bob");
        // ClearLastLog discards Bob's unflushed entry.
        DialogsLayer.ClearLastLog();
        DialogsLayer.FlushDialogLog();
        // Three more Cy entries would give four in all, but after a step the root holds only
        // MaxLogs (2).
        for (int i = 0; i < 3; i++)
        {
            DialogsLayer.PushDialogLog("Cy");
            DialogsLayer.FlushDialogLog();
        }
        FungusFlow.Steps(1);
        Assert.Equal(2, layer.DialogLogRoot.GetComponentsInChildren<Text>().Length);

        // With no active say dialog, borders are Disable; otherwise NeedBorders follows the active
        // dialog's needBorders.
        Assert.Equal(BordersType.Disable, layer.NeedBorders);
        SayDialog.ActiveSayDialog = new GameObject("Say").AddComponent<SayDialog>();
        FungusFlow.Set(SayDialog.ActiveSayDialog, "needBorders", BordersType.NoMatter);
        Assert.Equal(BordersType.NoMatter, layer.NeedBorders);
    }

    [Fact]
    public void DialogueManagerClosesTheTopDialogue()
    {
        var manager = new GameObject("Dialogues").AddComponent<DialogueManager>();
        var yesNo = new GameObject("YesNo").AddComponent<YesNoDialogue>();
        var icon = new GameObject("Icon").AddComponent<IconDialogue>();
        Assert.Null(manager.Current);
        manager.PushDialogue(yesNo);
        manager.PushDialogue(icon);
        Assert.Same(icon, manager.Current);

        // CloseTop hides the top dialogue and makes the one pushed before it current.
        manager.CloseTop();
        Assert.False(icon.gameObject.activeSelf);
        Assert.Same(yesNo, manager.Current);
    }

    [Fact]
    public void OwlLocalizationFillsLocalizablesAndSwitchesLanguage()
    {
        // The stored language, ru, picks the language once localization loads.
        GameSettings.Language = "ru";
        var extra = new GameObject("Extra").AddComponent<OwlLocalizationExtraAsset>();
        // Command texts are keyed by a command ID, with header and content joined by "|"; a
        // language missing from an entry falls back to its en text.
        extra._localizationFile = new TextAsset("{\"SHOW_MESSAGE.Flowchart.0\": {\"en\": \"Hi|There\", \"ru\": \"Привет|Там\"}, \"GAMEOVER.d.Flowchart\": {\"en\": \"End\"}}");
        var text = new GameObject("Text").AddComponent<LocalizedText>();
        text.Label = "greet";
        var f = new FungusFlow();
        var message = f.Add<ShowMessage>("header", "h", "content", "c");
        var gameOver = f.Add<ShowGameOver>("_description", "d");

        // Before any localization loads, the command reports its own header and content.
        Assert.Equal("h|c", message.GetStandardText());
        Localization("{\"greet\": {\"ru\": \"Здравствуйте\", \"en\": \"Hello\"}}");
        Assert.Equal("ru", OwlLocalization.ActiveLanguage);
        Assert.Equal("Здравствуйте", text.text);
        Assert.Equal("Привет|Там", message.GetStandardText());

        // Switching to en updates existing localized texts and command texts, and stores the
        // language in GameSettings.
        OwlLocalization.SetActiveLanguage("en");
        Assert.Equal("Hello", text.text);
        Assert.Equal("End", gameOver.GetStandardText());
        Assert.Equal("en", GameSettings.Language);

        // An unknown language code leaves en active, and a missing key gives an empty string.
        OwlLocalization.SetActiveLanguage("de");
        Assert.Equal("en", OwlLocalization.ActiveLanguage);
        Assert.Equal(string.Empty, OwlLocalization.GetLocalizedText("missing"));

        var late = new GameObject("Late").AddComponent<LocalizedText>();
        late.Label = "greet";
        // An object cached after the switch gets the current language at once.
        OwlLocalization.CacheLocalizableObject(late);
        Assert.Equal("Hello", late.text);
        // Text without a "|" leaves the command's localized header and content as they were.
        message.SetStandardText("no bar");
        Assert.Equal("Hi|There", message.GetStandardText());
    }

    [Fact]
    public void OwlLocalizationTakesTheFirstLanguageWhenNoneIsStored()
    {
        // With no language stored, the first language listed in the entry, ru, becomes active.
        Localization("{\"a\": {\"ru\": \"А\", \"en\": \"A\"}}");
        Assert.Equal("ru", OwlLocalization.ActiveLanguage);
        Assert.Equal("А", OwlLocalization.GetLocalizedText("a"));
    }

    [Fact]
    public void SettingsPanelShowsAndWritesSettingsAndRunsItsButtons()
    {
        Prefab<WaitLayer>();
        MessagePrefab();
        // The popup button and email subject texts exist in en, and one key exists only in ru.
        Localization("{\"popup.send_email.yes\": {\"en\": \"Yes\"}, \"menu.settings.send_email.content\": {\"en\": \"Hi\"}, \"ru.only\": {\"ru\": \"Да\"}}");
        GameSettings.MusicVolume = 0.3f;
        // Screen size and device model feed the windowed restore and the email body checked below.
        Screen.width = 800;
        Screen.height = 600;
        SystemInfo.deviceModel = "Phone X";
        var debug = new GameObject("Debug").AddComponent<CanvasGroup>();
        debug.alpha = 0;
        debug.gameObject.AddComponent<DebugCanvas>();
        var p = new GameObject("Settings", typeof(RectTransform)).AddComponent<SettingsPanel>();
        // The panel stays inactive until every field is wired and is activated only after.
        p.gameObject.SetActive(false);
        p.MusicVolume = Child<Slider>(p);
        p.SoundVolume = Child<Slider>(p);
        p.LanguageSelect = Child<RectTransform>(p).gameObject.AddComponent<CustomDropdown>();
        p.Fullscreen = Child<Toggle>(p);
        p.TextTyping = Child<Toggle>(p);
        p.Parallax = Child<Toggle>(p);
        p.Vibration = Child<Toggle>(p);
        p.RestoreTransactionsButton = Child<Transform>(p).gameObject;
        p.LangCollection = Child<RectTransform>(p);
        p.gameObject.SetActive(true);
        FungusFlow.Steps(2);
        Assert.Equal(0.3f, p.MusicVolume.value);
        Assert.Equal(-300, p.LangCollection.anchoredPosition.y);

        // Each change handler writes its setting straight to GameSettings.
        p.OnSoundVolumeChanged(0.5f);
        Assert.Equal(0.5f, GameSettings.SoundVolume);
        // Option 0 selects ru and marks the language as chosen by hand; the language is then
        // switched back to en for the email popup text.
        p.OnLanguageChanged(0);
        Assert.Equal("ru", GameSettings.Language);
        Assert.True(GameSettings.LanguageManualSelected);
        OwlLocalization.SetActiveLanguage("en");

        p.OnFullscreenChanged(true);
        Assert.True(Screen.fullScreen);
        Screen.width = 1920;
        // Leaving fullscreen restores the 800 width from before fullscreen, not the 1920 set
        // meanwhile.
        p.OnFullscreenChanged(false);
        Assert.Equal(800, Screen.width);
        Assert.False(Screen.fullScreen);

        // Seven clicks on one debug target then seven on the other reveal the debug canvas only
        // when given in that order without interruption. The first sequence is broken, so alpha
        // stays 0.
        for (int i = 0; i < 7; i++) p.OnDebugClick1();
        p.OnDebugClick2();
        p.OnDebugClick1();
        for (int i = 0; i < 7; i++) p.OnDebugClick2();
        Assert.Equal(0, debug.alpha);
        for (int i = 0; i < 14; i++) if (i < 7) p.OnDebugClick1(); else p.OnDebugClick2();
        Assert.Equal(1, debug.alpha);

        // No mail opens until the confirm popup's Yes button is clicked.
        p.OnSendEmail();
        Assert.Empty(Application.OpenedURLs);
        var yes = Find<MessageLayer>().GetComponentsInChildren<Button>()[0];
        Assert.Equal("Yes", yes.GetComponentInChildren<Text>().text);
        yes.onClick.Invoke();
        // The opened URL is a mailto link with the localized subject and platform URL-encoded; the
        // body carries the encoded device model.
        Assert.StartsWith("mailto:info@support.example?subject=Hi%20(Android)&body=", Application.OpenedURLs[0]);
        Assert.Contains("Phone%20X", Application.OpenedURLs[0]);

        // Restoring purchases shows the wait layer.
        p.OnRestoreTransactions();
        Assert.NotNull(Find<WaitLayer>());
    }
}
