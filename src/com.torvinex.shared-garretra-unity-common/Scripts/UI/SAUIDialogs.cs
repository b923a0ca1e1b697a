/*
 * Keeps one current dialog on the root's DialogLayer and a stack of earlier dialogs behind it.
 * AddDialog parents the new dialog, applies its QueueBehaviour to the dialogs already there, and
 * shows it. LateUpdate notices when the current dialog is closed or destroyed, raises DialogClosed
 * and promotes the top live queued dialog; when none remains it hides the background and raises
 * LastDialogClosed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
	[RequireComponent (typeof (SARootUI))]
	public class SAUIDialogs : MonoBehaviour
	{
		/// <summary>
		/// FirstDialogOpened fires from AddDialog when no dialog is current; LastDialogClosed fires
		/// from LateUpdate once promotion finds nothing.
		/// </summary>
		public event System.Action FirstDialogOpened;
		public event System.Action<SABaseDialog> DialogOpened;
		public event System.Action DialogClosed;
		public event System.Action LastDialogClosed;

		public SABaseDialog CurrentDialog {
			get {
				return currentDialog;
			}
		}
		/// <summary>
		/// Set by AddDialog and cleared only in LateUpdate, where it lets the closed-dialog check
		/// be skipped when idle.
		/// </summary>
		public bool HasDialog { get; protected set;	}

		protected SABaseDialog currentDialog;
		[SerializeField]
		protected Button backgroundBtn;
		[SerializeField]
		protected CanvasGroup background;
		protected SARootUI rootUi;
		/// <summary>
		/// Used as a stack: the last entry is promoted next.
		/// </summary>
		protected List<SABaseDialog> queuedDialogs = new List<SABaseDialog> ();

		protected virtual void Awake ()
		{
		  rootUi = GetComponent<SARootUI> ();

			if (background)
			{
				background.gameObject.SetActive (false);
				Transform parent = rootUi.DialogLayer.transform;
				// If the background is a sibling of the dialog layer, it is moved to the index
				// just before the layer so it draws underneath; otherwise it is placed inside the
				// layer and marked persisted so scene-unload clearing keeps it.
				if (background.transform.parent == parent.parent)
				{
					background.transform.SetSiblingIndex (Mathf.Max (0, parent.GetSiblingIndex () - 1));
				} else {
					background.transform.SetParent (parent, false);
					background.gameObject.AddMissingComponent<SAUISceneLoadPersisted> ();
				}
			}

			if (backgroundBtn)
			{
				backgroundBtn.onClick.AddListener (BackgroundClicked);
			}
		}

		public virtual T AddDialogPrefab<T> (T prefab) where T : Component
		{
			return prefab != null ? AddDialogPrefab (prefab.gameObject).GetComponent<T> () : null;
		}

		public virtual GameObject AddDialogPrefab (GameObject prefab)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject inst = Instantiate (prefab);
			return AddDialog (inst);
		}

		public virtual GameObject AddDialog (GameObject go)
		{
			if (go == null)
			{
				return null;
			}
			
			// Checked before currentDialog is replaced, so the background and FirstDialogOpened
			// come only when no dialog is current.
			if (currentDialog == null)
			{
				OnFirstDialogQueue ();
			}

			go.transform.SetParent (rootUi.DialogLayer, false);
			HasDialog = true;
			var sabd = go.GetComponent<SABaseDialog> ();
			// A plain GameObject gets a default SABaseDialog so it can be tracked and closed like
			// any other dialog.
			if (sabd == null)
			{
				sabd = go.AddComponent<SABaseDialog> ();
			}
			// Must run before currentDialog is overwritten, because it pushes the old current
			// dialog onto the queue.
			MoveCurrentDialogToQueue (sabd.QueueBehaviour);
			currentDialog = sabd;
			currentDialog.DialogShown ();
			if (DialogOpened != null)
			{
				DialogOpened (currentDialog);
			}

			return go;
		}

		protected virtual void LateUpdate ()
		{
			if (!HasDialog)
			{
				return;
			}

			// Unity's null comparison treats a destroyed dialog as null, so destroying one counts
			// as closing it.
			if (currentDialog == null || currentDialog.IsClosed)
			{
				currentDialog = null;
				if (DialogClosed != null)
				{
					DialogClosed ();
				}
				PromoteQueuedDialog ();
				if (currentDialog == null)
				{
					HasDialog = false;
					OnLastDialogQueueClosed ();
				}
			}
		}

		protected virtual void OnFirstDialogQueue ()
		{
			ShowBackground ();
			if (FirstDialogOpened != null)
			{
				FirstDialogOpened ();
			}
		}

		protected virtual void OnLastDialogQueueClosed ()
		{
			HideBackground ();
			if (LastDialogClosed != null)
			{
				LastDialogClosed ();
			}
		}

		protected virtual void MoveCurrentDialogToQueue (SABaseDialog.QueueBehaviours queueBehaviour)
		{
			if (currentDialog)
			{
				queuedDialogs.Add (currentDialog);
			}
			// Walks the whole queue from the top, skipping null or inactive entries; with
			// ForceCloseCurrent every active queued dialog is closed, e.g. queue [A active, B
			// inactive] closes A and leaves B.
			for (int i = queuedDialogs.Count - 1; i >= 0; --i)
			{
				SABaseDialog sabd = queuedDialogs[i];
				if (sabd == null || !sabd.gameObject.activeSelf)
				{
					continue;
				}

				if (queueBehaviour == SABaseDialog.QueueBehaviours.ForceCloseCurrent)
				{
					sabd.Close ();
				}
				else {
					sabd.MovedToDialogQueue (queueBehaviour == SABaseDialog.QueueBehaviours.QueueHideCurrent);
				}
			}
		}

		protected virtual void PromoteQueuedDialog ()
		{
			if (queuedDialogs.Count == 0)
			{
				return;
			}

			// Closed or destroyed entries are discarded recursively until a live one is found or
			// the queue empties.
			int index = queuedDialogs.Count - 1;
			SABaseDialog sabd = queuedDialogs[index];
			queuedDialogs.RemoveAt (index);
			if (!sabd || sabd.IsClosed)
			{
				PromoteQueuedDialog ();
				return;
			}

			currentDialog = sabd;
			// The argument is true when the dialog is inactive or still mid-transition.
			currentDialog.MovedDialogToTop (!currentDialog.gameObject.activeSelf || currentDialog.IsTransitionActive ());
			UpdateBackground ();
		}

		/// <summary>
		/// currentDialog is only closed here; LateUpdate later clears it and raises the closing
		/// events.
		/// </summary>
		public virtual void CloseAllDialogs ()
		{
			if (currentDialog && !currentDialog.IsClosed)
			{
				currentDialog.Close ();
			}
			while (queuedDialogs.Count > 0)
			{
				int index = queuedDialogs.Count - 1;
				SABaseDialog sabd = queuedDialogs[index];
				queuedDialogs.RemoveAt (index);
				if (sabd && !sabd.IsClosed)
				{
					sabd.Close ();
				}
			}
		}

		public virtual void ShowBackground ()
		{
			if (background)
			{
				background.gameObject.SetActive (true);
			}
		}

		public virtual void UpdateBackground ()
		{
			//Only enable background in ShowBackground and HideBackground methods
			// Because the manager only handles single dialogs at a time, but there could be multiple from prefab implementations
		}

		public virtual void HideBackground ()
		{
			if (background)
			{
				background.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Clicks reach only the current dialog, never the queued ones.
		/// </summary>
		public virtual void BackgroundClicked ()
		{
      if (currentDialog)
      {
        currentDialog.CloseFromBackground();
      }
		}

		public bool ContainsDialog (System.Predicate<SABaseDialog> test)
		{
			// The test runs on the current dialog first, then on the queued entries.
			return (currentDialog && test.Invoke (currentDialog)) || queuedDialogs.Exists (test);
		}
	}
}
