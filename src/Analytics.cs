/*
 * Forwards screen views and events to a static Java class through Unity's Android bridge, and does
 * nothing in the editor. Awake sets up the tracker once, using the serialized Android id and the
 * test flag. Each send method first checks that the Java class handle exists, so with no Android
 * id every call is skipped. Each newly loaded level is reported as a view under its scene name,
 * and the handle is released when the object is destroyed.
 */
using System;
using UnityEngine;

public class Analytics : Singleton<Analytics>, IDisposable
{
    #region members
    const string FullyQualifiedClassName = "com.mooshoolabs.ga.Analytics";

    [SerializeField]
    bool _testMode = false;

    [SerializeField]
    string _androidTrackingId = null;

    [SerializeField]
    string _appleTrackingId = null;

    /// <summary>
    /// Stays null in the editor or when no Android id is set; every send method tests it before
    /// calling into Java.
    /// </summary>
    AndroidJavaClass _androidJavaClass;
    #endregion // members

    #region methods
    void Initialise()
    {
        if (Application.isEditor)
            return;

        if (string.IsNullOrEmpty(_androidTrackingId))
        {
            return;
        }

        _androidJavaClass = new AndroidJavaClass(Analytics.FullyQualifiedClassName);

        if (_androidJavaClass == null)
        {
            return;
        }

        _androidJavaClass.CallStatic("initializeTracker", _androidTrackingId, _testMode);
    }

    void Awake()
    {
        Initialise();
    }

    void OnLevelWasLoaded(int levelIndex)
    {
        SendView(Application.loadedLevelName);
    }

    public void OnDestroy()
    {
        Dispose();
    }

    public void SendView(string screenName)
    {
        if (Application.isEditor)
            return;

        if (string.IsNullOrEmpty(screenName))
        {
            return;
        }

        if (_androidJavaClass == null)
        {
            return;
        }

        _androidJavaClass.CallStatic("sendView", screenName);
    }

    /// <summary>
    /// Unlike SendView, this passes category, action and label through unchecked, even when they
    /// are null or empty.
    /// </summary>
    public void SendEvent(string category, string action, string label, long value, bool isValueSet)
    {
        if (Application.isEditor)
            return;

        if (_androidJavaClass == null)
        {
            return;
        }

        _androidJavaClass.CallStatic("sendEvent", category, action, label, value, isValueSet);
    }

    public void Dispose()
    {
        if (_androidJavaClass != null)
            _androidJavaClass.Dispose();
    }
    #endregion methods
}
