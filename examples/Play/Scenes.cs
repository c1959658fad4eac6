using System.Collections.Generic;
using LD43;
using Obveza;
using Obveza.CameraSystem;
using Obveza.UISystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The game's two scenes, built in code as the scene files hold them; the art is left out.
    /// </summary>
    public static class Scenes
    {
        public static readonly (string, System.Action)[] buildList =
        {
            ("Assets/Scenes/Menu.unity", Menu),
            ("Assets/Scenes/Level1.unity", Level1),
        };

        /// <summary>The main menu with the intro talk behind it.</summary>
        public static void Menu()
        {
            var camera = Make("Main Camera", new Vector3(0, 1, -10)).AddComponent<Camera>();
            var director = Make("Camera Director").AddComponent<CameraDirector>();
            director.cameraTransform = camera.transform;
            var introShot = Make("Intro Shot", new Vector3(0, 1.6f, -3)).AddComponent<CameraShot>();

            var main = Make("Main Manager").AddComponent<MainManager>();
            main.screenFade = ScreenFade();
            main.sceneLoader = Make("Scene Loader").AddComponent<SceneLoader>();
            main.cameraDirector = director;
            main.introCameraShot = introShot;

            var menu = new GameObject("Start Menu", typeof(RectTransform), typeof(CanvasGroup)).AddComponent<Menu>();
            var play = new GameObject("Play", typeof(RectTransform));
            play.transform.SetParent(menu.transform, false);
            play.AddComponent<Text>().text = "Play";
            play.AddComponent<Button>().onClick.AddListener(main.StartGame);
            main.menuManager = Make("Menu Manager").AddComponent<MenuManager>();
            main.menuManager.startMenu = menu;

            main.discussion = Make("Discussion").AddComponent<Discussion>();
            Fella hen = Fella("Hen", new Vector3(-1, 0, 0)), fox = Fella("Fox", new Vector3(1, 0, 0));
            main.discussion.discussion = new List<Discussion.TalkItem>
            {
                new Discussion.TalkItem { fella = hen, message = "The farmer wants a sacrifice." },
                new Discussion.TalkItem { fella = fox, message = "Then bring him the bomb." },
                new Discussion.TalkItem { fella = hen, message = "Fine. Let's go." },
            };
            main.discussion.onFinish.AddListener(main.LoadFirstLevel);
        }

        /// <summary>The first level: ground, the player, a bomb, a column and a notification.</summary>
        public static void Level1()
        {
            var ground = Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>();
            ground.size = new Vector3(40, 1, 40);
            var loader = Make("Scene Loader").AddComponent<SceneLoader>();
            ScreenFade();

            var player = Make("Player", Vector3.zero);
            player.AddComponent<Rigidbody>();
            var body = player.AddComponent<SphereCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            var motion = player.AddComponent<Motion>();
            motion.maxSpeed = 4;
            motion.rotationSpeed = 2;
            motion.jumpForce = 300;
            motion.additionalGravity = -5;
            motion.mainCollider = body;
            motion.normalMaterial = new PhysicMaterial();
            motion.jumpMaterial = new PhysicMaterial();
            motion.camPivot = Make("Cam Pivot", new Vector3(0, 1.5f, 0), player.transform);
            var picker = player.AddComponent<Picker>();
            picker.holdPoint = Make("Hold Point", new Vector3(0, 1, 0.9f), player.transform);
            player.AddComponent<Animator>();
            var hands = player.AddComponent<HandIK>();
            hands.picker = picker;
            hands.leftHandTarget_top = Make("Left Hand Top", new Vector3(-0.3f, 1.4f, 0.6f), player.transform);
            hands.rightHandTarget_top = Make("Right Hand Top", new Vector3(0.3f, 1.4f, 0.6f), player.transform);
            hands.leftHandTarget_bottom = Make("Left Hand Bottom", new Vector3(-0.3f, 0.7f, 0.6f), player.transform);
            hands.rightHandTarget_bottom = Make("Right Hand Bottom", new Vector3(0.3f, 0.7f, 0.6f), player.transform);
            player.AddComponent<Player>().sceneLoader = loader;

            var follow = Make("Main Camera", new Vector3(0, 3, -6)).AddComponent<FollowCam>();
            follow.gameObject.AddComponent<Camera>();
            follow.target = player.transform;
            follow.layerMask = Physics.DefaultRaycastLayers;

            var explosion = Make("Explosion");
            var light = explosion.AddComponent<Light>();
            light.intensity = 8;
            explosion.AddComponent<BlowTheHenDown.Explosion>().light = light;
            var bomb = Make("Bomb", new Vector3(0, 0.25f, 2.5f));
            bomb.AddComponent<Rigidbody>();
            bomb.AddComponent<SphereCollider>().radius = 0.25f;
            bomb.AddComponent<Pickable>().grabType = Pickable.GrabType.Up;
            bomb.AddComponent<Bomb>().explosionPrefab = Engine.Prefab(explosion).transform;

            var column = Make("Column", new Vector3(2, 1, 3)).AddComponent<Column>();
            column.gameObject.AddComponent<Rigidbody>();
            column.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 0.5f);
            column.explosionPoint = Make("Explosion Point", new Vector3(-0.5f, -1, -0.5f), column.transform);

            var subtitles = new GameObject("Subtitle Panel", typeof(RectTransform)).AddComponent<SubtitleManager>();
            subtitles.basePanel = subtitles.gameObject.AddComponent<Image>();
            subtitles.subtitleText = subtitles.gameObject.AddComponent<Text>();
            var sender = Make("Notifications").AddComponent<NotificationSender>();
            sender.notificationAtStartup = "Pick up the bomb and throw it.";
            sender.delay = 1;
            sender.gameObject.AddComponent<NotificationReceiver>().subtitleManager = subtitles;
        }

        /// <summary>A talking character: its animator, its bubble's animator and the bubble's text.</summary>
        static Fella Fella(string name, Vector3 position)
        {
            var fella = Make(name, position).AddComponent<Fella>();
            fella.fellaAnimator = fella.gameObject.AddComponent<Animator>();
            var bubble = Make(name + " Bubble", new Vector3(0, 2, 0), fella.transform);
            fella.baloonAnimator = bubble.gameObject.AddComponent<Animator>();
            fella.text = bubble.gameObject.AddComponent<TextMeshProUGUI>();
            return fella;
        }

        /// <summary>The full-screen fade, opaque until it fades in at Start.</summary>
        static ScreenFade ScreenFade()
        {
            var fade = new GameObject("Screen Fade", typeof(RectTransform)).AddComponent<ImageScreenFade>();
            fade.image = fade.gameObject.AddComponent<Image>();
            fade.image.color = fade.fadeColor;
            return fade;
        }

        static Transform Make(string name, Vector3 position, Transform parent)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = position;
            return t;
        }

        static GameObject Make(string name, Vector3 position = default) => Make(name, position, null).gameObject;
    }
}
