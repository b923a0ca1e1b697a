using System;
using System.IO;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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
        protected readonly GameObject assets = new GameObject("Assets");
        protected readonly SARootUI root;
        protected readonly EventSystem eventSystem;

        protected RootUITest()
        {
            Screen.width = 1280;
            Screen.height = 720;
            assets.SetActive(false);
            GameObject rootGo = new GameObject("RootUI");
            rootGo.SetActive(false);
            rootGo.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
            root = rootGo.AddComponent<SARootUI>();
            eventSystem = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
            eventSystem.transform.SetParent(rootGo.transform, false);
            rootGo.SetActive(true);
            Engine.Frame(0);
        }

        /// <summary>A prefab: an asset outside the scene, under the inactive holder.</summary>
        protected GameObject Prefab(string name, params Type[] components)
        {
            GameObject prefab = new GameObject(name, typeof(RectTransform));
            prefab.transform.SetParent(assets.transform, false);
            Array.ForEach(components, type => prefab.AddComponent(type));
            return prefab;
        }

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
                Console.SetOut(console);
            }
            return log.ToString();
        }

        public void Dispose()
        {
            Object.Destroy(root.gameObject);
            Engine.Frame(0);
            SceneManager.LoadScene("");
        }
    }

    public class RootUITests : RootUITest
    {
        [Fact]
        public void AwakeCreatesOrderedStretchedLayersAndTheManagers()
        {
            Transform t = root.transform;
            Assert.Equal(5, t.childCount);
            Assert.Same(root.BottomLayer, t.GetChild(0));
            Assert.Same(root.HudLayer, t.GetChild(1));
            Assert.Same(eventSystem.transform, t.GetChild(2));
            Assert.Same(root.DialogLayer, t.GetChild(3));
            Assert.Same(root.TransitionLayer, t.GetChild(4));
            foreach (RectTransform layer in new[] { root.BottomLayer, root.HudLayer, root.DialogLayer, root.TransitionLayer })
            {
                Assert.Equal(Vector2.zero, layer.anchorMin);
                Assert.Equal(Vector2.one, layer.anchorMax);
                Assert.Equal(Vector2.zero, layer.offsetMin);
                Assert.Equal(Vector2.zero, layer.offsetMax);
            }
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
            GameObject other = new GameObject("OtherRoot");
            string log = CaptureLog(() => other.AddComponent<SARootUI>());
            Assert.Contains("missing reference to EventSystem", log);
            Object.Destroy(other);
        }
    }
}
