/*
 * Tests SAUITransitions. Show without a name puts up the fallback transition and holds it faded in
 * while its lock is held, with interaction disabled. After release it fades out, calls the
 * fade-out callback, completes coroutine waiters and is destroyed. Show with a registered name
 * instantiates that prefab, and its slider follows Progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace com.torvinex.unityui.Tests
{
    public class TransitionsTests : RootUITest
    {
        /// <summary>
        /// It yields on the coroutine from WaitForFadeOut, so Done turns true only after that
        /// coroutine finishes.
        /// </summary>
        private class Waiter : MonoBehaviour
        {
            public bool Done;

            public IEnumerator Wait(Coroutine coroutine)
            {
                yield return coroutine;
                Done = true;
            }
        }

        [Fact]
        public void FallbackTransitionStaysWhileLockedThenFadesOutAndIsDestroyed()
        {
            bool fadedOut = false;
            SAUITransitionLock loading = root.Transitions.Show().SetOnFadedOut(() => fadedOut = true);
            SAUITransition transition = root.TransitionLayer.GetComponentInChildren<SAUIDefaultTransition>();
            Waiter waiter = new GameObject("Waiter", typeof(Waiter)).GetComponent<Waiter>();
            waiter.StartCoroutine(waiter.Wait(loading.WaitForFadeOut()));
            // Two seconds is enough to reach FadedIn; the held lock keeps the transition up.
            Play(2);
            Assert.Equal(SAUITranstionState.FadedIn, root.Transitions.State);
            Assert.False(eventSystem.enabled);
            Assert.False(waiter.Done);

            loading.Release();
            // A short frame after release is enough to start the fade-out; one more second
            // finishes it and destroys the transition.
            Engine.Frame(0.04f);
            Assert.True(root.Transitions.Transitioning);
            Play(1);
            Assert.True(root.Transitions.FadedOut);
            Assert.True(fadedOut);
            Assert.True(waiter.Done);
            Assert.False(transition);
            Assert.True(eventSystem.enabled);
        }

        [Fact]
        public void ShowWithARegisteredNameInstantiatesThatPrefab()
        {
            GameObject prefab = Prefab("Loading", typeof(SAUIDefaultTransition));
            GameObject sliderGo = Prefab("Progress", typeof(Slider));
            sliderGo.transform.SetParent(prefab.transform, false);
            // The slider is set on the prefab by reflection, so the shown copy drives the copy of
            // its own child slider.
            typeof(SAUITransition).GetField("ProgressSlider", SymbolUtils.VariableBindingFlags).SetValue(prefab.GetComponent<SAUITransition>(), sliderGo.GetComponent<Slider>());
            root.Transitions.RegisterTransitionType(prefab.GetComponent<SAUITransition>(), "loading");

            root.Transitions.Show("loading");
            Transform shown = root.TransitionLayer.GetChild(0);
            Assert.Equal("Loading(Clone)", shown.gameObject.name);
            Slider slider = shown.GetComponentInChildren<Slider>();
            root.Transitions.Progress = 0.4f;
            Assert.Equal(0.4f, slider.value);
            // A negative progress hides the slider rather than setting its value.
            root.Transitions.Progress = -1;
            Assert.False(slider.gameObject.activeSelf);
        }
    }
}
