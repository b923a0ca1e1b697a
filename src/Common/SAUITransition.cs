/*
 * A fullscreen UI overlay that fades in on Start and fades out once nobody holds it. Callers take
 * SAUITransitionLock tokens from Retain. Each frame, LateUpdate checks whether the locker is
 * unlocked, and after DelayBeforeRelease seconds with no token held it calls FadeOut. Subclasses
 * do the visual work in DoFadeIn and DoFadeOut, then call OnFadedIn or OnFadedOut. Those callbacks
 * advance State, fire each token's callbacks, and on fade-out release the interaction lock and
 * destroy the object.
 */
using System;
using System.Collections;
using com.torvinex.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
    public enum SAUITranstionState
    {
        FadingIn,
        FadedIn,
        FadingOut,
        FadedOut,
    };

    /// <summary>
    /// Fullscreen transition layer that can be used to show loading,
    /// fade between scene changes etc.
    /// Fades in when created.
    /// Locks UI interaction when created, unlocks when released.
    /// 
    /// Call FastForward() to fade in/out as quickly as possible, locks remain intact.
    /// 
    /// Fades out when not locked and releases UI interaction lock.
    /// </summary>
    public abstract class SAUITransition : SAUISceneLoadPersisted
    {
        /// <summary>
        /// Holds every token handed out by Retain; while any is held, LateUpdate never starts the
        /// fade-out countdown.
        /// </summary>
        protected SALocker<SAUITransitionLock> locker = new SALocker<SAUITransitionLock>();

        /// <summary>
        /// Starts as FadingIn, the enum's zero value, so a transition reports fading in even before
        /// Start runs.
        /// </summary>
        public SAUITranstionState State { get; protected set; }

        private SALocker.LockToken interactionLock;
        /// <summary>
        /// Seconds the locker must stay unlocked before the fade-out begins.
        /// </summary>
        public float DelayBeforeRelease = 0.05f;
        protected float delayedBeforeRelease;

        public bool FadingIn
        {
            get { return State == SAUITranstionState.FadingIn; }
        }

        public bool FadedIn
        {
            get { return State == SAUITranstionState.FadedIn; }
        }

        public bool FadingOut
        {
            get { return State == SAUITranstionState.FadingOut; }
        }

        public bool FadedOut
        {
            get { return State == SAUITranstionState.FadedOut; }
        }

        /// <summary>
        /// True while fading in or fully faded in, and false once the fade-out has started.
        /// </summary>
        public bool Transitioning
        {
            get { return State != SAUITranstionState.FadingOut && State != SAUITranstionState.FadedOut; }
        }

        protected virtual void Start()
        {
            FadeIn();
        }

        /// <summary>
        /// Sets Parent on the token so its state queries, wait calls and FastForward reach this
        /// transition.
        /// </summary>
        public SAUITransitionLock Retain()
        {
            SAUITransitionLock token = locker.Retain();
            token.Parent = this;
            return token;
        }

        /// <summary>
        /// Dropping every token lets LateUpdate begin the release countdown on a later frame.
        /// </summary>
        public void ReleaseAll()
        {
            locker.ReleaseAll();
        }

        /// <summary>
        /// With DelayBeforeRelease 0.05 and deltaTime 0.02, the counter reads 0.02, 0.04 and 0.06
        /// over three frames, and the fourth frame sees 0.06 &gt; 0.05 and calls FadeOut.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (locker.Unlocked && State != SAUITranstionState.FadingOut && State != SAUITranstionState.FadedOut)
            {
                if (delayedBeforeRelease > DelayBeforeRelease)
                {
                    FadeOut();
                }
                else
                {
                    delayedBeforeRelease += Time.deltaTime;
                }
            }
            else
            {
                // Resets whenever a token is held or a fade-out is already under way, so a Retain
                // during the countdown restarts it from zero.
                delayedBeforeRelease = 0;
            }
        }

        /// <summary>
        /// State is set before DoFadeIn so the subclass already sees FadingIn; State only becomes
        /// FadedIn when OnFadedIn is called.
        /// </summary>
        protected void FadeIn(bool instantly = false)
        {
            State = SAUITranstionState.FadingIn;

            DoFadeIn(instantly);
        }

        protected void FadeOut(bool instantly = false)
        {
            State = SAUITranstionState.FadingOut;

            DoFadeOut(instantly);
        }

        protected abstract void DoFadeIn(bool instantly);

        protected abstract void DoFadeOut(bool instantly);

        /// <summary>
        /// Does nothing in the base class; subclasses override it to shorten the fade, and tokens
        /// stay held.
        /// </summary>
        public virtual void FastForward()
        {
        }

        /// <summary>
        /// callback when fading in has finished
        /// </summary>
        public virtual void OnFadedIn()
        {
            // `!this` catches a Unity object that is already destroyed, and the State check turns
            // a repeated callback into a no-op.
            if (!this || State == SAUITranstionState.FadedIn)
            {
                return;
            }

            State = SAUITranstionState.FadedIn;

            // Runs each retained token's fadedIn action, if one was set.
            locker.ForEachLockToken(
                (token) =>
                {
                    token.OnFadedIn();
                }
            );
        }

        /// <summary>
        /// callback when fading out has finished
        /// </summary>
        public virtual void OnFadedOut()
        {
            if (!this || State == SAUITranstionState.FadedOut)
            {
                return;
            }
            
            State = SAUITranstionState.FadedOut;

            locker.ForEachLockToken(
                (token) =>
                {
                    token.OnFadedOut();
                }
            );
            // Releases the interaction lock before Destroy; OnDestroy calls UnlockInteraction
            // again, but that call finds the field null and does nothing.
            UnlockInteraction();

            Destroy(gameObject);
        }

        [SerializeField]
        protected Text TextLbl;

        [SerializeField]
        protected Slider ProgressSlider;

        /// <summary>
        /// The base class ignores index and only writes to the label when one is assigned.
        /// </summary>
        public virtual void SetText(string text, int index)
        {
            if (TextLbl)
            {
                TextLbl.text = text;
            }
        }

        protected float _progress;
        public virtual float Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                UpdateVisualProgress();
            }
        }
        protected virtual void UpdateVisualProgress()
        {
            if (ProgressSlider)
            {
                // A negative progress value hides the slider entirely, for example -1 for an
                // indeterminate load.
                if (_progress < 0)
                {
                    ProgressSlider.gameObject.SetActive(false);
                    ProgressSlider.value = _progress;
                    return;
                }
                ProgressSlider.gameObject.SetActive(true);
                ProgressSlider.value = _progress;
            }
        }

        /// <summary>
        /// Starts a coroutine that will return when the window is faded in
        /// </summary>
        public Coroutine WaitForFadeIn()
        {
            return StartCoroutine(WaitForFadeInTask());
        }

        private IEnumerator WaitForFadeInTask()
        {
            // Ends at once unless the state is FadingIn, so it returns immediately if the fade-in
            // has already finished or a fade-out has begun.
            while (FadingIn)
            {
                yield return null;
            }
        }

        public Coroutine WaitForFadeOut()
        {
            return StartCoroutine(WaitForFadeOutTask());
        }

        private IEnumerator WaitForFadeOutTask()
        {
            // Waits one frame before checking, then polls each frame until OnFadedOut sets
            // FadedOut.
            yield return null;
            
            while (!FadedOut)
            {
                yield return null;
            }
        }

        public void LockInteraction(SARootUI rootUi)
        {
            // Only the first call takes a lock from rootUi; later calls are ignored until
            // UnlockInteraction clears the field.
            if (interactionLock == null)
            {
                interactionLock = rootUi.LockInteraction();
            }
        }

        protected virtual void OnDestroy()
        {
            UnlockInteraction();
        }

        protected void UnlockInteraction()
        {
            if (interactionLock != null)
            {
                interactionLock.Release();
                interactionLock = null;
            }
        }
    }

    /// <summary>
    /// Token handed out by Retain. It carries optional fade callbacks and forwards state queries
    /// and waits to its Parent transition.
    /// </summary>
    public class SAUITransitionLock : SALocker.LockToken
    {
        public SAUITransition Parent;

        private Action fadedIn;
        private Action fadedOut;

        public void OnFadedIn()
        {
            if (fadedIn != null)
            {
                fadedIn();
            }
        }

        public void OnFadedOut()
        {
            if (fadedOut != null)
            {
                fadedOut();
            }
        }

        /// <summary>
        /// Replaces any earlier action and returns the token, so the setters can be chained after
        /// Retain.
        /// </summary>
        public SAUITransitionLock SetOnFadedIn(Action action)
        {
            fadedIn = action;
            return this;
        }

        public SAUITransitionLock SetOnFadedOut(Action action)
        {
            fadedOut = action;
            return this;
        }

        public SAUITransitionLock FastForward()
        {
            if (Parent != null)
            {
                Parent.FastForward();
            }
            return this;
        }

        /// <summary>
        /// Relies on Parent, which Retain always sets.
        /// </summary>
        public Coroutine WaitForFadeIn()
        {
            return Parent.WaitForFadeIn();
        }

        public Coroutine WaitForFadeOut()
        {
            return Parent.WaitForFadeOut();
        }

        private IEnumerator WaitForFadeOutTask()
        {
            yield return null;

            while (!FadedOut)
            {
                yield return null;
            }
        }

        public bool Transitioning
        {
            get { return Parent != null && Parent.Transitioning; }
        }

        public bool FadingIn
        {
            get { return Parent != null && Parent.FadingIn; }
        }

        public bool FadedIn
        {
            // Without a Parent, FadedIn and FadedOut report true while the other queries report
            // false, so an orphan token reads as finished.
            get { return Parent == null || Parent.FadedIn; }
        }

        public bool FadingOut
        {
            get { return Parent != null && Parent.FadingOut; }
        }

        public bool FadedOut
        {
            get { return Parent == null || Parent.FadedOut; }
        }
    }
}
