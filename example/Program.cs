/*
 * Plays the game without a window: it loads Menu and clicks once, then holds full throttle and a
 * fixed steer while stepping frames. It prints each new HUD label and the first win or loss, and
 * stops when the pause menu opens or after 20000 frames (400 seconds at 0.02 s a frame). It
 * returns 0 only if the pause menu opened.
 */
using UnityEngine;

/// <summary>
/// Starts the game from the menu, clicks through to the race, holds the player's controls round
/// the circuit and prints what the player would see, until the result and the pause menu show.
/// </summary>
public static class Program {
    static int s_printedCalls;

    public static int Main() {
        Scenes.Register();
        Application.LoadLevel("Menu");
        Engine.Frame();
        Print("Menu: click to start");
        Input.mouseDown = true;
        while (Application.loadedLevelName == "Menu") {
            Engine.Frame();
        }
        Print("Loaded " + Application.loadedLevelName);

        InGameGUI gui = UnityEngine.Object.FindObjectOfType<InGameGUI>();
        Input.axes["Vertical"] = 1f;
        // CarControl turns on a radius of 5 divided by its steer input, so this steer sends the
        // car round a circle of Scenes.Radius.
        Input.axes["Horizontal"] = 5f / Scenes.Radius;
        string label = null, result = null;
        for (int frame = 0; frame < 20000 && !gui.m_pauseMenuContainer.activeSelf; frame++) {
            Engine.Frame();
            if (gui.m_guiLabel.text != label) {
                label = gui.m_guiLabel.text;
                Print("HUD: " + label);
            }
            if (result == null && (gui.m_gameWonSprite.activeSelf || gui.m_gameLostSprite.activeSelf)) {
                result = gui.m_gameWonSprite.activeSelf ? "you won" : "you lost";
                Print("Result: " + result);
            }
        }
        Print("Pause menu: " + (gui.m_pauseMenuContainer.activeSelf ? "open" : "closed")
            + ", Next button " + (gui.m_nextLevelButton.activeSelf ? "shown" : "hidden"));
        return gui.m_pauseMenuContainer.activeSelf ? 0 : 1;
    }

    static void Print(string line) {
        // s_printedCalls counts the entries already shown, so each engine call is printed once, in
        // order, ahead of the line.
        for (; s_printedCalls < Engine.calls.Count; s_printedCalls++) {
            System.Console.WriteLine(string.Format("{0,6:F2}s  call: {1}", Time.time, Engine.calls[s_printedCalls]));
        }
        System.Console.WriteLine(string.Format("{0,6:F2}s  {1}", Time.time, line));
    }
}
