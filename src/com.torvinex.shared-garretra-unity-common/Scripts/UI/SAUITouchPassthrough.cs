using UnityEngine;

namespace com.torvinex.unityui
{
	/// <summary>
	/// Marker class to allow specific UI elements to be ignored when determining if user is using UI
	/// </summary>
	public class SAUITouchPassthrough : MonoBehaviour
	{
	}
}
