/*
 * Plays through the game's scenes and mechanics: the intro talk, level loading, walking and
 * jumping, camera adjustment, picking and throwing, floating, the bomb and explosion, hazards, the
 * bridge, the axe, switches, notifications, the final screen and trigger events. Some tests start
 * the example build list from Play.Scenes, some load a level with LoadLevel, and the rest build a
 * small scene in a Load callback. Input arrives through Press, Input.Hold and Input.MoveMouse, and
 * time through Engine.Frame and Engine.Run. Each assert brackets the moment a step is expected
 * between two runs.
 */
using BlowTheHenDown;
using LD43;
using Obveza;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScene;

namespace Game.Tests
{
    /// <summary>The game's jobs, on the scenes of examples/Play or small scenes joined the same way.</summary>
    public class GameTests
    {
        /// <summary>
        /// Reads the speech bubble named after a character, for example "Hen Bubble", through its
        /// TextMeshProUGUI text.
        /// </summary>
        static string Bubble(string fella) => Named(fella + " Bubble").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void PlayFadesOutCutsToTheIntroShotAndStartsTheTalk()
        {
            Engine.Start(Play.Scenes.buildList);
            // A short run lets the first scene start with the start menu open.
            Engine.Run(0.1f);
            var menu = Named("Start Menu");
            Assert.True(menu.activeSelf);

            // Clicking Play means invoking the button's onClick. The camera is still moving at 0.3
            // s and matches the intro shot's position and forward by 0.6 s. By then the menu is
            // gone and the bubble is still empty.
            Named("Play").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.3f);
            Assert.NotEqual(Named("Intro Shot").transform.position, Camera.main.transform.position);
            Engine.Run(0.3f);
            Assert.Equal(Named("Intro Shot").transform.position, Camera.main.transform.position);
            Assert.Equal(Named("Intro Shot").transform.rotation * Vector3.forward, Camera.main.transform.forward);
            Assert.False(menu.activeSelf);
            Assert.Equal("", Bubble("Hen"));

            // The first line appears within the next second, and the hen's Animator has Talk set.
            Engine.Run(1f);
            Assert.Equal("The farmer wants a sacrifice.", Bubble("Hen"));
            Assert.True(Named("Hen").GetComponent<Animator>().GetBool("Talk"));
        }

        [Fact]
        public void ClicksAdvanceTheTalkAndTheLastLoadsLevelOne()
        {
            Engine.Start(Play.Scenes.buildList);
            Engine.Run(0.1f);
            // The talk is started directly, so each left click advances one line. When the fox
            // speaks, the hen's bubble gets the Hide bool.
            Find<Discussion>().StartDiscussion();
            Press(KeyCode.Mouse0);
            Assert.Equal("Then bring him the bomb.", Bubble("Fox"));
            Assert.True(Named("Hen Bubble").GetComponent<Animator>().GetBool("Hide"));
            Press(KeyCode.Mouse0);
            Assert.Equal("Fine. Let's go.", Bubble("Hen"));

            // The click after the last line starts the load. 0.7 s later the active scene is the
            // one named Menu, and 0.2 s after that it is the scene at build index 1, which has a
            // Player in it.
            Press(KeyCode.Mouse0);
            Engine.Run(0.7f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Engine.Run(0.2f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(Find<Player>());
        }

        [Fact]
        public void WalkingFollowsTheCameraAndJumpingNeedsTheGround()
        {
            LoadLevel();
            var player = Find<Player>().transform;
            // Holding W for half a second moves the player forward along +z by more than 0.5 with
            // no drift in x. Input.Hold() with no key releases it.
            Input.Hold(KeyCode.W);
            Engine.Run(0.5f);
            Input.Hold();
            Assert.True(player.position.z > 0.5f);
            Assert.Equal(0, player.position.x, 2);

            // Half a second more lets the player settle on the ground. 0.1 s after the jump the
            // player is above 0.2 and still rising. A second Space in the air is expected to add
            // no lift, so the vertical speed only drops.
            Engine.Run(0.5f);
            Press(KeyCode.Space);
            Engine.Run(0.1f);
            var body = player.GetComponent<Rigidbody>();
            float rising = body.velocity.y;
            Assert.True(player.position.y > 0.2f && rising > 0);
            Press(KeyCode.Space);
            Assert.True(body.velocity.y < rising);
        }

        [Fact]
        public void MouseTurnsThePlayerAndTiltsTheCamerasAndWallsPullTheCameraIn()
        {
            LoadLevel();
            var player = Find<Player>().transform;
            var motion = player.GetComponent<Motion>();
            var camera = Find<FollowCam>().transform;
            // The camera's distance with nothing behind the player. After a wall appears 3 units
            // behind, the camera must come more than 1 unit closer.
            float free = Vector3.Distance(camera.position, player.position);
            Box<BoxCollider>("Wall", new Vector3(0, 2, -3), new Vector3(10, 10, 0.2f));
            Engine.Run(0.5f);
            Assert.True(Vector3.Distance(camera.position, player.position) < free - 1);

            // A horizontal mouse move of 10 turns the player 20° about up in one frame. A vertical
            // move of 50 tilts the camera pivot to 20° off the player's forward, and FollowCam's
            // targetAngleAlpha is expected at 0.
            Input.MoveMouse(10, 0);
            Engine.Frame();
            Assert.Equal(20, Vector3.Angle(Vector3.forward, player.forward), 1);

            Input.MoveMouse(0, 50);
            Engine.Frame();
            Assert.Equal(20, Vector3.Angle(player.forward, motion.camPivot.forward), 1);
            Assert.Equal(0, Find<FollowCam>().targetAngleAlpha);
        }

        [Fact]
        public void AdaptCamStopsAtTheFirstHitAndGoesBackWithout()
        {
            AdaptCam adapt = null;
            BoxCollider wall = null;
            Load(() =>
            {
                // mainCam is the adapter's own transform at the origin, and the camera starts at z
                // = 5. The wall is a unit box centred at z = 3, so its near face is at 2.5, and
                // the camera is expected at 2.3, 0.2 in front of it. With the wall inactive, the
                // camera returns to 5.
                adapt = Add<AdaptCam>("Adapt");
                adapt.mainCam = adapt.transform;
                adapt.toAdapt = Add<Transform>("Camera", new Vector3(0, 0, 5)).transform;
                wall = Box<BoxCollider>("Wall", new Vector3(0, 0, 3), Vector3.one);
            });
            Engine.Frame();
            Assert.Equal(2.3f, adapt.toAdapt.position.z, 3);
            wall.gameObject.SetActive(false);
            Engine.Frame();
            Assert.Equal(5, adapt.toAdapt.position.z, 3);
        }

        [Fact]
        public void PickingHoldsRaisesTheHandsByGrabTypeAndThrowing()
        {
            LoadLevel();
            var picker = Find<Picker>();
            var hands = Find<HandIK>();
            var animator = picker.GetComponent<Animator>();
            var bomb = Find<Pickable>();
            // The bomb is placed 1.2 in front of the player at ground height so one left click
            // reaches it. Picking links picker and pickable both ways and parents the bomb to
            // holdPoint.
            bomb.transform.position = new Vector3(0, 0.25f, 1.2f);
            Press(KeyCode.Mouse0);
            Assert.Same(bomb, picker.pickedObject);
            Assert.Same(picker, bomb.picker);
            Assert.Same(picker.holdPoint, bomb.transform.parent);

            // After a second, the default grab holds the left-hand IK weight at 1 and the right
            // hand on the top target.
            Engine.Run(1);
            Assert.Equal(1, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
            Assert.Equal(hands.rightHandTarget_top.position, animator.GetIKPosition(AvatarIKGoal.RightHand));

            // The second click throws: both links clear and the bomb gets forward velocity. It
            // then lands about 0.25 high beyond z = 2, and the IK weight falls to 0.
            Press(KeyCode.Mouse0);
            Assert.Null(picker.pickedObject);
            Assert.Null(bomb.picker);
            Assert.True(bomb.GetComponent<Rigidbody>().velocity.z > 0);
            Engine.Run(1);
            Assert.Equal(0, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
            Assert.Equal(0.25f, bomb.transform.position.y, 1);
            Assert.True(bomb.transform.position.z > 2);

            // A Low grab moves the left hand to the bottom target instead.
            bomb.grabType = Pickable.GrabType.Low;
            bomb.transform.position = new Vector3(0, 0.25f, 1.2f);
            Press(KeyCode.Mouse0);
            Engine.Run(1);
            Assert.Equal(hands.leftHandTarget_bottom.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
        }

        [Fact]
        public void AFloaterInWaterFloatsAtTheLevelAndCantBePicked()
        {
            Floater crate = null;
            Load(() =>
            {
                // The water is a trigger box on the Water layer whose top is at y = 0.5. The crate
                // dropped from 3 is expected to settle at about 1, turn kinematic and lose its
                // Pickable.
                Box<BoxCollider>("Water", Vector3.zero, new Vector3(10, 1, 10), true).gameObject.layer = LayerMask.NameToLayer("Water");
                crate = Box<Floater>("Crate", new Vector3(0, 3, 0), new Vector3(0.5f, 0.5f, 0.5f));
                crate.gameObject.AddComponent<Rigidbody>();
                crate.gameObject.AddComponent<Pickable>();
            });
            Engine.Run(3);
            Assert.Null(crate.GetComponent<Pickable>());
            Assert.True(crate.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(1, crate.transform.position.y, 1);
        }

        [Fact]
        public void TheBombKillsItsHolderPushesColumnsAndExplodes()
        {
            LoadLevel();
            var column = Find<Column>().GetComponent<Rigidbody>();
            // K is expected to push the column. Its velocity is then zeroed so the later check
            // sees only the explosion's push.
            Press(KeyCode.K);
            Assert.True(column.velocity.magnitude > 0);
            column.velocity = Vector3.zero;

            var player = Find<Player>();
            var bomb = Named("Bomb");
            bomb.transform.position = new Vector3(0, 0.25f, 1.2f);
            // The bomb is picked up. At 4.8 s the holder still has control. By 5.1 s the bomb has
            // gone off: input is off, nothing is held, the column moves, the bomb compares equal
            // to null and an "Explosion(Clone)" object exists.
            Press(KeyCode.Mouse0);
            Engine.Run(4.8f);
            Assert.True(player.GetComponent<Motion>().enableUserInput);
            Engine.Run(0.3f);
            Assert.False(player.GetComponent<Motion>().enableUserInput);
            Assert.Null(player.GetComponent<Picker>().pickedObject);
            Assert.True(column.velocity.magnitude > 0.1f);
            Assert.True(bomb == null);
            Assert.NotNull(Named("Explosion(Clone)"));

            // A second later the level is expected to have restarted with a new Player object.
            Engine.Run(1);
            Assert.NotSame(player, Find<Player>());
        }

        [Fact]
        public void TheExplosionFadesItsLightAndGoes()
        {
            Explosion explosion = null;
            Load(() =>
            {
                explosion = Add<Explosion>("Explosion");
                // The light starts at 4 and is about 2 after 1 s, which fits a linear fade over 2
                // s. By 2.1 s the explosion object is gone.
                explosion.light = explosion.gameObject.AddComponent<Light>();
                explosion.light.intensity = 4;
            });
            Engine.Run(1);
            Assert.Equal(2, explosion.light.intensity, 1);
            Engine.Run(1.1f);
            Assert.True(explosion == null);
        }

        [Fact]
        public void AKillerColliderKillsThePlayerAndTheLevelRestarts()
        {
            LoadLevel();
            var player = Find<Player>();
            // A killer trigger at the player's position takes control away on the next frame.
            // Within a second the player object is destroyed and a new Player exists.
            Box<KillerCollider>("Spikes", player.transform.position, Vector3.one, true);
            Engine.Frame();
            Assert.False(player.GetComponent<Motion>().enableUserInput);
            Engine.Run(1);
            Assert.True(player == null);
            Assert.NotNull(Find<Player>());
        }

        [Fact]
        public void ABridgeBlockCracksOnTheFirstTouchAndFallsOnTheNext()
        {
            BridgeBlock block = null;
            Player player = null;
            Load(() =>
            {
                // The plank is turned 90° about up, so its forward is +x, and it is kept
                // kinematic. The player falls onto it from 1 unit up.
                block = Box<BridgeBlock>("Plank", Vector3.zero, new Vector3(2, 0.2f, 2));
                block.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
                block.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                player = Add<Player>("Player", new Vector3(0, 1, 0));
                player.gameObject.AddComponent<Rigidbody>();
                player.gameObject.AddComponent<SphereCollider>();
            });
            Engine.Run(1);
            // The first touch cracks the plank: its rotation is unchanged, its local scale z
            // shrinks to 0.9, and it stays kinematic. Putting the player back for a second touch
            // makes it non-kinematic, and it falls below -1.
            Assert.True(block.cracked);
            Assert.Equal(0, Vector3.Distance(Vector3.right, block.transform.forward), 3);
            Assert.Equal(new Vector3(1, 1, 0.9f), block.transform.localScale);
            Assert.True(block.GetComponent<Rigidbody>().isKinematic);

            player.transform.position = new Vector3(0, 1, 0);
            Engine.Run(1);
            Assert.False(block.GetComponent<Rigidbody>().isKinematic);
            Assert.True(block.transform.position.y < -1);
        }

        [Fact]
        public void TheAxeSwingsBySine()
        {
            // Turned 90° about up, the axe's right axis is (0,0,-1). After a second its up is
            // expected to lean by sin(Time.time) × 20 degrees while its right axis stays put.
            Load(() => Add<Axe>("Axe").transform.rotation = Quaternion.AngleAxis(90, Vector3.up));
            Engine.Run(1);
            Assert.Equal(Mathf.Sin(Time.time) * 20, Vector3.Angle(Vector3.up, Find<Axe>().transform.up), 1);
            Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, -1), Find<Axe>().transform.right), 3);
        }

        [Fact]
        public void ABlockOnThePlateLocksTheSwitchAndTheMechanismMovesAsCoded()
        {
            Switch plate = null;
            Mechanism door = null;
            Rigidbody box = null;
            Load(() =>
            {
                // The plate is a trigger that counts objects by layer and drives a Switch. The
                // box, on the Block layer, starts 3 units above it.
                plate = Box<LayerObjectCount>("Plate", Vector3.zero, new Vector3(1, 0.2f, 1), true).gameObject.AddComponent<Switch>();
                door = Add<Mechanism>("Door", new Vector3(5, 0, 0));
                door.controlSwitch = plate;
                box = Box<Rigidbody>("Box", new Vector3(0, 3, 0), Vector3.one * 0.5f);
                box.isKinematic = true;
                box.gameObject.layer = LayerMask.NameToLayer("Block");
            });
            int locks = 0, unlocks = 0;
            plate.onLock.AddListener(() => locks++);
            plate.onUnlock.AddListener(() => unlocks++);
            Engine.Run(0.2f);
            // Moving the box onto the plate locks the switch once, and the door stays at (5,0,0).
            // Lifting it off unlocks once, and the door ends at (5,-0.2,0).
            box.transform.position = Vector3.zero;
            Engine.Run(1);
            Assert.Equal((1, 0), (locks, unlocks));
            Assert.Equal(new Vector3(5, 0, 0), door.transform.position);

            box.transform.position = new Vector3(0, 3, 0);
            Engine.Run(1);
            Assert.Equal((1, 1), (locks, unlocks));
            Assert.Equal(new Vector3(5, -0.2f, 0), door.transform.position);
        }

        [Fact]
        public void TheStartupNotificationShowsAfterItsDelayAndHides()
        {
            // The level's startup notification is still empty at 0.7 s and shown with the panel on
            // by 0.9 s. It is hidden by 4.6 s.
            LoadLevel();
            var subtitles = Find<SubtitleManager>();
            Engine.Run(0.7f);
            Assert.Equal("", subtitles.subtitleText.text);
            Engine.Run(0.2f);
            Assert.Equal("Pick up the bomb and throw it.", subtitles.subtitleText.text);
            Assert.True(subtitles.basePanel.enabled);
            Engine.Run(3.7f);
            Assert.False(subtitles.basePanel.enabled);
        }

        [Fact]
        public void WithoutAReceiverANotificationIsDropped()
        {
            // The startup text is blanked so only the explicit send is tested. With no receiver,
            // the message is neither printed nor reported as an error.
            Load(() => Add<NotificationSender>("Sender").notificationAtStartup = "");
            string output = Output(() => Find<NotificationSender>().SendNotification("Nobody hears this."));
            Assert.DoesNotContain("Nobody hears this.", output);
            Assert.DoesNotContain("Error:", output);
        }

        [Fact]
        public void TheFinalScreenFreesTheCursorAndItsButtonsOpenAndQuit()
        {
            // The cursor starts hidden and locked, so the Final component's change to visible and
            // unlocked can be seen.
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            Load(() => Add<Functions>("Final").gameObject.AddComponent<Final>());
            Engine.Frame();
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);

            string output = Output(() =>
            {
                // OpenUrl is expected to print the address. Close is expected to end the run, so
                // Time.time is one frameTime after Run(1) rather than a whole second.
                Find<Functions>().OpenUrl("https://example.org/ld43");
                Find<Functions>().Close();
                Engine.Run(1);
            });
            Assert.Contains("https://example.org/ld43", output);
            Assert.Equal(Engine.frameTime, Time.time, 3);
        }

        [Fact]
        public void ATriggerEventFiresOnceOrOnEveryEntryOfItsLayer()
        {
            EventOnTriggerEnter once = null, every = null;
            Rigidbody block = null, other = null;
            Load(() =>
            {
                // Two trigger events share one zone and both watch the Block layer; the second has
                // repeat on. Other stays on the default layer and enters alongside block.
                once = Box<EventOnTriggerEnter>("Zone", Vector3.zero, Vector3.one, true);
                every = once.gameObject.AddComponent<EventOnTriggerEnter>();
                once.layer = every.layer = "Block";
                every.repeat = true;
                block = Box<Rigidbody>("Block", new Vector3(0, 5, 0), Vector3.one);
                block.gameObject.layer = LayerMask.NameToLayer("Block");
                other = Box<Rigidbody>("Other", new Vector3(0, 5, 0), Vector3.one);
                block.isKinematic = other.isKinematic = true;
            });
            int onceCount = 0, everyCount = 0;
            once.onEnter.AddListener(() => onceCount++);
            every.onEnter.AddListener(() => everyCount++);
            // The boxes move into the zone, out, and back in, one frame each. The single-shot
            // event fires once, the repeating one fires twice, and Other triggers neither.
            foreach (var y in new[] { 0f, 5f, 0f })
            {
                block.transform.position = other.transform.position = new Vector3(0, y, 0);
                Engine.Frame();
            }
            Assert.Equal((1, 2), (onceCount, everyCount));
        }
    }
}
