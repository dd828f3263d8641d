using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's part: builds the menu and race levels in code, as their scenes would hold them.
/// </summary>
public static class Scenes {
    public const float Radius = 30f;

    public static void Register() {
        Application.levels["Menu"] = Menu;
        Application.levels["Race1"] = Race;
        Application.levels["Race2"] = Race;
    }

    public static void Menu() {
        Add<Camera>("Main Camera");
        GameObject background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().bounds.extents = new Vector3(5, 5, 0);
        background.AddComponent<FillScreenSprite>();
        ClickToLoadLevel click = Add<ClickToLoadLevel>("ClickToStart");
        click.levelName = "Race1";
        click.fadeTexture = new Texture2D { name = "Fade" };

        GameObject analytics = new GameObject("Analytics");
        analytics.SetActive(false);
        Engine.SetField(analytics.AddComponent<Analytics>(), "_androidTrackingId", "UA-0000000-1");
        analytics.SetActive(true);
        Add<LevelSelectSettings>("LevelSelectSettings").levelSettings = new List<LevelSettings> {
            new LevelSettings { sceneName = "Race1", unlocked = true },
            new LevelSettings { sceneName = "Race2" }
        };
    }

    public static void Race() {
        Add<Camera>("Main Camera").transform.position = new Vector3(0, 50, 0);
        Add<InputProcessor>("InputProcessor");
        Add<FaceToCamera>("Billboard");
        Add<FadeIn>("FadeIn").fadeTexture = new Texture2D { name = "Fade" };
        Engine.SetField(Add<Helper.Console>("Console"), "m_key", KeyCode.BackQuote);

        InGameGUI gui = Add<InGameGUI>("InGameGUI");
        gui.m_homeLevel = "Menu";
        gui.m_guiLabel = Add<UILabel>("Label");
        gui.m_readySprite = Add<UISprite>("Ready").gameObject;
        gui.m_gameWonSprite = Hidden(Add<UISprite>("Won").gameObject);
        gui.m_gameLostSprite = Hidden(Add<UISprite>("Lost").gameObject);
        gui.m_pauseMenuContainer = Hidden(new GameObject("PauseMenu"));
        gui.m_nextLevelButton = Hidden(new GameObject("Next"));
        gui.m_acceleratorButton = Hidden(new GameObject("Accelerator"));
        gui.m_brakeButton = Hidden(new GameObject("Brake"));

        // A clockwise circuit of ten trigger waypoints, the last leading back to the first.
        Waypoint[] waypoints = new Waypoint[10];
        for (int i = 0; i < waypoints.Length; i++) {
            waypoints[i] = Place(Add<Waypoint>("Waypoint" + i), i * 36f, Radius);
            Collider trigger = waypoints[i].gameObject.AddComponent<Collider>();
            trigger.isTrigger = true;
            trigger.radius = 3;
        }
        for (int i = 0; i < waypoints.Length; i++) {
            waypoints[i].m_nextWaypoint = waypoints[(i + 1) % waypoints.Length];
            waypoints[i].m_firstWaypoint = waypoints[0];
        }
        Collider obstacle = Place(Add<Collider>("Obstacle"), 54f, Radius + 4);
        obstacle.gameObject.layer = 8;
        obstacle.radius = 1;

        // The player's car in front, two computer cars behind it.
        for (int i = 0; i < 3; i++) {
            CarControl car = Place(Add<CarControl>(i == 0 ? "PlayerCar" : "Car" + i), -10f - 8f * i, Radius);
            car.gameObject.AddComponent<Rigidbody>();
            car.gameObject.AddComponent<Collider>().radius = 1;
            new GameObject("WheelsMiddle").transform.parent = car.transform;
            CarRaceController controller = car.gameObject.AddComponent<CarRaceController>();
            controller.m_isUserControlled = i == 0;
            controller.m_allowRespawn = i > 0;
            controller.m_obstaclesLayer = 1 << 8;
        }
    }

    /// <summary>
    /// Puts a component's object on the circle at the given angle, facing along it clockwise.
    /// </summary>
    public static T Place<T>(T component, float degrees, float radius) where T : Component {
        float angle = degrees * Mathf.Deg2Rad;
        component.transform.position = new Vector3(radius * (float)Math.Sin(angle), 0, radius * (float)Math.Cos(angle));
        component.transform.rotation = Quaternion.AngleAxis(degrees + 90f, Vector3.up);
        return component;
    }

    static T Add<T>(string name) where T : Component {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Hidden(GameObject go) {
        go.SetActive(false);
        return go;
    }
}
