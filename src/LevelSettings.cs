using System;

[Serializable]
public class LevelSettings {
    public string sceneName;
    public bool unlocked;

    public void Unlock() {
        unlocked = true;
    }
}
