/*
 * Checks the reusable framework pieces, one job per test: menus, pause, scene loading and fades,
 * subtitles, tutorials, camera shots, settings, save files, tags, splines, math and physics
 * helpers, interactions, attachments, startup events and the version label. Each test builds
 * objects inside a Load callback, advances simulated time with Engine.Frame or Engine.Run, then
 * asserts on what changed. Timings in the asserts are windows around the moment a step should
 * happen. Helpers from TestScene are imported statically, which is why Load, Add, Find, Named,
 * Press and Box appear unqualified. Several tests touch static state such as PlayerPrefs,
 * Time.timeScale and AudioListener.volume.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Obveza;
using Obveza.CameraSystem;
using Obveza.OmniInteraction;
using Obveza.Tutorial;
using Obveza.UISystem;
using Obveza.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScene;

namespace Game.Tests
{
    /// <summary>The framework's jobs and the rules they rest on.</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Builds a menu on an object that also carries a RectTransform and a CanvasGroup. Its back
        /// button goes on the same object, so a test can invoke it or listen to it directly.
        /// </summary>
        static Menu NewMenu(string name)
        {
            var menu = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup)).AddComponent<Menu>();
            menu.backButton = menu.gameObject.AddComponent<Button>();
            return menu;
        }

        /// <summary>
        /// Builds a screen fade whose Image sits on the fade's own object; the tests read that
        /// image's colour alpha to see how far the fade has gone.
        /// </summary>
        static ImageScreenFade NewFade()
        {
            var fade = new GameObject("Fade", typeof(RectTransform)).AddComponent<ImageScreenFade>();
            fade.image = fade.gameObject.AddComponent<Image>();
            return fade;
        }

        [Fact]
        public void MenusKeepAHistoryAndEscapeBacksTheTopPopupFirst()
        {
            // Declared outside the callback so Load can fill them and the assertions can use them
            // afterwards.
            MenuManager manager = null;
            Menu main = null, options = null, popup = null;
            Load(() =>
            {
                manager = Add<MenuManager>("Menus");
                manager.startMenu = main = NewMenu("Main");
                options = NewMenu("Options");
                popup = NewMenu("Popup");
            });
            // Counts presses of the main menu's back button, which shows whether Escape reached
            // the main menu or was spent on the popup.
            int mainBacks = 0;
            main.backButton.onClick.AddListener(() => mainBacks++);
            // Wiring the popup's back button to HidePopupMenu lets Escape close the popup through
            // the same path a click would take.
            popup.backButton.onClick.AddListener(manager.HidePopupMenu);
            // One frame runs so the manager can open its start menu; before it, main is not
            // expected to be open.
            Engine.Frame();
            Assert.True(main.isOpen && main.gameObject.activeSelf);
            Assert.False(options.gameObject.activeSelf);

            // Opening options hides main and records it as the previous menu. Going back reopens
            // main, hides options and clears the history, so previousMenu is null after one step
            // back.
            manager.ShowMenu(options);
            Assert.Same(main, manager.previousMenu);
            Assert.False(main.gameObject.activeSelf);
            manager.ShowPreviousMenu();
            Assert.Same(main, manager.currentMenu);
            Assert.False(options.gameObject.activeSelf);
            Assert.Null(manager.previousMenu);

            manager.ShowPopupMenu(popup);
            Assert.True(popup.gameObject.activeSelf);
            // With a popup open, the first Escape only closes the popup and leaves the main back
            // button untouched, so mainBacks stays 0. The second Escape, with no popup left,
            // invokes main's back button.
            Press(KeyCode.Escape);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(0, mainBacks);
            Press(KeyCode.Escape);
            Assert.Equal(1, mainBacks);

            // After HideCurrentMenu(true) there is no current menu, yet ShowPreviousMenu brings
            // main back, so the hidden menu is expected to stay in the history.
            manager.HideCurrentMenu(true);
            Assert.Null(manager.currentMenu);
            Assert.False(main.gameObject.activeSelf);
            manager.ShowPreviousMenu();
            Assert.True(main.gameObject.activeSelf);
        }

        [Fact]
        public void AMenuWithAnAnimatorClosesThroughItAndDisableWaitsForClosed()
        {
            Menu menu = null;
            // With an Animator on the object, the test expects visibility to go through the
            // Animator's IsOpen bool.
            Load(() => (menu = NewMenu("Animated")).gameObject.AddComponent<Animator>());
            var animator = menu.GetComponent<Animator>();
            menu.SetVisibility(true);
            Assert.True(animator.GetBool("IsOpen"));
            // Disable on a menu that is still open must not deactivate it. Only after
            // SetVisibility(false) has cleared IsOpen does Disable turn the object off.
            menu.Disable();
            Assert.True(menu.gameObject.activeSelf);

            menu.SetVisibility(false);
            Assert.False(animator.GetBool("IsOpen"));
            Assert.True(menu.gameObject.activeSelf);
            menu.Disable();
            Assert.False(menu.gameObject.activeSelf);
            // SetVisibility(true, true) is expected to reactivate an inactive object as well as
            // set IsOpen.
            menu.SetVisibility(true, true);
            Assert.True(menu.gameObject.activeSelf && animator.GetBool("IsOpen"));
        }

        [Fact]
        public void PauseStopsTimeAndResumeRestartsIt()
        {
            Load(() => Add<PauseManager>("Pause"));
            var pause = Find<PauseManager>();
            int paused = 0, resumed = 0;
            // The events are created here, so listeners can be attached whatever the component's
            // fields start as.
            pause.onPause = new UnityEvent();
            pause.onResume = new UnityEvent();
            pause.onPause.AddListener(() => paused++);
            pause.onResume.AddListener(() => resumed++);

            // Pause(true) is expected to set the static inPause flag and a timeScale of 0, which
            // also makes the next frame's deltaTime 0.
            pause.Pause(true);
            Engine.Frame();
            Assert.True(PauseManager.inPause);
            Assert.Equal((0f, 0f), (Time.timeScale, Time.deltaTime));
            // TogglePause from the paused state resumes. After one frame timeScale is 1 and
            // deltaTime equals the engine's frameTime, and each event has fired exactly once.
            pause.TogglePause();
            Engine.Frame();
            Assert.False(PauseManager.inPause);
            Assert.Equal((1f, Engine.frameTime), (Time.timeScale, Time.deltaTime));
            Assert.Equal((1, 1), (paused, resumed));
        }

        [Fact]
        public void TheSceneLoaderFadesOutThenLoadsByNameIndexAndOrder()
        {
            // Every scene gets the same loader and fade, so whichever scene is active has one of
            // each to find.
            System.Action build = () =>
            {
                Add<SceneLoader>("Loader");
                NewFade();
            };
            // Three scenes in build order: A at index 0, B at 1 and C at 2.
            Engine.Start(("Assets/Scenes/A.unity", build), ("Assets/Scenes/B.unity", build), ("Assets/Scenes/C.unity", build));
            // The first 0.6 s lets the opening fade finish before a load is requested.
            Engine.Run(0.6f);
            Find<SceneLoader>().LoadScene("B");
            // 0.4 s into the load, A is still active and the fade alpha is midway, so the switch
            // waits for the fade out. By 0.9 s B is active.
            Engine.Run(0.4f);
            Assert.Equal("A", SceneManager.GetActiveScene().name);
            Assert.InRange(Find<ImageScreenFade>().image.color.a, 0.3f, 0.7f);
            Engine.Run(0.5f);
            Assert.Equal("B", SceneManager.GetActiveScene().name);

            // An unknown name writes the message to the output and leaves B active.
            string output = Output(() =>
            {
                Find<SceneLoader>().LoadScene("Nowhere");
                Engine.Run(1);
            });
            Assert.Contains("Cannot find Nowhere scene in build.", output);
            Assert.Equal("B", SceneManager.GetActiveScene().name);

            // LoadNextScene goes from index 1 to C at index 2.
            Find<SceneLoader>().LoadNextScene();
            Engine.Run(1);
            Assert.Equal("C", SceneManager.GetActiveScene().name);
            var loader = Find<SceneLoader>();
            // Reloading destroys the scene's objects, so the old loader compares equal to null and
            // a fresh one is looked up with Find.
            loader.ReloadCurrentScene();
            Engine.Run(1);
            Assert.True(loader == null);
            Assert.Equal("C", SceneManager.GetActiveScene().name);
            // LoadMainScene returns to A, the first scene in the build, and Exit sets the engine's
            // quit flag.
            Find<SceneLoader>().LoadMainScene();
            Engine.Run(1);
            Assert.Equal("A", SceneManager.GetActiveScene().name);
            Find<SceneLoader>().Exit();
            Assert.True(Engine.quit);
        }

        [Fact]
        public void TheScreenFadeDrawsTheColourAndFadesTheVolume()
        {
            ImageScreenFade fade = null;
            // The image starts opaque black; after load the fade is expected to clear it to alpha
            // 0 within 0.6 s.
            Load(() => (fade = NewFade()).image.color = new Color(0, 0, 0, 1));
            Engine.Run(0.6f);
            Assert.Equal(0, fade.image.color.a);

            // Fading out draws fadeColor fully and brings the listener volume to 0. Fading in
            // clears the image and restores the volume to 1.
            fade.Out();
            Engine.Run(0.6f);
            Assert.Equal(fade.fadeColor, fade.image.color);
            Assert.Equal(0, AudioListener.volume);
            fade.In();
            Engine.Run(0.6f);
            Assert.Equal(0, fade.image.color.a);
            Assert.Equal(1, AudioListener.volume);
        }

        [Fact]
        public void SubtitlesSplitOnSpacesShareTheTimeAndHide()
        {
            SubtitleManager subtitles = null;
            Load(() =>
            {
                subtitles = Add<SubtitleManager>("Subtitles");
                // The panel and the text share the manager's object; 20 is the character limit
                // used when splitting.
                subtitles.basePanel = subtitles.gameObject.AddComponent<Image>();
                subtitles.subtitleText = subtitles.gameObject.AddComponent<Text>();
                subtitles.maxCharactersNum = 20;
            });
            Engine.Frame();
            // The 39-character line is expected to split into "aaaa bbbb cccc dddd eeee" (24
            // characters, running past 20 to the next space) and "ffff gggg hhhh" (14). The 3.8 s
            // is shared by length: 24/38 × 3.8 = 2.4 s for the first piece, so it is still shown
            // at 2.36 s and replaced by 2.42 s.
            subtitles.ShowSubtitle("aaaa bbbb cccc dddd eeee ffff gggg hhhh", 3.8f);
            Assert.Equal("aaaa bbbb cccc dddd eeee", subtitles.subtitleText.text);
            Engine.Run(2.36f);
            Assert.Equal("aaaa bbbb cccc dddd eeee", subtitles.subtitleText.text);
            Engine.Run(0.06f);
            Assert.Equal("ffff gggg hhhh", subtitles.subtitleText.text);
            // The second piece ends at 3.8 s, yet the panel is still on at 5.28 s and off by 5.34
            // s, so the hide comes about 1.5 s later. The text is cleared at the same time.
            Engine.Run(2.86f);
            Assert.True(subtitles.basePanel.enabled);
            Engine.Run(0.06f);
            Assert.Equal("", subtitles.subtitleText.text);
            Assert.False(subtitles.basePanel.enabled);

            // Without a duration, the 27-character text is expected to stay in one piece. The
            // panel is still on at 27 × 0.07 + 1.46 s, just short of 0.07 s per character plus the
            // 1.5 s tail.
            subtitles.ShowSubtitle("aaaa bbbb cccc dddd eeee ff");
            Assert.Equal("aaaa bbbb cccc dddd eeee ff", subtitles.subtitleText.text);
            Engine.Run(27 * 0.07f + 1.46f);
            Assert.True(subtitles.basePanel.enabled);
            // An empty text hides the panel at once, and EraseSubtitle clears the text. With
            // showSubtitles off, a new subtitle leaves the text empty.
            subtitles.ShowSubtitle("");
            Assert.False(subtitles.basePanel.enabled);
            subtitles.ShowSubtitle("Hello");
            subtitles.EraseSubtitle();
            Assert.Equal("", subtitles.subtitleText.text);
            subtitles.showSubtitles = false;
            subtitles.ShowSubtitle("Hidden");
            Assert.Equal("", subtitles.subtitleText.text);
        }

        [Fact]
        public void TutorialsStartAndStopOnceEachAndCompleteTheSequence()
        {
            TutorialSequencer sequencer = null;
            SingleTaskTutorial first = null;
            TutorialBlock second = null, task = null;
            Load(() =>
            {
                sequencer = Add<TutorialSequencer>("Tutorials");
                first = Add<SingleTaskTutorial>("First");
                first.task = task = Add<TutorialBlock>("Task");
                second = Add<TutorialBlock>("Second");
                sequencer.tutorials = new List<TutorialBlock> { first, second };
            });
            // The slots count, in order: the first tutorial's start and stop, the second's start
            // and stop, and completion of the whole sequence.
            var counts = new int[5];
            first.onTutorialStart.AddListener(() => counts[0]++);
            first.onTutorialStop.AddListener(() => counts[1]++);
            second.onTutorialStart.AddListener(() => counts[2]++);
            second.onTutorialStop.AddListener(() => counts[3]++);
            sequencer.onTutorialsCompleted.AddListener(() => counts[4]++);
            // The first frame starts only the first tutorial.
            Engine.Frame();
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, counts);
            Assert.True(first.inExecution);

            // Completion latches: setting isComplete back to false leaves the task complete. A
            // single-task tutorial counts as complete once its task is.
            task.isComplete = true;
            task.isComplete = false;
            Assert.True(task.isComplete && first.isComplete);

            // Two NextTutorial calls in a row stop the first tutorial only once. The second
            // tutorial's start comes after a delay and is seen by 0.6 s.
            sequencer.NextTutorial();
            sequencer.NextTutorial();
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, counts);
            Engine.Run(0.6f);
            Assert.Equal(new[] { 1, 1, 1, 0, 0 }, counts);
            // The last two NextTutorial calls leave every counter at exactly 1: the second
            // tutorial stops once and the sequence reports completion once, not twice.
            sequencer.NextTutorial();
            Engine.Run(0.6f);
            sequencer.NextTutorial();
            Engine.Run(0.6f);
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, counts);
        }

        [Fact]
        public void ACameraShotChangeEasesOverItsTransitionTime()
        {
            CameraDirector director = null;
            CameraShot shot = null;
            Load(() =>
            {
                // The director gets the camera's transform; the shot sits 5 units up and is turned
                // 90° about up.
                director = Add<CameraDirector>("Director");
                director.cameraTransform = Add<Camera>("Camera").transform;
                shot = Add<CameraShot>("Shot", new Vector3(0, 5, 0));
                shot.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
            });
            // With false as the second argument the change is expected to ease rather than cut.
            // The camera is still short of the shot at 0.9 s and matches its position and forward
            // at 1.1 s.
            director.ChangeCameraShot(shot, false);
            Engine.Run(0.9f);
            Assert.NotEqual(shot.transform.position, director.cameraTransform.position);
            Engine.Run(0.2f);
            Assert.Equal(shot.transform.position, director.cameraTransform.position);
            Assert.Equal(shot.transform.forward, director.cameraTransform.forward);
        }

        /// <summary>
        /// Two settings types with public fields, so their saved JSON can be searched for "volume"
        /// and "invert".
        /// </summary>
        public class VolumeSettings : BaseSettings
        {
            public int volume = 5;
        }

        public class ControlSettings : BaseSettings
        {
            public bool invert;
        }

        [Fact]
        public void SettingsAreSavedWhenDestroyedAndLoadedBackByTypeName()
        {
            // Blank stored strings clear whatever an earlier run saved, so the first Get returns
            // the field default of 5.
            PlayerPrefs.SetString(BaseSettings.GetKey<VolumeSettings>(), "");
            PlayerPrefs.SetString(BaseSettings.GetKey<ControlSettings>(), "");
            // An empty scene is enough: Settings.Get is expected to work without a Settings object
            // placed by the test.
            Load(() => { });
            Assert.Equal(5, Settings.Get<VolumeSettings>().volume);
            Settings.Get<VolumeSettings>().volume = 9;
            Settings.Get<ControlSettings>().invert = true;
            // Quitting plus one frame is expected to save each settings object as JSON under its
            // type's full name.
            Application.Quit();
            Engine.Frame();
            Assert.Contains("\"volume\":9", PlayerPrefs.GetString(typeof(VolumeSettings).FullName, ""));
            Assert.Contains("\"invert\":true", PlayerPrefs.GetString(typeof(ControlSettings).FullName, ""));

            // The reloaded 9 comes from the saved string. Of the two Settings objects, only the
            // first survives the next frame.
            Load(() =>
            {
                Add<Settings>("First");
                Add<Settings>("Second");
            });
            Assert.Equal(9, Settings.Get<VolumeSettings>().volume);
            Engine.Frame();
            Assert.NotNull(Named("First"));
            Assert.Null(Named("Second"));
        }

        public class SaveData
        {
            public string name;
            public int level;
        }

        [Fact]
        public void SaveFilesRoundTripPlainOrEncryptedAndNeedTheirPassword()
        {
            // Uses a temporary file. The plain utility writes readable JSON that contains the
            // name.
            string path = Path.GetTempFileName();
            var plain = new SerializableObjectFileUtility(path);
            plain.Save(new SaveData { name = "hen", level = 3 });
            Assert.Contains("\"hen\"", File.ReadAllText(path));
            Assert.Equal(3, plain.Load<SaveData>().level);

            // With encryption and a password, the name no longer appears in the file text. A wrong
            // password, or reading the file as plain, returns null instead of throwing.
            var secret = new SerializableObjectFileUtility(path, true, "password");
            secret.Save(new SaveData { name = "fox", level = 4 });
            Assert.DoesNotContain("fox", File.ReadAllText(path));
            Assert.Equal("fox", secret.Load<SaveData>().name);
            Assert.Null(new SerializableObjectFileUtility(path, true, "wrong").Load<SaveData>());
            Assert.Null(plain.Load<SaveData>());

            // After Delete, Load returns null. The last line checks CalculateMD5 against a fixed
            // uppercase hex digest.
            secret.Delete();
            Assert.Null(secret.Load());
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Encrypter.CalculateMD5("abc"));
        }

        [Fact]
        public void TagsAreFoundByNameOrIdInTheirOwnDefinitionActiveOrNot()
        {
            // Both definitions contain "enemy", so lookups must be scoped to one definition.
            var definition = new TagsDefinition { name = "Game Tags", tags = new List<string> { "enemy", "item" } };
            var other = new TagsDefinition { name = "Other Tags", tags = new List<string> { "enemy" } };
            Tags fox = null, wolf = null, rock = null;
            GameObject plain = null;
            Load(() =>
            {
                fox = Add<Tags>("Fox");
                wolf = Add<Tags>("Wolf");
                rock = Add<Tags>("Rock");
                fox.tagsDefinition = wolf.tagsDefinition = definition;
                rock.tagsDefinition = other;
                // AddTag(0) adds by index into the definition's list, so wolf gets "enemy". "boss"
                // is not in the list and is not expected to be added. Wolf is then deactivated.
                fox.AddTag("enemy");
                wolf.AddTag(0);
                wolf.AddTag("boss");
                rock.AddTag("enemy");
                wolf.gameObject.SetActive(false);
                plain = new GameObject("Plain");
            });
            // Fox and the inactive wolf both come back for "enemy". Rock is also tagged "enemy"
            // but belongs to the other definition, and is found only through that definition's
            // name and index 0.
            Assert.Equal(new[] { fox.gameObject, wolf.gameObject }, Tags.FindGameObjectsWithTag(definition, "enemy"));
            Assert.Equal(new[] { rock }, Tags.GetComponentsWithTag<Tags>("Other Tags", 0));
            Assert.Empty(Tags.GetComponentsWithTag<Tags>(definition, "boss"));
            // A null definition gives an empty result rather than an error.
            Assert.Empty(Tags.FindGameObjectsWithTag((TagsDefinition)null, 0));

            // Removing by name clears the tag that index 0 checks.
            fox.RemoveTag("enemy");
            Assert.False(fox.HaveTag(0));
            // AddAndClearTagsComponent gives plain a Tags component on the definition and clears
            // wolf's tags. AddTags then tags plain with "item", and only plain is found under the
            // definition.
            Tags.AddAndClearTagsComponent(definition, new List<GameObject> { plain, wolf.gameObject });
            Assert.False(wolf.HaveTag(0));
            Tags.AddTags("item", new List<GameObject> { plain, new GameObject("Untagged") });
            Assert.Equal(new[] { plain }, Tags.FindGameObjectsWithTag(definition, "item"));
        }

        [Fact]
        public void ASplineGoesByArcLengthThroughItsPointsAndMirrorsPastItsEnds()
        {
            // Two points 10 apart on x. Alpha is a fraction of arc length, so 0.5 gives (5,0,0).
            // The clamped call holds alpha 2 at the end, (10,0,0). The unclamped call extends
            // straight past both ends: -0.2 gives (-2,0,0) and 1.2 gives (12,0,0).
            var spline = new Spline();
            spline.UpdateControlPoints(new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0) });
            Assert.Equal(new Vector3(5, 0, 0), spline.GetSplinePosition(0.5f));
            Assert.Equal(new Vector3(10, 0, 0), spline.GetSplinePosition(2));
            Assert.Equal(new Vector3(-2, 0, 0), spline.GetSplinePositionUnclamped(-0.2f));
            Assert.Equal(new Vector3(12, 0, 0), spline.GetSplinePositionUnclamped(1.2f));
            // (4,3,0) is nearest the line at x = 4, which is 4 of 10 units along, so alpha is 0.4.
            Assert.Equal(4, spline.GetNearestSplinePoint(new Vector3(4, 3, 0)).x, 1);
            Assert.Equal(0.4f, spline.GetNearestSplinePointAlpha(new Vector3(4, 3, 0)), 2);

            // With a third point at (10,10,0), both legs are 10 long, so half the arc length lands
            // near the corner (10,0,0). The 0.1 tolerance allows for the curve rounding the
            // corner.
            spline.UpdateControlPoints(new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 10, 0) });
            Assert.True(Vector3.Distance(new Vector3(10, 0, 0), spline.GetSplinePosition(0.5f)) < 0.1f);
        }

        [Fact]
        public void MathHelpersGiveSignedAnglesAxesCurvesAndLooks()
        {
            // Turning from forward to right about up is +90°, and the reverse is -90°.
            // FromTo(from, to) is the rotation that, applied after from, gives to.
            Assert.Equal(90, MathUtility.SignedAngle(Vector3.forward, Vector3.right, Vector3.up), 3);
            Assert.Equal(-90, MathUtility.SignedAngle(Vector3.right, Vector3.forward, Vector3.up), 3);
            Quaternion from = Quaternion.AngleAxis(30, Vector3.up), to = Quaternion.AngleAxis(50, Vector3.right);
            Assert.Equal(to * Vector3.forward, from * MathUtility.FromTo(from, to) * Vector3.forward);

            // A scene is loaded because the axis checks below need a GameObject's transform.
            Load(() => { });
            var t = new GameObject("Axes").transform;
            // The transform is turned 90° about up. GetPerpendicularAxis is expected to give up
            // for forward, forward for right, and -right for up.
            t.rotation = Quaternion.AngleAxis(90, Vector3.up);
            Assert.Equal(Vector3.up, MathUtility.GetGlobalAxis(Axis.up));
            Assert.Equal(t.right, MathUtility.GetAxis(t, Axis.right));
            Assert.Equal(new[] { t.up, t.forward, -t.right },
                new[] { Axis.forward, Axis.right, Axis.up }.Select(a => MathUtility.GetPerpendicularAxis(t, a)));

            // At 0.5, linear and smoothLimits give 0.5, parabolic gives 1, exponential gives 0.25
            // (0.5²) and inverseExponential gives 0.75. An input of 2 is clamped to 1, and
            // parabolic returns to 0 at 1.
            var curves = new[] { MathUtility.CurveType.linear, MathUtility.CurveType.smoothLimits, MathUtility.CurveType.parabolic, MathUtility.CurveType.exponential, MathUtility.CurveType.inverseExponential };
            Assert.Equal(new[] { 0.5f, 0.5f, 1, 0.25f, 0.75f }, curves.Select(c => (float)System.Math.Round(MathUtility.ConvertCurve(0.5f, c), 4)));
            Assert.Equal(1, MathUtility.ConvertCurve(2, MathUtility.CurveType.linear));
            Assert.Equal(0, MathUtility.ConvertCurve(1, MathUtility.CurveType.parabolic), 4);

            // Looking down +z, a point 5 ahead counts as looked at and one 5.1 ahead does not.
            // (2,0,2), 45° off the view, does not count either.
            Assert.True(MathUtility.IsLooking(Vector3.zero, Vector3.forward, new Vector3(0, 0, 5), 10, 5));
            Assert.False(MathUtility.IsLooking(Vector3.zero, Vector3.forward, new Vector3(0, 0, 5.1f), 10, 5));
            Assert.False(MathUtility.IsLooking(Vector3.zero, Vector3.forward, new Vector3(2, 0, 2), 10, 5));
        }

        [Fact]
        public void ClosestPointsOnLinesAndRaycastObjectsByType()
        {
            Vector3 a = Vector3.zero, b = new Vector3(10, 0, 0);
            // Points beyond either end clamp to that end; (4,3,0) projects to (4,0,0).
            Assert.Equal(a, PathTools.GetClosestPointOnLine(new Vector3(-3, 1, 0), a, b));
            Assert.Equal(b, PathTools.GetClosestPointOnLine(new Vector3(12, 1, 0), a, b));
            Assert.Equal(new Vector3(4, 0, 0), PathTools.GetClosestPointOnLine(new Vector3(4, 3, 0), a, b));

            Tags target = null;
            Load(() =>
            {
                target = Add<Tags>("Target");
                // The collider sits on a child, and the raycast returns the Tags component on its
                // parent. The box spans z 4.5 to 5.5, so a 10-unit ray hits it, a 4-unit ray stops
                // short, and an upward ray misses.
                Box<BoxCollider>("Part", Vector3.zero, Vector3.one).transform.SetParent(target.transform, false);
                target.transform.position = new Vector3(0, 0, 5);
            });
            Assert.Same(target, PhysicsUtility.GetRaycastObjectOfType<Tags>(new Ray(Vector3.zero, Vector3.forward), 10));
            Assert.Null(PhysicsUtility.GetRaycastObjectOfType<Tags>(new Ray(Vector3.zero, Vector3.forward), 4));
            Assert.Null(PhysicsUtility.GetRaycastObjectOfType<Tags>(new Ray(Vector3.zero, Vector3.up), 10));
        }

        /// <summary>
        /// Exposes the protected SetCompletionPercentage so the test can drive progress and read
        /// back the snapped value.
        /// </summary>
        class Lever : Interaction
        {
            public float Set(float value) => SetCompletionPercentage(value);
        }

        [Fact]
        public void InteractionsStartByStateSnapProgressAndStop()
        {
            Load(() => Add<Lever>("Lever"));
            var lever = Find<Lever>();
            var events = new List<string>();
            lever.onInteractionTry.AddListener(i => events.Add("try"));
            lever.onInteractionAllowed.AddListener(i => events.Add("allowed"));
            lever.onInteractionDenied.AddListener(i => events.Add("denied"));
            lever.onInteractionUpdate.AddListener(i => events.Add("update"));
            lever.onInteractionStopped.AddListener(i => events.Add("stopped"));

            // Disabled and notInteractable both refuse to start. The expected list at the end
            // gives the exact order of the try, denied and allowed events.
            lever.interactionStatus = InteractionState.disabled;
            Assert.False(lever.StartInteraction());
            lever.interactionStatus = InteractionState.notInteractable;
            Assert.False(lever.StartInteraction());
            lever.Set(0.5f);
            lever.interactionStatus = InteractionState.interactable;
            // A second StartInteraction while already interacting still returns true.
            Assert.True(lever.StartInteraction());
            Assert.True(lever.StartInteraction());
            // Progress within a small margin of 1 or 0 snaps to that end: 0.9995 gives 1 and
            // 0.0004 gives 0. Each set raises one update.
            Assert.Equal(1f, lever.Set(0.9995f));
            Assert.Equal(0f, lever.Set(0.0004f));
            // The second StopInteraction adds no second "stopped", and the counter records one
            // interaction.
            lever.StopInteraction();
            lever.StopInteraction();
            Assert.Equal(new[] { "try", "denied", "try", "allowed", "try", "try", "update", "update", "stopped" }, events);
            Assert.Equal(1, lever.interactionCounter);

            // Reset during an interaction ends it with a "stopped" event and counts it, but
            // isStarted stays true.
            lever.StartInteraction();
            lever.Reset();
            Assert.False(lever.inInteraction);
            Assert.True(lever.isStarted);
            Assert.Equal(2, lever.interactionCounter);
            Assert.Equal("stopped", events[^3]);
        }

        [Fact]
        public void AttachedObjectsFollowByModeAndParentSnapsOnce()
        {
            Transform target = null;
            AttachToObject position = null, rotation = null, never = null, parent = null;
            Load(() =>
            {
                target = new GameObject("Target").transform;
                (position = Add<AttachToObject>("Position")).attachType = AttachToObject.AttachType.Position;
                (rotation = Add<AttachToObject>("Rotation")).attachType = AttachToObject.AttachType.Rotation;
                never = Add<AttachToObject>("Never");
                (parent = Add<AttachToObject>("Parent")).attachType = AttachToObject.AttachType.Parent;
                position.mode = AttachToObject.Mode.OnlyOnPlay;
                rotation.mode = AttachToObject.Mode.Always;
                never.mode = AttachToObject.Mode.Never;
                // All four attachers follow the same target, which is placed at (1,2,3) during
                // load.
                position.target = rotation.target = never.target = parent.target = target;
                target.position = new Vector3(1, 2, 3);
            });
            // The Parent attacher is expected to reparent itself to the target during load, snap
            // onto it and switch itself off.
            Assert.Same(target, parent.transform.parent);
            Assert.False(parent.enabled);
            Assert.Equal(target.position, parent.transform.position);

            // After the target is moved and turned and one frame runs: Position (OnlyOnPlay)
            // copies position only, Rotation (Always) copies rotation only, Never stays at the
            // origin, and the parented attacher moves with its parent.
            target.position = new Vector3(4, 0, 0);
            target.rotation = Quaternion.AngleAxis(90, Vector3.up);
            Engine.Frame();
            Assert.Equal(target.position, position.transform.position);
            Assert.Equal(Vector3.forward, position.transform.forward);
            Assert.Equal(target.forward, rotation.transform.forward);
            Assert.Equal(Vector3.zero, rotation.transform.position);
            Assert.Equal(Vector3.zero, never.transform.position);
            Assert.Equal(target.position, parent.transform.position);
        }

        [Fact]
        public void StartupEventsFireAtAwakeAndStart()
        {
            int awake = 0, start = 0;
            Load(() =>
            {
                var events = Add<StartupEvents>("Events");
                events.onAwake = new UnityEvent();
                events.onStart = new UnityEvent();
                events.onAwake.AddListener(() => awake++);
                events.onStart.AddListener(() => start++);
            });
            // onAwake has fired by the end of Load. onStart needs a frame and is seen after 0.1 s.
            Assert.Equal((1, 0), (awake, start));
            Engine.Run(0.1f);
            Assert.Equal((1, 1), (awake, start));
        }

        [Fact]
        public void TheVersionGoesIntoBothTextsAndTheVisualizerGoesInABuild()
        {
            GameObject label = null;
            Load(() =>
            {
                // One object carries both a Text and a TextMeshProUGUI, so the test can check that
                // both receive the version string.
                label = new GameObject("Version", typeof(Text), typeof(TextMeshProUGUI));
                label.AddComponent<VersionVisualizer>();
            });
            Assert.Equal("v" + Application.version, label.GetComponent<Text>().text);
            Assert.Equal("v" + Application.version, label.GetComponent<TextMeshProUGUI>().text);
            // After a frame the visualizer has removed itself, and both texts keep their value.
            Engine.Frame();
            Assert.Null(label.GetComponent<VersionVisualizer>());
        }
    }
}
