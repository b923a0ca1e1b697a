/*
 * Tests SAUIWorldTracker: it places a HUD element over a world transform through the main camera
 * and follows it each frame. Once its target is destroyed, the tracker is gone too.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace com.torvinex.unityui.Tests
{
    public class WorldTrackerTests : RootUITest
    {
        [Fact]
        public void TrackerFollowsItsTransformThroughTheCameraAndGoesWithIt()
        {
            // The only camera, so Camera.main finds it; Dispose's scene load destroys it.
            new GameObject("Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
            SAUIWorldTracker tracker = root.AddPrefabToHud(Prefab("Marker", typeof(SAUIWorldTracker)).GetComponent<SAUIWorldTracker>());
            RectTransform rect = tracker.GetComponent<RectTransform>();
            Transform target = new GameObject("Target").transform;
            target.position = new Vector3(2, 1, 0);

            // Orthographic size 5 on a 1280x720 canvas: a world unit is 72 pixels.
            tracker.Track(target, new Vector2(0, 30), new Vector3(0, 1, 0));
            Assert.Equal(144, rect.anchoredPosition.x, 3);
            Assert.Equal(174, rect.anchoredPosition.y, 3);
            target.position = new Vector3(-3, -2, 0);
            Engine.Frame(0);
            // (-3, -2) plus (0, 1) is (-3, -1), which gives (-216, -72); adding 30 to y gives -42.
            Assert.Equal(-216, rect.anchoredPosition.x, 3);
            Assert.Equal(-42, rect.anchoredPosition.y, 3);

            Object.Destroy(target.gameObject);
            // The first frame carries out the target's destroy; after the second the tracker has
            // been destroyed as well.
            Engine.Frame(0);
            Engine.Frame(0);
            Assert.False(tracker);
        }
    }
}
