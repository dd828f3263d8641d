/*
 * Runs one race scene through the Ready, InGame and Over states, with pause as a separate toggle.
 * Start finds the racers and the player's car and shows a flashing ready sprite; when that flash
 * ends, every racer starts. During the race each frame feeds the player's input to CarControl,
 * ranks the cars, and updates the label until the player completes m_totalLaps. The finish stops
 * all cars, shows a win or loss sprite and unlocks the next level on a win. When that flash ends,
 * the pause menu opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InGameGUI : MonoBehaviour {
    public string m_homeLevel;
    public UILabel m_guiLabel;
    public GameObject m_pauseMenuContainer;
    public GameObject m_gameWonSprite;
    public GameObject m_gameLostSprite;
    public GameObject m_readySprite;
    public GameObject m_nextLevelButton;
    public GameObject m_acceleratorButton;
    public GameObject m_brakeButton;
    /// <summary>
    /// Laps to complete, compared with CarRaceController's 0-based Lap.
    /// </summary>
    public int m_totalLaps = 4;
    
    private bool m_paused;
    private int m_userPosition;
    private float m_lastRespawnTime;
    /// <summary>
    /// Value carried from one processInput call to the next.
    /// </summary>
    private bool m_brakeRelease;
    private GameState m_gameState;
    private InputProcessor m_inputProcessor;
    private CarControl m_userCarControl;
    private CarRaceController m_userController;
    private CarRaceController[] m_raceControllers;

    private enum GameState {
        Ready,
        InGame,
        Paused,
        Over
    }
    
    void Start () {
        m_gameState = GameState.Ready;
        AdmobAd.Instance().HideBannerAd();
        Singleton<Analytics>.Instance.SendView (Application.loadedLevelName);
        m_inputProcessor = FindObjectOfType<InputProcessor>();

        m_raceControllers = FindObjectsOfType<CarRaceController>();

        // Takes the first user-controlled car found; Start expects at least one to exist.
        for (int i = 0; i < m_raceControllers.Length; i++) {
            CarRaceController rController = m_raceControllers[i];
            if(rController.UserControlled) {
                m_userController = rController;
                break;
            }
        }

        m_userCarControl = m_userController.GetComponent<CarControl>();
        // Before the race the player is shown in last place, at index Length − 1.
        showInfo(m_userController, m_raceControllers.Length-1);
        
        Time.timeScale = 1;
        FlashSprite flashSprite = m_readySprite.AddComponent<FlashSprite>();
        flashSprite.OnFlashSpriteEnded += new FlashSprite.FlashSpriteEndedHandler(OnFlashSpriteEnded);
        // The ready flash runs for at least 4 seconds, and its end starts the race.
        flashSprite.Duration = 4f;
    }   
    
    private void StartRace() {
        m_gameState = GameState.InGame;
        NGUITools.SetActive(m_acceleratorButton, true);
        NGUITools.SetActive(m_brakeButton, true);
        
        for (int i = 0; i < m_raceControllers.Length; i++)  {
            m_raceControllers[i].StartRacing();
        }
    }

    void Update () {
        // Escape toggles pause at any time, but after the finish it goes home instead.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(m_gameState == GameState.Over) {
                OnHomeClicked();
            }
            else {
                Pause();
            }
            return;
        }
                
        // Input, ranking and the lap check run only while racing.
        if(m_gameState != GameState.InGame) {
            return;
        }

        if(m_raceControllers.Length == 0) {
            return;
        }

        m_brakeRelease = m_inputProcessor.processInput(m_userCarControl, false, m_brakeRelease);

        // Sorts in place each frame, so the array order is the current standing with the leader
        // first.
        Array.Sort(m_raceControllers, Compare);
        for (int i = 0; i < m_raceControllers.Length; i++) {
            CarRaceController rController = m_raceControllers[i];
            if(rController.UserControlled) {
                m_userPosition = i;
                break;
            }
        }

        // Only the player's lap count ends the race, and the player wins only if in first place in
        // that frame.
        if(m_userController.Lap >= m_totalLaps) {
            m_gameState = GameState.Over;
            StopRace(m_userPosition == 0);
        }
        else {
            showInfo(m_userController, m_userPosition);
        }
    }

    private void OnFlashSpriteEnded(GameObject go) {
        NGUITools.SetActive(go, false);

        // One handler serves both flashes; the state tells which flash has ended.
        if(m_gameState == GameState.Ready) {
            StartRace();
        }
        else if(m_gameState == GameState.Over) {
            Pause();
        }
    }

    public void OnRespawndClicked() {
        // Needs more than half a second since the last respawn, and does nothing while paused at
        // time scale 0.
        if(m_userController != null && Time.time - m_lastRespawnTime > 0.5f && Time.timeScale > 0) {
            m_userController.Respawn();
            m_lastRespawnTime = Time.time;
        }
    }
    
    public void OnRestartClicked() {
        Time.timeScale = 1;
	AudioListener.pause = false;
        AdmobAd.Instance().ShowInterstitialAd();
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void OnHomeClicked() {
	Time.timeScale = 1;
	AudioListener.pause = false;
	Application.LoadLevel(m_homeLevel);
    }

    public void OnNextClicked() {
        Time.timeScale = 1;
        AudioListener.pause = false;
        AdmobAd.Instance().ShowInterstitialAd();
        LevelSettings nextLevel = getNextLevel();
        Application.LoadLevel(nextLevel.sceneName);
    }
    
    public void Pause() {
        // A second call unpauses; the banner ad is shown only while the pause menu is open.
        m_paused = !m_paused;
	AudioListener.pause = m_paused;
        Time.timeScale = m_paused ? 0 : 1;
        NGUITools.SetActive(m_pauseMenuContainer, m_paused);
        
        if( m_paused) {
            AdmobAd.Instance().ShowBannerAd();
        }
        else {
            AdmobAd.Instance().HideBannerAd();
        }
    }
    
    private void StopRace(bool didUserWin) {
        for (int i = 0; i < m_raceControllers.Length; i++)  {
            m_raceControllers[i].StopRacing();
        }

        GameObject resultSprite;
        // The entry after the current scene in LevelSelectSettings' list, or null.
        LevelSettings nextLevel = getNextLevel();
        
        if(didUserWin) {
            resultSprite = m_gameWonSprite;

            if(nextLevel != null) {
                nextLevel.Unlock();
            }
        }
        else {
            resultSprite = m_gameLostSprite;
        }

        // The Next button appears only after a win when a following level exists.
        NGUITools.SetActive(m_nextLevelButton, didUserWin && nextLevel != null);
        NGUITools.SetActive(resultSprite, true);

        FlashSprite flashSprite = resultSprite.AddComponent<FlashSprite>();
        flashSprite.OnFlashSpriteEnded += new FlashSprite.FlashSpriteEndedHandler(OnFlashSpriteEnded);
        flashSprite.Duration = 4f;
    }
    
    private LevelSettings getNextLevel() {
        string currentLevelName = Application.loadedLevelName;
        List<LevelSettings> levels = LevelSelectSettings.Instance.levelSettings;
        int nextLevel;
        
        // If the scene is not found, nextLevel stops at Count. The increment then pushes it past
        // the end, so the result is null, as it is when the current level is last.
        for (nextLevel = 0; nextLevel < levels.Count; nextLevel++) {
            if(levels[nextLevel].sceneName.Equals(currentLevelName)) {
                break;
            }
        }
        
        nextLevel++;

        return nextLevel < levels.Count ? levels[nextLevel] : null;
    }
    
    private void showInfo(CarRaceController controller, int position) {
        // Converts the 0-based rank to a 1-based place. Example: index 1 of 4 cars on lap index 0
        // shows "Laps 1/4   Pos 2nd/4".
        position++;
        string positionExtension = string.Empty;
        switch(position) {
        case 1:
            positionExtension = "st";
            break;
        case 2:
            positionExtension = "nd";
            break;
        case 3:
            positionExtension = "rd";
            break;
        default:
            positionExtension = "th";
            break;
        }
        int lap = controller.Lap+1;
        string lapText = "Laps " + lap + "/" + m_totalLaps;
        string positionText = "Pos " + position + positionExtension + "/" + m_raceControllers.Length;
        m_guiLabel.text = lapText + "   " + positionText;
    }
    
    /// <summary>
    /// Orders by waypoints passed, most first, then by distance to the next waypoint, nearest
    /// first. Example: two cars both on 12 waypoints at distances 3 and 8 put the car at 3 ahead.
    /// </summary>
    private int Compare(CarRaceController controller, CarRaceController otherController) {
        if(controller.WaypointsPassed > otherController.WaypointsPassed) {
            return -1;
        }
        else if(controller.WaypointsPassed < otherController.WaypointsPassed) {
            return 1;
        }
        else if(controller.DistanceToWaypoint > otherController.DistanceToWaypoint) {
            return 1;
        }
        else if(controller.DistanceToWaypoint < otherController.DistanceToWaypoint) {
            return -1;
        }
        else return 0;
    }
}
