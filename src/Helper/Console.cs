/*
 * Shows Unity log messages in an in-game window that a button or a chosen key toggles. While
 * enabled it is the application's log callback. Each message is appended to a list, and repeats
 * are counted in a dictionary keyed by message, stack trace and type. The window lists either the
 * distinct messages with their counts or every message in arrival order, coloured by severity, and
 * offers Clear and a Collapse toggle. Deep debug adds stack traces, but only in the collapsed
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Helper
{
    public class Console : MonoBehaviour
    {
        /// <summary>
        /// Read-only record of one log callback; only the constructor sets its values.
        /// </summary>
        private class ConsoleMessage
        {
            public ConsoleMessage(string message, string stackTrace, LogType type)
            {
                this.Message = message;
                this.StackTrace = stackTrace;
                this.Type = type;
            }

            public string Message 
            { 
                get; 
                private set;
            }

            public string StackTrace 
            { 
                get; 
                private set;
            }

            public LogType Type 
            { 
                get; 
                private set;
            }
        }

        /// <summary>
        /// Equality uses message, type and stack trace, so only repeats of one message collapse into
        /// one row.
        /// </summary>
        private class ConsoleMessageComparer : EqualityComparer<ConsoleMessage>
        {
            public override bool Equals (ConsoleMessage message1, ConsoleMessage message2)
            {
                // Strings are compared by value, so two separately logged identical messages are
                // equal.
                if (message1.Type != message2.Type)
                {
                    return false;
                }

                if (message1.StackTrace != message2.StackTrace)
                {
                    return false;
                }

                if (message1.Message != message2.Message)
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode (ConsoleMessage message)
            {
                // Combines the three field hashes as ((13×7+m)×7+s)×7+t.
                int hash = 13;
                // Hashes the same fields that Equals compares.
                hash = (hash * 7) + message.Message.GetHashCode ();
                hash = (hash * 7) + message.StackTrace.GetHashCode ();
                hash = (hash * 7) + message.Type.GetHashCode ();

                return hash;
            }
        }

        /// <summary>
        /// Gap in pixels between the window and each screen edge when the window is first sized.
        /// </summary>
        private const uint MARGIN = 20;

        #region UnityEditor
        [SerializeField]
        private bool m_deepDebug;

        /// <summary>
        /// Key that toggles the console, in addition to the on-screen button.
        /// </summary>
        [SerializeField]
        private KeyCode m_key;
        #endregion

        /// <summary>
        /// Every message in arrival order, used by the expanded view.
        /// </summary>
        private List<ConsoleMessage> m_consoleEntries;
        /// <summary>
        /// Keyed by content through ConsoleMessageComparer rather than by object identity; the
        /// first instance received stays as the key.
        /// </summary>
        private Dictionary<ConsoleMessage, uint> m_numberOfSameEntries;
        private bool m_displayConsole;
        private bool m_collapseSameEntries;
        private Rect m_windowSize;
        private GUIContent m_clearLabel;
        private GUIContent m_collapseLabel;
        private GUIContent m_consoleLabel;
        private Vector2 m_scrollPos;

        private void OnEnable ()
        {
            // Registering replaces the single log callback, and OnDisable passes null to remove
            // it.
            Application.RegisterLogCallback (new Application.LogCallback (this.handleLog));
        }

        private void OnDisable ()
        {
            Application.RegisterLogCallback (null);
        }

        private void Awake ()
        {
            // Sized from the screen only in Awake. Later drags are kept because OnGUI stores the
            // rect the window returns.
            this.m_windowSize = new Rect (MARGIN, MARGIN, Screen.width - (2 * MARGIN), Screen.height - (2 * MARGIN));
            this.m_consoleLabel = new GUIContent ("Open", "Open or close the console.");
            this.m_clearLabel = new GUIContent ("Clear", "Clear the console.");
            this.m_collapseLabel = new GUIContent ("Collapse", "Hide repeated messages.");
            this.m_consoleEntries = new List<ConsoleMessage> ();
            this.m_numberOfSameEntries = new Dictionary<ConsoleMessage, uint> (new ConsoleMessageComparer ());
            // The collapsed view is shown by default.
            this.m_collapseSameEntries = true;
        }

        private void Update ()
        {
            if (Input.GetKeyDown (this.m_key))
            {
                this.m_displayConsole = !this.m_displayConsole;
                // Keeps the button label matched to the state, so the key and the button toggle
                // consistently.
                this.m_consoleLabel.text = this.m_displayConsole ? "Close" : "Open";
            }
        }

        private void OnGUI () 
        {
            if (GUILayout.Button (this.m_consoleLabel))
            {
                this.m_displayConsole = !this.m_displayConsole;
                this.m_consoleLabel.text = this.m_displayConsole ? "Close" : "Open";
            }

            if (!this.m_displayConsole)
            {
                return;
            }
            
            // Window id 0; the returned rect holds the dragged position and is stored back.
            this.m_windowSize = GUILayout.Window (0, this.m_windowSize, this.consoleWindow, "Console");
        }

        private void consoleWindow (int windowID) 
        {
            this.m_scrollPos = GUILayout.BeginScrollView (this.m_scrollPos);
            if (this.m_collapseSameEntries)
            {
                // Dictionary enumeration order is not guaranteed, so rows may not follow arrival
                // order.
                foreach (KeyValuePair<ConsoleMessage, uint> message in this.m_numberOfSameEntries)
                {
                    ConsoleMessage key = message.Key;
                    
                    if (key.Type == LogType.Error || key.Type == LogType.Exception)
                    {
                        GUI.contentColor = Color.red;
                    }
                    
                    else if (key.Type == LogType.Warning)
                    {
                        GUI.contentColor = Color.yellow;
                    }
                    
                    else
                    {
                        GUI.contentColor = Color.white;
                    }

                    GUILayout.BeginHorizontal();

                    // Minimum label width leaves 100 pixels for the count box.
                    GUILayout.Label(key.Message
                        + (this.m_deepDebug ? "\n" + key.StackTrace : string.Empty),
                        GUILayout.MinWidth (this.m_windowSize.width - 100)
                    );
                    GUILayout.Box (message.Value.ToString (), GUILayout.MaxWidth (100));
                    
                    GUILayout.EndHorizontal ();
                }
            }

            else
            {
                foreach (ConsoleMessage message in this.m_consoleEntries)
                {
                    if (message.Type == LogType.Error || message.Type == LogType.Exception)
                    {
                        GUI.contentColor = Color.red;
                    }
                    
                    else if (message.Type == LogType.Warning)
                    {
                        GUI.contentColor = Color.yellow;
                    }
                    
                    else
                    {
                        GUI.contentColor = Color.white;
                    }
                        
                    // The expanded view never shows stack traces, even with deep debug on.
                    GUILayout.Label(message.Message);
                }
            }

            // Reset so that later GUI drawing is not tinted by the last message's colour.
            GUI.contentColor = Color.white;

            GUILayout.EndScrollView ();

            GUILayout.BeginHorizontal ();
            
            if (GUILayout.Button (this.m_clearLabel))
            {
                // Both stores are cleared together so the list and the counts stay consistent.
                this.m_consoleEntries.Clear ();
                this.m_numberOfSameEntries.Clear ();
            } 

            this.m_collapseSameEntries = GUILayout.Toggle (this.m_collapseSameEntries, this.m_collapseLabel, GUILayout.ExpandWidth (false));
            GUILayout.EndHorizontal ();

            // Only the top 20 pixels act as a drag handle; the 10000 width covers any window
            // width.
            GUI.DragWindow (new Rect (0, 0, 10000, 20));
        }

        private void handleLog (string message, string stackTrace, LogType type)
        {
            ConsoleMessage cm = new Console.ConsoleMessage (message, stackTrace, type);
            this.m_consoleEntries.Add (cm);

            // A message with new content starts at a count of 1; a repeat increments the existing
            // count.
            if (!this.m_numberOfSameEntries.ContainsKey (cm))
            {
                this.m_numberOfSameEntries.Add (cm, 1); 
            }
            
            else
            {
                this.m_numberOfSameEntries[cm]++;
            }
        }
    }
}
