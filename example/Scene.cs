// The scene and prefabs that Unity would load for the game (the scene files are not part of the
// project), built as Unity's loader does: objects inactive, their fields set (private
// [SerializeField] ones by reflection), then activated so that Awake runs. Missing art is blank.
using Assets.Scripts.Game.Core;
using FairyGUI;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds what Build makes (camera, background and shooting-star manager), so the caller can reach
/// them afterwards.
/// </summary>
public class Scene
{
    public Camera camera;
    public ScreenSprite background;
    public LiuXingManager stars;

    public static Scene Build()
    {
        // Prefab builders and silent clips are registered before any object is activated, so code
        // run from Awake or Start that loads "Prefabs/…" or "Sounds/UI/…" finds them.
        AddPrefabs();
        foreach (string clip in new[] { "jump", "fadeout" })
        {
            // Zero samples at 44100 Hz on one channel, so playing the clip makes no sound.
            Resources.Add("Sounds/UI/" + clip, AudioClip.Create(clip, 0, 1, 44100, false));
        }
        var roots = new List<GameObject>();
        // Each top-level object starts inactive and is collected in roots. Activating them all at
        // the end means no Awake runs before every field in the scene is set.
        Func<string, GameObject> root = name =>
        {
            var go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        };
        var scene = new Scene();

        GameObject cameraObject = root("Main Camera");
        cameraObject.tag = "MainCamera";
        // At camera z −10, children placed at local z 10 (Bg, Stars) end up at world z 0.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        scene.camera = cameraObject.AddComponent<Camera>();
        scene.camera.orthographicSize = 4.5f;
        GameObject bg = Child(cameraObject, "Bg", new Vector3(0, 0, 10));
        // At 100 pixels per unit this blank is 7.2 by 12.8 units.
        bg.AddComponent<SpriteRenderer>().sprite = Blank(720, 1280);
        scene.background = bg.AddComponent<ScreenSprite>();
        scene.background._camera = scene.camera;
        scene.stars = root("LiuXingManager").AddComponent<LiuXingManager>();
        scene.stars._parentTransform = Child(cameraObject, "Stars", new Vector3(0, 0, 10)).transform;
        scene.stars._camera = scene.camera;

        var menu = root("MenuStartBg").AddComponent<MenuStartBg>();
        menu._logoTxt = AddSprite(menu.gameObject, "Logo", new Vector3(0, 2), Blank(400, 150));
        menu._LeftTopSpriteRenderer = AddSprite(menu.gameObject, "LeftTop", new Vector3(-2.5f, 4.5f), Blank(200, 200));
        var gameOver = root("GameOverOtherBg").AddComponent<GameOverOtherBg>();
        gameOver._topBgTransform = AddSprite(gameOver.gameObject, "Top", Vector3.zero, Blank(720, 300)).transform;
        gameOver._bottomBgSpriteRenderer = AddSprite(gameOver.gameObject, "Bottom", Vector3.zero, Blank(720, 200));

        var managers = root("GameManagers").AddComponent<GameManagers>();
        managers._mainCamera = scene.camera;
        // At 100 pixels per unit these are 2.4, 3.0 and 3.6 units wide. AddCircle picks one at
        // random for each circle, as it does a colour from _colors.
        managers._circleSprites = new[] { Blank(240, 240), Blank(300, 300), Blank(360, 360) };
        managers._viewSprites = new[] { Blank(150, 150), Blank(100, 100) };
        managers._colors = new[] { new Color(1, 0.4f, 0.4f), new Color(0.4f, 0.8f, 1), new Color(1, 0.9f, 0.3f) };

        GameObject playerObject = root("Player");
        playerObject.transform.position = new Vector3(0, -1);
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        var player = playerObject.AddComponent<Player>();
        player._bodySpriteRenderer = AddSprite(playerObject, "Sprite", Vector3.zero, Blank(40, 40));
        // Each child made here gets its own 0.3 by 0.3 collider, the size of the root's, for the
        // component added to it.
        Func<string, GameObject> box = name =>
        {
            GameObject child = Child(playerObject, name, Vector3.zero);
            child.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            return child;
        };
        box("Body").AddComponent<Player_Collision>();
        box("EatFood").AddComponent<Player_EatFood>();
        GameObject faces = Child(playerObject, "Faces", Vector3.zero);
        GameObject fire = Child(playerObject, "Fire", Vector3.zero);
        foreach (string name in new[] { "F1", "F2", "F3", "F4" })
        {
            Child(faces, name, Vector3.zero);
        }
        // These names must match what Player_Fire.Awake looks up with transform.Find; a missing
        // one makes it throw.
        foreach (string name in new[] { "InitStart", "Run", "Pow" })
        {
            Child(fire, name, Vector3.zero);
        }
        // These components are added after their children exist, so their Awake finds them on
        // activation.
        player._player_faces = faces.AddComponent<Player_Faces>();
        player._player_Fire = fire.AddComponent<Player_Fire>();
        player._mainCamera = scene.camera;
        GameObject eatAll = root("EatAllFood");
        // Starts well below the first view: camera at y 0, half-height 4.5.
        eatAll.transform.position = new Vector3(0, -10);
        var bar = eatAll.AddComponent<BoxCollider2D>();
        // Spans the full view width at GameManagers' initial size, 2 × 6 × aspect: 6.75 units for
        // an aspect of 0.5625. The field still holds its initializer value here because nothing
        // has run yet.
        bar.size = new Vector2(2 * managers._initCameraOrthoSize * scene.camera.aspect, 0.5f);
        // Starts disabled, so it touches nothing until something enables it.
        bar.enabled = false;
        player._player_EatAllFood = eatAll.AddComponent<Player_EatAllFood>();
        player._deathParticleSystem = root("DeathParticles").AddComponent<ParticleSystem>();

        GameObject ui = root("MainUI");
        Set(ui.AddComponent<MainUI>(), "_uiPanel", Panel(ui, "Main"));
        GameObject sounds = root("Sounds");
        // Sounds.Awake caches this AudioSource with GetComponent.
        sounds.AddComponent<AudioSource>();
        sounds.AddComponent<Sounds>();

        // Activation follows creation order: camera, stars, menu and game-over backgrounds,
        // managers, player, the eat-all bar, particles, UI, then sounds.
        foreach (GameObject go in roots)
        {
            go.SetActive(true);
        }
        return scene;
    }

    static void AddPrefabs()
    {
        Prefab("LiuXing", go =>
        {
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Blank(60, 6);
            go.AddComponent<LiuXing>()._spriteRenderer = renderer;
        });
        Prefab("CircleGroundLine", go =>
        {
            go.tag = "CircleGroundLine";
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<CircleCollider2D>();
            go.AddComponent<CircleGroundLine>();
            Child(go, "XQ_View", Vector3.zero).AddComponent<SpriteRenderer>();
            // The text view comes from UI/CircleText.xml when the panel's ui is first read.
            Panel(Child(go, "XQ_Text", Vector3.zero), "CircleText");
            Child(go, "OtherBg", Vector3.zero).AddComponent<SpriteRenderer>();
        });
        Prefab("Food", go =>
        {
            go.tag = "Food";
            go.AddComponent<CircleCollider2D>().radius = 0.2f;
            go.AddComponent<Food>();
            AddSprite(go, "View", Vector3.zero, Blank(40, 40));
        });
        Prefab("Combo", go => Set(go.AddComponent<Combo>(), "_uiPanel", Panel(go, "Combo")));
        Prefab("ShowScore", go => Set(go.AddComponent<ShowScore>(), "_uiPanel", Panel(go, "ShowScore")));
    }

    static void Prefab(string name, Action<GameObject> build)
    {
        // The lambda builds a new object on each call. The object is filled in while inactive and
        // activated last, as the scene roots are.
        Resources.AddPrefab("Prefabs/" + name, () =>
        {
            var go = new GameObject(name);
            go.SetActive(false);
            build(go);
            go.SetActive(true);
            return go;
        });
    }

    /// <summary>
    /// The position is relative to the parent. A child of an inactive root becomes active only
    /// together with it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static SpriteRenderer AddSprite(GameObject parent, string name, Vector3 localPosition, Sprite sprite)
    {
        SpriteRenderer renderer = Child(parent, name, localPosition).AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    static UIPanel Panel(GameObject go, string view)
    {
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.componentName = view;
        return panel;
    }

    /// <summary>
    /// Centre pivot at 100 pixels per unit, so Blank(40, 40) is 0.4 by 0.4 units.
    /// </summary>
    static Sprite Blank(int width, int height)
    {
        return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
    }

    /// <summary>
    /// Finds only non-public instance fields. It misses public fields and private ones declared by
    /// a base class. For a wrong name GetField gives null, and SetValue then throws
    /// NullReferenceException.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
