using System;
using System.Collections.Generic;
using System.Reflection;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    // What the scene and prefab files would hold: each scene's root objects with the scripts that drive it, and the
    // prefabs that Resources.Load gives by name. Objects that only the code reaches are made blank by the stand-in.
    public static partial class Scenes
    {
        public const string First = "IntroScene";

        public static void Register()
        {
            // build order: IntroScene is 0, MainMenu 1 (MapSceneScript.SkipLevel loads level 1)
            Host.RegisterScene("IntroScene", IntroScene);
            Host.RegisterScene("MainMenu", MainMenu);
            Host.RegisterScene("ExtraIntroScene", ExtraIntroScene);
            Host.RegisterScene("eMainToMap", () => Camera("Main Camera", typeof(MainToMapScript)));
            Host.RegisterScene("MapScene", MapScene);
            Host.RegisterScene("eMapToGame", () => Camera("Main Camera", typeof(MapToGameScript)));
            Host.RegisterScene("GameScene", GameScene);
            Host.RegisterScene("eMapToCharacter", () => Camera("Main Camera", typeof(MapToCharacterScript)));
            Host.RegisterScene("CharacterScreen", CharacterScreen);

            // managers that the scenes instantiate by name when GameObject.Find does not see them
            Manager<LanguageManager>("LanguageManager");
            Manager<CoinsManager>("CoinsManager");
            Manager<ResourcesManager>("ResourcesManager");
            Manager<LevelsManager>("LevelsManager");
            Manager<LifeManager>("LifeManager");
            Manager<SoundManager>("SoundManager");
            Host.RegisterPrefab("musicToPass", p => p.AddComponent<AudioSource>().loop = true);
            Host.RegisterPrefab("Request", p => Child(p.transform, "Text", typeof(TextMesh)));
            Host.RegisterPrefab("Friend_1", Friend);
            Host.RegisterPrefab("FriendForLevel", p =>
            {
                var holder = Child(p.transform, "Holder");
                Child(holder.transform, "Name", typeof(TextMesh));
                Child(holder.transform, "Picture", typeof(SpriteRenderer));
            });
            Host.RegisterPrefab("CardForHill", CardForHill);
            Host.RegisterPrefab("Loptica", Gem);
            Host.RegisterPrefab("ScoreText", ScoreText);
            Host.RegisterPrefab("levelInfo", LevelBadge);
            Items();
        }

        static void Manager<T>(string name) where T : Component => Host.RegisterPrefab(name, p => p.AddComponent<T>());

        // ---- scenes ----

        static void IntroScene()
        {
            Camera("Main Camera", typeof(IntroSceneScript));
            var canvas = Root("Canvas");
            Child(canvas.transform, "LoadingText", typeof(Text));
            Root("introSound", typeof(AudioSource));
            Root("Logo", typeof(Animator));
            // the light animation's last event loads the main menu
            var lights = Root("LightEffectsHolderAnimEvent", typeof(Animator), typeof(MenuManager));
            AfterParameter(lights, "load", 2f, () => lights.SendMessage("LoadScene", "MainMenu"));
        }

        // The services that nothing instantiates: each keeps itself alive with DontDestroyOnLoad.
        static void ExtraIntroScene()
        {
            // the cloud save and the notices first: a remembered Facebook login reaches them from FaceBookManager.Awake
            foreach (var type in new[] {
                typeof(ParseManager), typeof(App42Manager), typeof(SoundManager), typeof(NotificationManager), typeof(AnalyticsManager),
                typeof(AdManager), typeof(ZenvirixCMS), typeof(TapjoyManager), typeof(OpenIABGoogleInappManager),
                typeof(iOSInappManager), typeof(FaceBookManager), typeof(GoogleManager), typeof(GameCentarManager),
                typeof(GoogleAdMobManager), typeof(FacebookAddManager), typeof(RequestManager), typeof(DailyReward),
                typeof(LevelsManager), typeof(EventManager) })
            {
                Root(type.Name, type);
            }
            var armory = Root("ArmoryScript", typeof(ArmoryScript), typeof(PlayerScript));
            UnityEngine.Object.DontDestroyOnLoad(armory);
        }

        static void MainMenu()
        {
            // the top bar comes alive before the menu's script, whose LifeManager shows the lives there in its Awake
            var canvas = Root("MainCanvas");
            TopInterface(canvas.transform);
            var cam = Camera("Main Camera", typeof(MainMenuScript));
            var menu = cam.GetComponent<MainMenuScript>();
            Fields(canvas.AddComponent<MenuManager>(), canvas.transform);
            // the first start's language panel, hidden until the code shows it: its window's title and OK texts are
            // the script's firstLanguageText/firstOkText; the flags are the window's children named "_en", "_ar", ...
            var firstLanguage = Host.MarkBlank(Child(canvas.transform, "firstLanguage", typeof(Animator)));
            var window = firstLanguage.transform.GetChild(0);
            menu.firstLanguageText = window.GetChild(0).GetChild(0).GetComponent<Text>();
            menu.firstOkText = window.GetChild(18).GetChild(0).GetComponent<Text>();
            menu.firstLanguage = firstLanguage;
            firstLanguage.SetActive(false);
            // its close animation (CloseFirstLanguage sets "close") ends by hiding the panel
            AfterParameter(firstLanguage, "close", 1f, () => canvas.SendMessage("DisableObject", firstLanguage));
            Fields(menu, canvas.transform);
            menu.inappHolder.SetActive(false);
            // the Options button opens the options panel; the code adds its first-click listener (FirstSetSound)
            var options = Child(canvas.transform, "OptionsButton", typeof(Button), typeof(Clickable));
            options.GetComponent<Button>().onClick.AddListener(() => cam.SendMessage("OpenOptions"));
            foreach (var name in new[] { "SoundToggle", "MusicToggle" })
                Child(canvas.transform, name, typeof(Toggle), typeof(Clickable)).GetComponent<Toggle>().isOn = true;
            Root("openSound", typeof(AudioSource));
            Child(canvas.transform, "FPS", typeof(Text), typeof(HUDFPS));
        }

        // ---- prefabs ----

        static void Friend(GameObject row)
        {
            row.AddComponent<Image>();
            Child(row.transform, "Avatar", typeof(Image));
            Child(row.transform, "Rank", typeof(Text));
            Child(row.transform, "Score", typeof(Text));
            Child(row.transform, "Name", typeof(Text));
            var button = Child(row.transform, "Button", typeof(Button), typeof(Image));
            Child(button.transform, "Text", typeof(Text));
            Child(row.transform, "Animation", typeof(Animation));
        }

        static void CardForHill(GameObject card)
        {
            Child(Child(card.transform, "NameHolder").transform, "Name", typeof(Text));
            var rank = Child(card.transform, "RankHolder");
            Child(rank.transform, "Rank", typeof(Text));
            Child(rank.transform, "Picture", typeof(Image));
            Child(Child(card.transform, "StarsHolder").transform, "Stars", typeof(Text));
        }

        // ---- what the scene files would fire ----

        // A UI control as the player presses it ("button OptionsButton Click"): a Button calls its onClick listeners,
        // a Toggle turns over and tells its listeners.
        class Clickable : MonoBehaviour
        {
            void Click()
            {
                var toggle = GetComponent<Toggle>();
                if (toggle != null) toggle.isOn = !toggle.isOn;
                else GetComponent<Button>().onClick.Invoke();
            }
        }

        // An animation event: `fire` runs when the clip, having played, stops (Animation), or `after` seconds after the
        // Animator's bool or trigger is set.
        class AnimationEvent
        {
            public Animation animation; public string clip; public bool playing;
            public Animator animator; public string parameter; public float after; public float since = -1;
            public Action fire;
        }
        static readonly List<AnimationEvent> events = new List<AnimationEvent>();

        static void AtClipEnd(GameObject go, string clip, Action fire) =>
            events.Add(new AnimationEvent { animation = go.GetComponent<Animation>(), clip = clip, fire = fire });

        static void AfterParameter(GameObject go, string parameter, float after, Action fire) =>
            events.Add(new AnimationEvent { animator = go.GetComponent<Animator>(), parameter = parameter, after = after, fire = fire });

        public static void AfterFrame()
        {
            events.RemoveAll(e => (e.animation == null && e.animator == null));
            foreach (var e in events.ToArray())
            {
                if (e.animation != null)
                {
                    bool now = e.animation.IsPlaying(e.clip);
                    if (e.playing && !now) e.fire();
                    e.playing = now;
                }
                else if (e.since < 0 && e.animator.GetBool(e.parameter)) e.since = Time.time;
                else if (e.since >= 0 && Time.time - e.since >= e.after) { events.Remove(e); e.fire(); }
            }
        }

        // ---- helpers ----

        static GameObject Root(string name, params Type[] components) => new GameObject(name, components);

        static GameObject Child(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        // A ranking's list of friends (Child1/Child0/Child0/Child0/Child0 of its pop-up): its last row, the invite button,
        // stands in the scene, so the friends' rows go before it.
        static void FriendsList(GameObject popUp) => Path(popUp.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0), "FriendInvite");

        // A chain of blank objects under `parent`, for a reference that the code reaches through its parents.
        static GameObject Path(Transform parent, string path)
        {
            foreach (var part in path.Split('/')) parent = Host.MarkBlank(Child(parent, part)).transform;
            return parent.gameObject;
        }

        static GameObject Camera(string name, params Type[] scripts)
        {
            var go = Root(name, typeof(Camera));
            foreach (var s in scripts) go.AddComponent(s);
            return go;
        }

        static void TopInterface(Transform canvas)
        {
            Host.MarkBlank(Child(canvas, "TopInterface", typeof(TopInterfaceScript)));
        }

        // The scene's references of a script: each Text and GameObject field left empty becomes an object of the
        // scene under `parent`, named after the field, so that what the code shows there is on the screen; a GameObject[]
        // field (MenuManager.disabledObjects: the pop-ups) becomes 40 blank objects named "<field><i>".
        static void Fields(Component script, Transform parent, params string[] except)
        {
            foreach (var f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (Array.IndexOf(except, f.Name) >= 0 || f.GetValue(script) != null) continue;
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(script, Host.MarkBlank(Child(parent, f.Name)));
                else if (f.FieldType == typeof(Text) || f.FieldType == typeof(TextMesh)) f.SetValue(script, Child(parent, f.Name, f.FieldType).GetComponent(f.FieldType));
                else if (f.FieldType == typeof(GameObject[]))
                {
                    var objects = new GameObject[40];
                    for (int i = 0; i < objects.Length; i++) objects[i] = Host.MarkBlank(Child(parent, f.Name + i));
                    f.SetValue(script, objects);
                }
            }
        }
    }
}
