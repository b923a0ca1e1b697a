/*
 * Tests the dialog stack on the root UI. Dialogs are opened from prefabs and closed by a
 * background click, by closing one directly or by CloseAllDialogs. The tests check the order of
 * the open and close events and the queue behaviours that hide or force-close the current dialog.
 * BuildScene places a background object into the dialogs component before the root awakes, so the
 * tests can click that object's Button and read whether it is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace com.torvinex.unityui.Tests
{
    public class DialogsTests : RootUITest
    {
        /// <summary>
        /// The object set as the dialogs' background and background button; the tests click its
        /// Button and read its activeSelf.
        /// </summary>
        private GameObject background;

        /// <summary>
        /// Runs from the base constructor while the root is still inactive, so these fields are set
        /// before SAUIDialogs awakes.
        /// </summary>
        protected override void BuildScene(GameObject rootGo)
        {
            SAUIDialogs dialogs = rootGo.AddComponent<SAUIDialogs>();
            background = new GameObject("Background", typeof(RectTransform), typeof(CanvasGroup), typeof(Button));
            // Private fields are set by reflection; the CanvasGroup and the Button both sit on the
            // one background object.
            typeof(SAUIDialogs).GetField("background", SymbolUtils.VariableBindingFlags).SetValue(dialogs, background.GetComponent<CanvasGroup>());
            typeof(SAUIDialogs).GetField("backgroundBtn", SymbolUtils.VariableBindingFlags).SetValue(dialogs, background.GetComponent<Button>());
        }

        /// <summary>
        /// QueueBehaviour is set on the prefab before it is added, so the instance carries it; the
        /// instance's component is returned, not the prefab's.
        /// </summary>
        private SABaseDialog Open(string name, SABaseDialog.QueueBehaviours queueBehaviour)
        {
            GameObject prefab = Prefab(name, typeof(SABaseDialog));
            prefab.GetComponent<SABaseDialog>().QueueBehaviour = queueBehaviour;
            return root.AddDialogPrefab(prefab).GetComponent<SABaseDialog>();
        }

        [Fact]
        public void ClosingTheTopDialogPromotesTheOneBelowUntilTheLastCloses()
        {
            var events = new List<string>();
            SAUIDialogs dialogs = root.Dialogs;
            dialogs.FirstDialogOpened += () => events.Add("first");
            dialogs.DialogOpened += dialog => events.Add("opened");
            dialogs.DialogClosed += () => events.Add("closed");
            dialogs.LastDialogClosed += () => events.Add("last");
            Assert.Same(root.DialogLayer, background.transform.parent);
            Assert.False(background.activeSelf);

            SABaseDialog a = Open("A", SABaseDialog.QueueBehaviours.Default);
            SABaseDialog b = Open("B", SABaseDialog.QueueBehaviours.Default);
            Assert.True(background.activeSelf);
            Assert.Same(b, dialogs.CurrentDialog);
            Assert.True(dialogs.ContainsDialog(dialog => dialog == a));
            Assert.False(dialogs.ContainsDialog(dialog => dialog.IsClosed));

            // A background click closes only the top dialog; the frame lets the destroy take
            // effect, after which b compares false.
            background.GetComponent<Button>().onClick.Invoke();
            Engine.Frame(0);
            Assert.False(b);
            Assert.Same(a, dialogs.CurrentDialog);

            dialogs.CloseAllDialogs();
            Engine.Frame(0);
            // One "first", one "opened" per dialog, one "closed" per dialog, then one "last": six
            // entries.
            Assert.Equal(new[] { "first", "opened", "opened", "closed", "closed", "last" }, events);
            Assert.False(dialogs.HasDialog);
            Assert.False(background.activeSelf);
        }

        [Fact]
        public void QueueHideCurrentHidesTheCurrentDialogAndForceCloseCurrentClosesIt()
        {
            SABaseDialog a = Open("A", SABaseDialog.QueueBehaviours.Default);
            SABaseDialog b = Open("B", SABaseDialog.QueueBehaviours.QueueHideCurrent);
            // QueueHideCurrent only deactivates A; closing B brings A back as current.
            Assert.False(a.gameObject.activeSelf);
            b.Close();
            Engine.Frame(0);
            Assert.True(a.gameObject.activeSelf);
            Assert.Same(a, root.Dialogs.CurrentDialog);

            Open("C", SABaseDialog.QueueBehaviours.ForceCloseCurrent);
            // ForceCloseCurrent closes A as soon as C opens, with no frame played.
            Assert.True(a.IsClosed);
        }
    }
}
