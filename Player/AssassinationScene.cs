/*
 * Builds the assassination scene's object tree onto a loaded resource asset and wires managers,
 * camera, scene chunks and character prefabs into their fields, many of them private, by
 * reflection. Build returns the asset unchanged once it has children, so later calls reuse it, and
 * Load puts a fresh instance of it into GameManager and runs one frame. Each component made
 * through Add goes into the shared made list, and EngineLoop.Fill runs over that list only after
 * all wiring is done. Down, Up and Call deliver pointer input and engine messages, and State names
 * the animator's current state from a fixed list.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: the assassination scene (GameManager.newScene) and its character prefabs, built
/// from the real classes as the engine scene holds them; EngineLoop.Fill fills the rest. The scene
/// is an asset: built once, then each start instantiates it. Down, Up and Call deliver what the
/// engine would: pointer down and up on the screen, an animation event or a trigger message.
/// </summary>
public static class AssassinationScene
{
    static readonly List<Component> made = new List<Component>();

    public static GameObject Build()
    {
        GameObject root = Resources.Load<GameObject>("Assassinate/AssassinateRoot");
        // Children added to the asset stay on it between calls, so a second call finds them and
        // skips the whole build.
        if (root.transform.childCount > 0)
        {
            return root;
        }
        Transform r = root.transform;
        Add<PlayUIGroup>(r, "PlayUIGroup");
        LevelManager level = Add<LevelManager>(r, "LevelManager");
        Add<LevelAssetManager>(r, "LevelAssetManager");
        Add<ColourBackground>(r, "ColourBackground");
        RestartUIGroup restart = Add<RestartUIGroup>(r, "RestartUIGroup");
        // old points at the asset itself, not at the instance Load makes.
        restart.old = root;
        Camera camera = Add<Camera>(r, "Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // CameraMove is added without Add, so it is put into made by hand to be filled with the
        // rest; LockPosition is not filled.
        made.Add(camera.gameObject.AddComponent<CameraMove>());
        camera.gameObject.AddComponent<LockPosition>();

        LevelSceneManager scenes = Add<LevelSceneManager>(r, "LevelSceneManager");
        Transform lobby = Add<Transform>(r, "Lobby");
        GameObject chunk = Chunk(Add<LobbyScene>(lobby, "LobbyScene").transform);
        JailScene jail = Add<JailScene>(scenes.transform, "JailScene");
        // The jail sits 20 units above the lobby.
        jail.transform.position = new Vector3(0, 20, 0);
        scenes.g_JailScene = jail;
        Set(scenes, "m_ScenesObjectParent", lobby);
        // The second slot is left null.
        Set(scenes, "m_CurrentScenePrefabs", new GameObject[] { chunk, null });
        KingStoryLobbyScene storyLobby = Prefab<KingStoryLobbyScene>("KingStoryLobby");
        Add<EnterKingStoryScenePoint>(storyLobby.transform, "EnterKingStoryScenePoint").transform.localPosition = new Vector3(10, 0, 0);
        // The order follows ScenePrefabType: Lobby at index 0, KingStoryLobby at index 1.
        Set(scenes, "m_ScenePrefabs", new[] { Chunk(Prefab<LobbyScene>("Lobby").transform), Chunk(storyLobby.transform) });
        StoryKingScene kingStory = Add<StoryKingScene>(scenes.transform, "StoryKingScene");
        // The order follows StorySceneType: King, Love, WC.
        Set(scenes, "m_StorySceneObjects", new[] { kingStory.gameObject,
            Add<StroyLoveScene>(scenes.transform, "StroyLoveScene").gameObject, Add<StoryWCScene>(scenes.transform, "StoryWCScene").gameObject });
        Add<NPCKingController>(r, "NPCKingController");
        Player(Add<KillerController>(r, "KillerController").gameObject).transform.position = new Vector3(-3, 0, 0);

        Set(level, "m_RestartUIGroup", restart);
        level.g_LobbySceneTransform = lobby;
        level.g_KingController = Player(Prefab<KingController>("KingController").gameObject);
        level.g_KillerController = Player(Prefab<KillerController>("KillerController").gameObject);
        level.g_NPCKingController_Yellow = Prefab<NPCKingController>("NPCKingController_Yellow").gameObject;
        level.g_NPCKingController_GreenSteward = Prefab<NPCKingController>("NPCKingController_GreenSteward").gameObject;
        level.g_NPCKillerController_Yellow = Assassin("Yellow", PlayerController.YellowKiller);
        level.g_NPCKillerController_GreenSteward = Assassin("GreenSteward", PlayerController.GreenDrinkSteward);
        level.g_NPCKillerController_RedSteward = Assassin("RedSteward", PlayerController.GreenDrinkSteward);
        level.g_NPCKillerController_Clown = Assassin("Clown", PlayerController.Clown);
        level.g_NPCKillerController_Woman = Assassin("Woman", PlayerController.Woman);
        level.g_ArmyGroupController = Prefab<ArmyGroupController>("ArmyGroupController").gameObject;
        foreach (Component script in made)
        {
            EngineLoop.Fill(script);
        }
        // These slider fields are read only after the Fill loop. Both get a 0 to 100 range and
        // start hidden, and health starts at 100.
        foreach (Slider slider in new[] { level.m_AttackSlider, level.m_HealthSlider })
        {
            slider.maxValue = 100;
            slider.gameObject.SetActive(false);
        }
        level.m_HealthSlider.value = 100;
        scenes.g_BackgroundMusic.clip = Resources.Load<AudioClip>("Sounds/bgm");
        scenes.g_BackgroundMusic.loop = true;
        restart.gameObject.SetActive(false);
        jail.gameObject.SetActive(false);
        // Every story scene starts hidden. The king story's first king is the only one switched
        // back on.
        foreach (GameObject story in Get<GameObject[]>(scenes, "m_StorySceneObjects"))
        {
            story.SetActive(false);
        }
        // The king story opens on its first king.
        Get<GameObject>(kingStory, "m_Scene1_KingController").SetActive(true);
        return root;
    }

    /// <summary>
    /// The scene as the engine loads it at the start: the root in place, its title shown; one frame.
    /// </summary>
    public static GameObject Load()
    {
        // newScene keeps the asset and AssassinateRoot keeps the live copy, so input and state
        // checks should go to the returned instance.
        GameManager.Instance.newScene = Build();
        GameManager.Instance.AssassinateRoot = Object.Instantiate(GameManager.Instance.newScene);
        EngineLoop.Step();
        return GameManager.Instance.AssassinateRoot;
    }

    public static void Down()
    {
        // Both go straight to LevelManager.Instance, so a scene must be loaded first.
        LevelManager.Instance.OnEventTriggerPointerDown(new PointerEventData());
    }

    public static void Up()
    {
        LevelManager.Instance.OnEventTriggerPointerUp(new PointerEventData());
    }

    /// <summary>
    /// What the animator or physics would call: a message method by name, private or public.
    /// </summary>
    public static void Call(Component target, string method, params object[] args)
    {
        // With an unknown name GetMethod returns null and the call throws. An overloaded name
        // throws AmbiguousMatchException. args must match the parameters in count and type.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    public static string State(Animator animator)
    {
        // Only layer 0 is checked, in this order, and the first match wins. Any state not in the
        // list gives an empty string.
        foreach (string state in new[] { "Walk", "Stay", "Kill", "DiscoverJail", "LeftLook", "FastLeftLook", "UpLook", "Cough", "Death", "Drink", "GetCrown", "Move2" })
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(state))
            {
                return state;
            }
        }
        return string.Empty;
    }

    public static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    static FieldInfo Field(object target, string field)
    {
        // Private fields declared on a base class are not found. Get and Set then throw on the
        // null result.
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    // A character prefab: a placeholder prefab carrying its script, filled.
    static T Prefab<T>(string name) where T : Component
    {
        // Loads "name/TypeName". For example, Prefab<KingController>("KingController") loads
        // "KingController/KingController" and returns its script.
        return Resources.Load<GameObject>(name + "/" + typeof(T).Name).GetComponent<T>();
    }

    // A scenery chunk ends in the point that adds the next one.
    static GameObject Chunk(Transform chunk)
    {
        // The next chunk's trigger point sits 21 units right of the chunk's origin.
        Add<NextScenePoint>(chunk, "NextScenePoint").transform.localPosition = new Vector3(21, 0, 0);
        return chunk.gameObject;
    }

    static GameObject Assassin(string name, PlayerController who)
    {
        // For example, "Clown" loads "NPCKillerController_Clown/NPCKillerController". The prefab
        // is then renamed to "NPCKillerController_Clown".
        NPCKillerController assassin = Prefab<NPCKillerController>("NPCKillerController_" + name);
        assassin.m_PlayerController = who;
        assassin.name = "NPCKillerController_" + name;
        return assassin.gameObject;
    }

    // What the player moves is tagged PlayerController and carries the collider the scenery's
    // triggers meet.
    static GameObject Player(GameObject go)
    {
        go.tag = "PlayerController";
        // A collider is added only when none is present, so calling this twice adds no second one.
        if (go.GetComponent<Collider2D>() == null)
        {
            go.AddComponent<Collider2D>();
        }
        return go;
    }

    static T Add<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Every GameObject already has a Transform, which AddComponent cannot add, so the existing
        // one is returned.
        T added = typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
        made.Add(added);
        return added;
    }

}
