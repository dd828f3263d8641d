using System.Collections.Generic;

/// <summary>
/// The game's levels in order, filled in the scene.
/// </summary>
public class LevelSelectSettings : Singleton<LevelSelectSettings> {
    public List<LevelSettings> levelSettings;
}
