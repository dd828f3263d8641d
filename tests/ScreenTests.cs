/*
 * Tests that drive the screen behaviours one frame at a time, covering fades, click or touch level
 * loading, sprites that fill the screen or face the camera, a blinking sprite, an in-game log
 * console and an analytics tracker. Each test sets static engine state such as Input, Application
 * and private fields, then advances frames. It then checks what GUI.drawn recorded, which level is
 * loaded, or which calls reached Engine.calls.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests : SceneTest {
    /// <summary>
    /// Single throws unless exactly one drawn line starts with "Texture". The tint must be white,
    /// and the alpha is the last token with ')' trimmed, so "RGBA(1.000, 1.000, 1.000, 0.500)"
    /// gives 0.5.
    /// </summary>
    static float DrawnAlpha() {
        string colour = GUI.drawn.Single(line => line.StartsWith("Texture"));
        Assert.Contains("RGBA(1.000, 1.000, 1.000,", colour);
        return float.Parse(colour.Split(' ').Last().TrimEnd(')'));
    }

    [Fact]
    public void ClickFadesOutThenLoadsTheLevel() {
        Application.LoadLevel("Menu");
        Input.mouseDown = true;
        Frames(1);
        // A mouse press starts a FadeOut instead of loading the level in the same frame.
        Assert.NotNull(Object.FindObjectOfType<FadeOut>());
        FramesUntil(() => Application.loadedLevelName != "Menu");
        Assert.Equal("Race1", Application.loadedLevelName);
        // The fade and the load together take about two seconds of game time, checked to one
        // decimal place.
        Assert.Equal(2f, Time.time, 1);
    }

    [Fact]
    public void TouchLoadsAtOnceWithoutAFadeTexture() {
        Application.LoadLevel("Menu");
        // Without a fade texture, the touch skips the fade and the level loads within the single
        // frame.
        Object.FindObjectOfType<ClickToLoadLevel>().fadeTexture = null;
        Input.touchCount = 1;
        Frames(1);
        Assert.Equal("Race1", Application.loadedLevelName);
    }

    [Fact]
    public void FadeOutRisesToOpaqueHoldsAndNotifiesOnce() {
        int loads = 0;
        // The loader for "Next" only counts calls, so the test can see how often the fade's
        // notification loads it.
        Application.levels["Next"] = () => loads++;
        GameObject go = new GameObject("Fader");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<ClickToLoadLevel>().levelName = "Next";
        FadeOut fade = go.AddComponent<FadeOut>();
        // FadeOut notifies this object when the fade ends, and its ClickToLoadLevel then loads
        // "Next".
        fade.onFadeOutDelegate = go;
        fade.fadeTexture = new Texture2D { name = "Fade" };
        Frames(50);
        // The FadeIn test shows alpha moving 0.01 per frame. Fifty frames is halfway through the
        // two-second fade, and nothing has loaded yet.
        Assert.Equal(0.5f, DrawnAlpha(), 2);
        Assert.Equal(0, loads);
        Frames(100);
        // After 150 frames the texture stays fully opaque, and the level has been loaded exactly
        // once despite the extra frames.
        Assert.Equal(1f, DrawnAlpha());
        Assert.Equal(1, loads);
    }

    [Fact]
    public void FadeInClearsInTwoSecondsThenRemovesItself() {
        FadeIn fade = new GameObject("FadeIn").AddComponent<FadeIn>();
        fade.fadeTexture = new Texture2D { name = "Fade" };
        Frames(2);
        Assert.Equal(0.98f, DrawnAlpha(), 3);
        FramesUntil(() => Object.FindObjectOfType<FadeIn>() == null);
        Assert.Equal(0f, DrawnAlpha());
        Assert.Equal(2f, Time.time, 1);
    }

    [Fact]
    public void FillScreenSpriteCoversTheCameraView() {
        Application.LoadLevel("Menu");
        Transform background = Object.FindObjectOfType<FillScreenSprite>().transform;
        Assert.Equal("(2.0, 2.0, 1.0)", background.localScale.ToString());
        Assert.Equal("(0.0, 0.0, 0.0)", background.localPosition.ToString());
    }

    [Fact]
    public void FaceToCameraTurnsToTheCamera() {
        Application.LoadLevel("Race1");
        Transform billboard = Object.FindObjectOfType<FaceToCamera>().transform;
        billboard.position = new Vector3(10, 0, -5);
        Frames(1);
        Vector3 toCamera = (Camera.main.transform.position - billboard.position).normalized;
        // A dot product of 1 between forward and the unit vector to the camera means the billboard
        // points straight at it.
        Assert.Equal(1f, Vector3.Dot(billboard.forward, toCamera), 4);
    }

    [Fact]
    public void FlashSpriteBlinksThenEndsOnceNearlyTransparent() {
        GameObject go = new GameObject("Sprite");
        UISprite sprite = go.AddComponent<UISprite>();
        FlashSprite flash = go.AddComponent<FlashSprite>();
        flash.Duration = 1f;
        GameObject ended = null;
        flash.OnFlashSpriteEnded += g => ended = g;
        float least = 1, most = 0;
        // Sampling the alpha over 50 frames shows it both near clear and near opaque within the
        // one-second Duration, before the end event fires.
        for (int i = 0; i < 50; i++) {
            Frames(1);
            least = Math.Min(least, sprite.alpha);
            most = Math.Max(most, sprite.alpha);
        }
        Assert.True(least < 0.2f && most > 0.9f && ended == null);
        FramesUntil(() => ended != null);
        Assert.Same(go, ended);
        Assert.True(sprite.alpha < 0.2f);
        Assert.Null(go.GetComponent<FlashSprite>());
    }

    [Fact]
    public void ConsoleCapturesShowsCollapsesAndClears() {
        Helper.Console console = new GameObject("Console").AddComponent<Helper.Console>();
        // Sets the private toggle key so that a BackQuote press opens the window.
        Engine.SetField(console, "m_key", KeyCode.BackQuote);
        foreach (string message in new[] { "slow", "slow", "lost" }) {
            Debug.LogWarning(message);
        }
        Debug.LogError("broken");
        // Messages logged while the console is disabled are not captured, so "unseen" never
        // appears.
        console.enabled = false;
        Debug.LogWarning("unseen");
        console.enabled = true;
        Frames(1);
        Assert.Equal(new[] { "[Open]" }, GUI.drawn);

        Input.keysDown.Add(KeyCode.BackQuote);
        Frames(1);
        string yellow = " " + Color.yellow, red = " " + Color.red;
        // Collapse is on by default, so duplicates merge with a count in first-seen order, and
        // each entry is coloured by its log type.
        Assert.Equal(new[] { "[Close]", "Window Console", "slow" + yellow, "(2)", "lost" + yellow, "(1)", "broken" + red, "(1)", "[Clear]", "[x] Collapse" }, GUI.drawn);

        GUI.clicks.Add("Collapse");
        Frames(2);
        // Skip(2) passes the Close button and window header, and with collapse off every message
        // is listed on its own.
        Assert.Equal(new[] { "slow" + yellow, "slow" + yellow, "lost" + yellow, "broken" + red }, GUI.drawn.Skip(2).Take(4));

        // Deep debug appends the stack trace, so an entry starts with the text and a newline and
        // names this test method.
        Engine.SetField(console, "m_deepDebug", true);
        GUI.clicks.Add("Collapse");
        Frames(2);
        Assert.Contains(GUI.drawn, line => line.StartsWith("slow\n") && line.Contains(nameof(ConsoleCapturesShowsCollapsesAndClears)));

        GUI.clicks.Add("Clear");
        Frames(2);
        Assert.Equal(new[] { "[Close]", "Window Console", "[Clear]", "[x] Collapse" }, GUI.drawn);
        GUI.clicks.Add("Close");
        Frames(2);
        Assert.Equal(new[] { "[Open]" }, GUI.drawn);
    }

    [Fact]
    public void ConsoleKeepsDifferentMessagesApartWhenCollapsed() {
        // The message and comparer types are non-public nested types, so they are reached by
        // reflection. Matching text compares equal and different text does not.
        Type console = typeof(Helper.Console);
        Type message = console.GetNestedType("ConsoleMessage", BindingFlags.NonPublic);
        object comparer = Activator.CreateInstance(console.GetNestedType("ConsoleMessageComparer", BindingFlags.NonPublic));
        MethodInfo equals = comparer.GetType().GetMethod("Equals", new[] { message, message });
        Func<string, object> make = text => Activator.CreateInstance(message, text, "trace", LogType.Log);
        Assert.True((bool)equals.Invoke(comparer, new[] { make("a"), make("a") }));
        Assert.False((bool)equals.Invoke(comparer, new[] { make("a"), make("b") }));
    }

    [Fact]
    public void AnalyticsTracksViewsAndEventsWithAnIdOutsideTheEditor() {
        Application.LoadLevel("Menu");
        Application.LoadLevel("Race1");
        Analytics analytics = Singleton<Analytics>.Instance;
        analytics.SendEvent("race", "finish", "Race1", 3, true);
        analytics.SendView("");
        Object.Destroy(analytics.gameObject);
        // Each recorded call is cut at the last dot before its argument list, so
        // "A.B.sendView(Menu)" becomes ".sendView(Menu)". The view with an empty name sends
        // nothing, and destroying the object disposes the tracker.
        Assert.Equal(new[] { ".initializeTracker(UA-0000000-1, False)", ".sendView(Menu)", ".sendView(Race1)", ".sendEvent(race, finish, Race1, 3, True)", ".Dispose()" },
            Engine.calls.Select(call => call.Substring(call.LastIndexOf('.', call.IndexOf('(')))));
    }

    [Fact]
    public void AnalyticsSendsNothingWithoutAnIdOrInTheEditor() {
        // This instance is made before any level loads, so it has no tracker id and its view is
        // not sent.
        Singleton<Analytics>.Instance.SendView("Race1");
        // In the editor, even the instances from the Menu level send no events.
        Application.isEditor = true;
        Application.LoadLevel("Menu");
        foreach (Analytics analytics in Object.FindObjectsOfType<Analytics>()) {
            analytics.SendEvent("race", "finish", "Race1", 3, true);
        }
        Assert.Empty(Engine.calls);
    }
}
