/*
 * A dialog's default reactions to the calls it receives: being shown or moved back to the top
 * activates its GameObject, being queued with hide deactivates it, and Close, also reached from a
 * background click, marks it closed and queues its GameObject for destruction at frame end; it
 * never reports a running transition.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
	/// <summary>
	/// A dialog managed by SAUIDialogs; a plain one shows and hides its GameObject, without animation.
	/// </summary>
	public class SABaseDialog : MonoBehaviour
	{
		public enum QueueBehaviours
		{
			Default,
			QueueShowCurrent,
			QueueHideCurrent,
			ForceCloseCurrent,
		}

		[SerializeField]
		public QueueBehaviours QueueBehaviour;

		public bool IsClosed { get; protected set; }

		public virtual void DialogShown ()
		{
			gameObject.SetActive (true);
		}

		public virtual void Close ()
		{
			IsClosed = true;
			Destroy (gameObject);
		}

		public virtual void CloseFromBackground ()
		{
			Close ();
		}

		public virtual void MovedToDialogQueue (bool hide)
		{
			if (hide)
			{
				gameObject.SetActive (false);
			}
		}

		public virtual void MovedDialogToTop (bool show)
		{
			if (show)
			{
				gameObject.SetActive (true);
			}
		}

		public virtual bool IsTransitionActive ()
		{
			return false;
		}
	}
}
