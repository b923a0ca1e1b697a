/*
 * Base fixture that builds a fresh root UI scene before each test and tears it down in Dispose;
 * xUnit creates a new instance for every test. The constructor sets the screen size and builds the
 * root while it is inactive. Subclasses can therefore configure components in BuildScene before
 * anything awakes, then the root is activated and one frame runs. Helpers create prefabs under an
 * inactive holder, play time in fixed steps and capture what Debug writes to the console.
 * RootUITests checks the root itself: layer order and anchoring, the EventSystem check, prefab
 * placement, screen configs, interaction locks, cleanup on scene unload and input activity.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in for Unity keeps global state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.torvinex.unityui.Tests
{
    /// <summary>
    /// A 1280x720 canvas with SARootUI and an EventSystem child, awoken as a loaded scene would be.
    /// </summary>
    public abstract class RootUITest : IDisposable
    {
        /// <summary>
        /// Inactive so prefabs created under it never awake or update; DontDestroyOnLoad so a
        /// test's LoadScene does not destroy it, which is why Dispose destroys it explicitly.
        /// </summary>
        protected readonly GameObject assets = new GameObject("Assets");
        protected readonly SARootUI root;
        protected readonly EventSystem eventSystem;
        protected readonly CanvasScaler scaler;

        protected RootUITest()
        {
            // Matches the 1280x720 root rect; the tracker pixel arithmetic in WorldTrackerTests
            // depends on this size.
            Screen.width = 1280;
            Screen.height = 720;
            assets.SetActive(false);
            Object.DontDestroyOnLoad(assets);
            GameObject rootGo = new GameObject("RootUI");
            // The root stays inactive while its components are added and BuildScene runs, and is
            // activated only after that.
            rootGo.SetActive(false);
            rootGo.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
            scaler = rootGo.AddComponent<CanvasScaler>();
            root = rootGo.AddComponent<SARootUI>();
            eventSystem = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
            // The EventSystem becomes a child before the root awakes;
            // RootWithoutEventSystemLogsAnError shows the error logged when no such child exists.
            eventSystem.transform.SetParent(rootGo.transform, false);
            BuildScene(rootGo);
            rootGo.SetActive(true);
            // One zero-length frame lets start-of-frame work run before the test body.
            Engine.Frame(0);
        }

        /// <summary>What the scene sets on the root before it awakes.</summary>
        protected virtual void BuildScene(GameObject rootGo)
        {
        }

        /// <summary>Plays frames of a tenth of a second.</summary>
        protected static void Play(float seconds)
        {
            // t accumulates in float, so Play(1) runs about ten frames, possibly one more from
            // rounding of the sum.
            for (float t = 0; t < seconds; t += 0.1f)
            {
                Engine.Frame(0.1f);
            }
        }

        /// <summary>A prefab: an asset outside the scene, under the inactive holder.</summary>
        protected GameObject Prefab(string name, params Type[] components)
        {
            GameObject prefab = new GameObject(name, typeof(RectTransform));
            // Parented first, with worldPositionStays false, so components added afterwards sit
            // under the inactive holder and do not awake.
            prefab.transform.SetParent(assets.transform, false);
            Array.ForEach(components, type => prefab.AddComponent(type));
            return prefab;
        }

        /// <summary>
        /// Debug.LogWarning and LogError write through Console, so redirecting Console.Out collects
        /// their text.
        /// </summary>
        protected static string CaptureLog(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a throwing action does not leave later output going
                // into the StringWriter.
                Console.SetOut(console);
            }
            return log.ToString();
        }

        public void Dispose()
        {
            // Destroy is deferred; the frame that follows carries it out.
            Object.Destroy(root.gameObject);
            Object.Destroy(assets);
            Engine.Frame(0);
            // Resets the Application flags that SymbolReferenceTests changes.
            Application.isEditor = false;
            Application.isPlaying = true;
            // Destroys every remaining root object not kept by DontDestroyOnLoad, such as cameras,
            // targets and waiters created by a test.
            SceneManager.LoadScene("");
        }
    }

    public class RootUITests : RootUITest
    {
        [Fact]
        public void AwakeCreatesOrderedStretchedLayersAndTheManagers()
        {
            Transform t = root.transform;
            // There are five children: four layers, with the EventSystem child at index 2, between
            // the HUD and dialog layers.
            Assert.Equal(5, t.childCount);
            Assert.Same(root.BottomLayer, t.GetChild(0));
            Assert.Same(root.HudLayer, t.GetChild(1));
            Assert.Same(eventSystem.transform, t.GetChild(2));
            Assert.Same(root.DialogLayer, t.GetChild(3));
            Assert.Same(root.TransitionLayer, t.GetChild(4));
            // Every layer is stretched over the whole root, with zero offsets.
            foreach (RectTransform layer in new[] { root.BottomLayer, root.HudLayer, root.DialogLayer, root.TransitionLayer })
            {
                Assert.Equal(Vector2.zero, layer.anchorMin);
                Assert.Equal(Vector2.one, layer.anchorMax);
                Assert.Equal(Vector2.zero, layer.offsetMin);
                Assert.Equal(Vector2.zero, layer.offsetMax);
            }
            // Only the HUD and dialog layers carry a safe-region constraint.
            Assert.Null(root.BottomLayer.GetComponent<SAUISafeRegionConstrain>());
            Assert.NotNull(root.HudLayer.GetComponent<SAUISafeRegionConstrain>());
            Assert.NotNull(root.DialogLayer.GetComponent<SAUISafeRegionConstrain>());
            Assert.Null(root.TransitionLayer.GetComponent<SAUISafeRegionConstrain>());
            Assert.Same(eventSystem, root.EventSystem);
            Assert.Same(root.GetComponent<SAUIDialogs>(), root.Dialogs);
            Assert.Same(root.GetComponent<SAUITransitions>(), root.Transitions);
        }

        [Fact]
        public void RootWithoutEventSystemLogsAnError()
        {
            // OtherRoot is active, so adding SARootUI awakes it at once without an EventSystem
            // child; Dispose's frame completes the destroy.
            GameObject other = new GameObject("OtherRoot");
            string log = CaptureLog(() => other.AddComponent<SARootUI>());
            Assert.Contains("missing reference to EventSystem", log);
            Object.Destroy(other);
        }

        [Fact]
        public void SetDebugVisibleShowsOrHidesTheCanvas()
        {
            root.SetDebugVisible(false);
            Assert.False(root.Canvas.enabled);
            root.SetDebugVisible(true);
            Assert.True(root.Canvas.enabled);
        }

        [Fact]
        public void PrefabsAreInstantiatedOnTheirLayer()
        {
            GameObject prefab = Prefab("Item", typeof(SAUITouchPassthrough));
            // The prefab is copied, never moved. The component overload returns the copy's
            // component, and a null prefab gives null for both overloads.
            GameObject hud = root.AddPrefabToHud(prefab);
            SAUITouchPassthrough onDialogs = root.AddPrefabToLayer(prefab.GetComponent<SAUITouchPassthrough>(), root.DialogLayer);
            Assert.NotSame(prefab, hud);
            Assert.Same(root.HudLayer, hud.transform.parent);
            Assert.Same(root.DialogLayer, onDialogs.transform.parent);
            Assert.Null(root.AddPrefabToUnderlay((GameObject)null));
            Assert.Null(root.AddPrefabToHud((SAUITouchPassthrough)null));
        }

        [Fact]
        public void ScreenConfigMatchingTheOrientationIsApplied()
        {
            // The config whose ScreenOrientations holds the current orientation is chosen.
            // RectOffset(10, 20, 30, 40) is left, right, top, bottom, so offsetMin is (left,
            // bottom) = (10, 40) and offsetMax is (-right, -top) = (-20, -30). The bottom layer
            // keeps zero offsets, and 1.5 is asserted to reach the scaler as 1.
            Screen.orientation = ScreenOrientation.Portrait;
            SAUIScreenConfig landscape = new SAUIScreenConfig { ScreenOrientations = new[] { ScreenOrientation.LandscapeLeft }, Offset = new RectOffset(1, 1, 1, 1) };
            SAUIScreenConfig portrait = new SAUIScreenConfig { ScreenOrientations = new[] { ScreenOrientation.Portrait }, Offset = new RectOffset(10, 20, 30, 40), ScalerMatchWidthOrHeight = 1.5f };
            root.SetScreenConfig(new[] { landscape, portrait });
            Assert.Same(portrait, root.CurrentScreenConfig);
            Assert.Equal(new Vector2(10, 40), root.HudLayer.offsetMin);
            Assert.Equal(new Vector2(-20, -30), root.DialogLayer.offsetMax);
            Assert.Equal(Vector2.zero, root.BottomLayer.offsetMin);
            Assert.Equal(1f, scaler.matchWidthOrHeight);

            Screen.orientation = ScreenOrientation.LandscapeRight;
            // LandscapeRight matches no config here, so the portrait config and its offsets stay
            // in force.
            root.SetScreenConfig(new[] { landscape });
            Assert.Same(portrait, root.CurrentScreenConfig);
            Assert.Equal(new Vector2(10, 40), root.HudLayer.offsetMin);
        }

        [Fact]
        public void InteractionIsLockedUntilTheLastLockIsReleased()
        {
            // With two locks held, releasing one still leaves interaction locked and the
            // EventSystem disabled; only the last release enables it again.
            var first = root.LockInteraction();
            var second = root.LockInteraction();
            first.Release();
            Assert.True(root.InteractionLocked);
            Assert.False(eventSystem.enabled);
            second.Release();
            Assert.False(root.InteractionLocked);
            Assert.True(eventSystem.enabled);
        }

        [Fact]
        public void SceneUnloadRemovesLayerChildrenButPersistedOnes()
        {
            SceneManager.scenesInBuild.Clear();
            SceneManager.scenesInBuild.AddRange(new[] { "Menu", "Game" });
            // Makes Preview the active scene before the items are added. Preview is not in
            // scenesInBuild, so its unload reports buildIndex -1.
            SceneManager.LoadScene("Preview");
            GameObject item = root.AddPrefabToUnderlay(Prefab("Item"));
            GameObject kept = root.AddPrefabToHud(Prefab("Kept", typeof(SAUISceneLoadPersisted)));

            // Unloading Preview is logged as ignored and leaves item in place. Unloading Menu, at
            // build index 0, later removes item but keeps the SAUISceneLoadPersisted child on the
            // HUD.
            string log = CaptureLog(() => SceneManager.LoadScene("Menu"));
            Engine.Frame(0);
            Assert.Contains("[UI] SARootUI.OnSceneUnloaded ignored because scene (Preview@-1)", log);
            Assert.True(item);

            SceneManager.LoadScene("Game");
            Engine.Frame(0);
            Assert.False(item);
            Assert.Same(root.HudLayer, kept.transform.parent);
        }

        [Fact]
        public void SelectedObjectIsInputActivityUnlessUnderTouchPassthrough()
        {
            Assert.False(root.HasInputActivity());
            GameObject passthrough = root.AddPrefabToHud(Prefab("Passthrough", typeof(SAUITouchPassthrough)));
            GameObject button = root.AddPrefabToHud(Prefab("Button"));
            // A selected object counts as input activity.
            eventSystem.SetSelectedGameObject(button);
            Assert.True(root.HasInputActivity(true));
            button.transform.SetParent(passthrough.transform, false);
            Assert.True(root.HasInputActivity());
            // With true, a selection under a SAUITouchPassthrough no longer counts; without the
            // argument it still does.
            Assert.False(root.HasInputActivity(true));
        }
    }
}
