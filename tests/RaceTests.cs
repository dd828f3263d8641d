using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests : SceneTest {
    InGameGUI m_gui;

    InGameGUI Load(string level = "Race1") {
        Application.LoadLevel("Menu");
        Application.LoadLevel(level);
        return m_gui = Object.FindObjectOfType<InGameGUI>();
    }

    static CarRaceController Car(string name) {
        return Object.FindObjectsOfType<CarRaceController>().First(c => c.name == name);
    }

    void StartRace() {
        FramesUntil(() => !m_gui.m_readySprite.activeSelf);
    }

    static void Drive() {
        Input.axes["Vertical"] = 1f;
        Input.axes["Horizontal"] = 5f / Scenes.Radius;
    }

    static void FreezeComputerCars() {
        Car("Car1").GetComponent<CarControl>().enabled = false;
        Car("Car2").GetComponent<CarControl>().enabled = false;
    }

    // Car1 stands still 10 units before the first waypoint, aimed straight at it.
    static CarRaceController AimedCar() {
        FreezeComputerCars();
        CarRaceController car = Car("Car1");
        car.m_minRandomOffset = car.m_maxRandomOffset = 0;
        car.transform.position = new Vector3(0, 0, 20);
        car.transform.rotation = Quaternion.identity;
        return car;
    }

    void Win(string level) {
        Load(level).m_totalLaps = 1;
        FreezeComputerCars();
        Drive();
        FramesUntil(() => m_gui.m_gameWonSprite.activeSelf);
    }

    [Fact]
    public void ReadyFlashesThenEveryCarStartsRacing() {
        Load();
        Frames(195);
        Assert.Contains("AdmobAd.HideBannerAd()", Engine.calls);
        Assert.Equal(2, Engine.calls.Count(c => c.EndsWith(".sendView(Race1)")));
        Assert.True(m_gui.m_readySprite.activeSelf);
        Assert.False(m_gui.m_acceleratorButton.activeSelf);

        StartRace();
        Assert.True(Time.time >= 4f);
        Assert.True(m_gui.m_acceleratorButton.activeSelf && m_gui.m_brakeButton.activeSelf);
        Frames(25);
        Assert.True(Car("Car1").rigidbody.velocity.magnitude > 0 && Car("Car2").rigidbody.velocity.magnitude > 0);
    }

    [Fact]
    public void ComputerCarsDriveRoundTheCircuit() {
        Load();
        StartRace();
        Frames(1000);
        Assert.True(Car("Car1").Lap >= 1 && Car("Car2").Lap >= 1);
    }

    [Fact]
    public void ComputerCarSteersAwayFromObstaclesBrakesAndRespawnsWhenStill() {
        Load();
        CarRaceController car = AimedCar();
        CarControl control = car.GetComponent<CarControl>();
        Collider rock = new GameObject("Rock").AddComponent<Collider>();
        rock.gameObject.layer = 8;
        rock.radius = 1;
        rock.transform.position = new Vector3(2.12f, 0, 22.12f);
        StartRace();
        Frames(2);
        Assert.Equal(-2f / 7, control.steerInput, 2);
        Assert.Equal(0f, control.brakeInput);

        rock.transform.position = new Vector3(0, 0, 23);
        Frames(1);
        Assert.Equal(0.2f, control.brakeInput);
        Frames(1);
        rock.transform.position = new Vector3(0, 0, -30);
        Frames(1);
        Assert.Equal(0f, control.brakeInput);

        Frames(458);
        Assert.Equal(20f, car.transform.position.z);
        Frames(20);
        Assert.Equal(30f, car.transform.position.z, 3);
    }

    [Fact]
    public void BrakingTriggersSetAndClearTheBrakeOnlyWhenUsed() {
        Load();
        CarRaceController car = AimedCar();
        CarControl control = car.GetComponent<CarControl>();
        StartRace();
        car.BrakeSmall(0.6f);
        Frames(1);
        Assert.Equal(0f, control.brakeInput);

        car.m_useBrakingTriggers = true;
        car.BrakeSmall(0.6f);
        Frames(1);
        Assert.Equal(0.6f, control.brakeInput);
        car.ExitBrakeSmall();
        Frames(1);
        Assert.Equal(0f, control.brakeInput);

        // The predicted brake follows the turn ahead: none where the way in lines up with the next leg.
        car.m_predictBrakingFromDot = true;
        Frames(1);
        Assert.Equal(1.31f, control.brakeInput, 2);
        car.transform.position = new Vector3(-9.51f, 0, 33.09f);
        Frames(1);
        Assert.Equal(0f, control.brakeInput, 2);
    }

    [Fact]
    public void PlayerCarFollowsTheControlsAndCountsItsNextWaypoint() {
        Load();
        FreezeComputerCars();
        StartRace();
        Drive();
        Frames(50);
        CarRaceController player = Car("PlayerCar");
        CarControl control = player.GetComponent<CarControl>();
        Assert.Equal(5f / Scenes.Radius, control.steerInput);
        Assert.Equal(1f, control.motorInput);
        Assert.Equal(1, player.WaypointsPassed);
        Assert.Equal("Laps 1/4   Pos 1st/3", m_gui.m_guiLabel.text);
    }

    [Fact]
    public void OnlyTheNextWaypointsTriggerCountsAndTheRespawnColliderRespawns() {
        Load();
        StartRace();
        CarRaceController player = Car("PlayerCar");
        player.transform.position = Object.FindObjectsOfType<Waypoint>().First(w => w.name == "Waypoint3").Position;
        Frames(1);
        Assert.Equal(0, player.WaypointsPassed);

        player.transform.position = new Vector3(0, 0, 30);
        Frames(1);
        Assert.Equal(1, player.WaypointsPassed);

        Collider respawn = new GameObject("RespawnCollider").AddComponent<Collider>();
        respawn.isTrigger = true;
        respawn.transform.position = player.transform.position = new Vector3(0, 0, 40);
        Frames(1);
        Assert.Equal(0f, Vector3.Distance(new Vector3(0, 1, 30), player.transform.position), 3);
    }

    [Fact]
    public void PositionTiesAreBrokenByDistanceToTheNextWaypoint() {
        Load();
        FreezeComputerCars();
        StartRace();
        Frames(1);
        Assert.Equal("Laps 1/4   Pos 1st/3", m_gui.m_guiLabel.text);
        Scenes.Place(Car("PlayerCar"), -40f, Scenes.Radius);
        Frames(1);
        Assert.Equal("Laps 1/4   Pos 3rd/3", m_gui.m_guiLabel.text);
    }

    [Fact]
    public void PositionSuffixes() {
        Load();
        Frames(1);
        MethodInfo showInfo = typeof(InGameGUI).GetMethod("showInfo", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (string expected in new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th" }) {
            showInfo.Invoke(m_gui, new object[] { Car("Car1"), int.Parse(expected.Substring(0, expected.Length - 2)) - 1 });
            Assert.EndsWith("Pos " + expected + "/3", m_gui.m_guiLabel.text);
        }
    }

    [Fact]
    public void LapIsWholeCircuitsOfWaypointsPassed() {
        Load();
        Frames(1);
        Engine.SetField(Car("Car1"), "m_waypointsPassed", 25);
        Assert.Equal(2, Car("Car1").Lap);
    }

    [Fact]
    public void WinningStopsTheCarsUnlocksTheNextLevelAndOpensThePauseMenu() {
        Win("Race1");
        Assert.All(Object.FindObjectsOfType<CarControl>(), c => Assert.True(!c.readUserInput && c.brakeInput == 25));
        Assert.True(LevelSelectSettings.Instance.levelSettings[1].unlocked);
        Assert.True(m_gui.m_nextLevelButton.activeSelf);
        Assert.False(m_gui.m_pauseMenuContainer.activeSelf);

        FramesUntil(() => m_gui.m_pauseMenuContainer.activeSelf);
        Assert.False(m_gui.m_gameWonSprite.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LosingUnlocksNothing() {
        Load().m_totalLaps = 1;
        StartRace();
        Frames(400);
        Drive();
        FramesUntil(() => m_gui.m_gameLostSprite.activeSelf);
        Assert.False(m_gui.m_gameWonSprite.activeSelf);
        Assert.False(LevelSelectSettings.Instance.levelSettings[1].unlocked);
        Assert.False(m_gui.m_nextLevelButton.activeSelf);
    }

    [Theory]
    [InlineData("Race2")]
    [InlineData("Bonus")]
    public void NoNextLevelAfterTheLastOrAnUnlistedLevel(string level) {
        Application.levels[level] = Scenes.Race;
        Win(level);
        Assert.Equal(1, LevelSelectSettings.Instance.levelSettings.Count(l => l.unlocked));
        Assert.False(m_gui.m_nextLevelButton.activeSelf);
    }

    [Fact]
    public void EscapeTogglesPauseAndGoesHomeAfterTheFinish() {
        Load();
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.True(m_gui.m_pauseMenuContainer.activeSelf && AudioListener.pause);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("AdmobAd.ShowBannerAd()", Engine.calls.Last());

        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.False(m_gui.m_pauseMenuContainer.activeSelf || AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("AdmobAd.HideBannerAd()", Engine.calls.Last());

        Win("Race1");
        FramesUntil(() => m_gui.m_pauseMenuContainer.activeSelf);
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void RespawnButtonPutsThePlayerOnItsClosestWaypointAtMostTwiceASecond() {
        Load();
        StartRace();
        Drive();
        Frames(40);
        CarRaceController player = Car("PlayerCar");
        m_gui.OnRespawndClicked();
        Assert.Equal(0f, Vector3.Distance(new Vector3(0, 1, 30), player.transform.position), 3);
        Assert.Equal(0f, player.rigidbody.velocity.magnitude);

        Input.axes.Clear();
        player.transform.position = new Vector3(0, 0, -30);
        m_gui.OnRespawndClicked();
        Assert.Equal(-30f, player.transform.position.z);
        Frames(26);
        m_gui.Pause();
        m_gui.OnRespawndClicked();
        Assert.Equal(-30f, player.transform.position.z);
        m_gui.Pause();
        m_gui.OnRespawndClicked();
        Assert.Equal(0f, Vector3.Distance(new Vector3(0, 1, -30), player.transform.position), 3);
    }

    [Fact]
    public void BrakeReleaseClearsTheBrakeOnceAfterItIsLetGo() {
        InputProcessor input = new GameObject("Input").AddComponent<InputProcessor>();
        CarControl car = new GameObject("Car").AddComponent<CarControl>();
        Input.axes["Vertical"] = -0.5f;
        Assert.False(input.processInput(car, false, true));
        Assert.Equal(0.5f, car.brakeInput);

        Input.axes["Vertical"] = 0f;
        Assert.True(input.processInput(car, false, false));
        Assert.Equal(0f, car.brakeInput);
        car.brakeInput = 0.3f;
        Assert.True(input.processInput(car, false, true));
        Assert.Equal(0.3f, car.brakeInput);
    }

    [Fact]
    public void MenuButtonsLoadLevelsAndResumeTimeAndAudio() {
        Load().Pause();
        Engine.calls.Clear();
        m_gui.OnRestartClicked();
        Assert.Contains("AdmobAd.ShowInterstitialAd()", Engine.calls);
        Assert.Equal("Race1", Application.loadedLevelName);
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);

        Load().Pause();
        Engine.calls.Clear();
        m_gui.OnNextClicked();
        Assert.Contains("AdmobAd.ShowInterstitialAd()", Engine.calls);
        Assert.Equal("Race2", Application.loadedLevelName);

        Load().Pause();
        m_gui.OnHomeClicked();
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);
    }
}
