/*
 * Keeps at most one transition overlay active under the root UI and hands out locks that keep it
 * on screen. Show and ShowUntil go through TryShow, which reuses the current transition unless it
 * is fading out or faded out, and otherwise builds a new one from a registered prefab or a
 * built-in default. The state, progress and text members forward to the current transition and
 * give neutral values when there is none. Awake must run before any Show call, because setting up
 * a transition needs rootUi.
 */
using System;
using System.Collections.Generic;
using com.torvinex.common;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Manages a SAUITransition.
    /// Ensures a single LoadingScreen exists and is created
    /// wherever the scene calls it from.
    /// 
    /// Locking a transition with a LoadingLock prevents
    /// the transition from fading out until all relevant
    /// locks have been released.
    /// </summary>
    [RequireComponent(typeof(SARootUI))]
    public class SAUITransitions : MonoBehaviour
    {
        /// <summary>
        /// May be null or a destroyed object; Unity's bool conversion treats both as absent, which
        /// is why every member tests it before use.
        /// </summary>
        private SAUITransition Current;
        /// <summary>
        /// The empty-string key holds the default prefab; registering a name again replaces the
        /// earlier prefab.
        /// </summary>
        private Dictionary<String, SAUITransition> typeToPrefabMap = new Dictionary<String, SAUITransition>();
        protected SARootUI rootUi;

        public bool FadedOut
        {
            get
            {
                if (!Current)
                {
                    return true;
                }

                return Current.FadedOut;
            }
        }
        public bool Transitioning
        {
            get
            {
                if (!Current)
                {
                    return false;
                }

                return Current.Transitioning;
            }
        }
        
        protected virtual void Awake()
        {
            rootUi = GetComponent<SARootUI>();
        }

        public SAUITransitionLock Show(String name = null)
        {
            // Each call adds one lock, so repeated Show calls while a transition is up stack locks
            // on that same transition.
            return TryShow(name).Retain();
        }

        /// <summary>
        /// Useful for chaining such as: rootUi.Transitions.ShowUntil(rootUi.ShowUp(prompt));
        /// </summary>
        public Action<T> ShowUntil<T>(Action<T> callback, String name = null)
        {
            SAUITransitionLock lockObj = this.Show(name);
            // The lock is taken now, and Release runs only after the callback returns, so the
            // transition stays up while the callback runs.
            return (result) =>
            {
                callback(result);
                lockObj.Release();
            };
        }

        public SAUITranstionState State
        {
            get
            {
                if (!Current)
                {
                    return SAUITranstionState.FadedOut;
                }

                return Current.State;
            }
        }
        
        public void ReleaseAllLocks()
        {
            if (Current)
            {
                Current.ReleaseAll();
            }
        }

        public void RegisterDefaultTransition(SAUITransition prefab)
        {
            this.typeToPrefabMap[""] = prefab;
        }

        public void RegisterTransitionType(SAUITransition prefab, string name)
        {
            this.typeToPrefabMap[name] = prefab;
        }

        protected virtual SAUITransition GetPrefab(String name)
        {
            SAUITransition prefab;
            this.typeToPrefabMap.TryGetValue(name, out prefab);
            return prefab;
        }

        public void SetText(String text, int layer = 0)
        {
            if (Current)
            {
                Current.SetText(text, layer);
            }
        }

        public virtual float Progress
        {
            get
            {
                if (!Current)
                {
                    return 0;
                }

                return Current.Progress;
            }
            set
            {
                if (Current)
                {
                    Current.Progress = value;
                }
            }
        }

        public void AddFakeProgress()
        {
            // Adds at most 0.25 per second and never more than what is left to 1: at 0.5 with
            // deltaTime 0.02, the step is 0.25 × 0.02 = 0.005, giving 0.505.
            Progress = Progress + Mathf.Min(0.25f, 1 - Progress) * Time.deltaTime;
        }

        public virtual void FastForward()
        {
            if (Current)
            {
                Current.FastForward();
            }
        }

        private SAUITransition TryShow(string name)
        {
            // A transition that is fading in or shown is reused; one that is fading out or gone is
            // replaced by a new instance.
            if (Current && State != SAUITranstionState.FadingOut && State != SAUITranstionState.FadedOut)
            {
                return Current;
            }

            if (name == null)
            {
                // Null falls back to the default prefab's key.
                name = "";
            }

            SAUITransition prefab = GetPrefab(name);

            if (prefab)
            {
                Current = Instantiate(prefab.gameObject).GetComponent<SAUITransition>();
            }
            else
            {
                // Used when no prefab is registered for the name, including when no default is
                // registered.
                GameObject fallback = new GameObject("DefaultTransition", typeof(SAUIDefaultTransition));
                Current = fallback.GetComponent<SAUIDefaultTransition>();
            }

            SetupCurrentTransition();

            return Current;
        }

        protected virtual void SetupCurrentTransition()
        {
            Current.LockInteraction(rootUi);
            // Passing false keeps the prefab's local layout relative to the transition layer
            // instead of its world position.
            Current.transform.SetParent(rootUi.TransitionLayer, false);
            Current.gameObject.SetActive(true);
        }
    }
}
