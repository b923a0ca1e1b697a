using UnityEngine;

namespace com.torvinex.unityui
{
	/// <summary>
	/// Marker class to allow specific RootUI game objects to be kept between scene changes
	/// </summary>
	public class SAUISceneLoadPersisted : MonoBehaviour
	{
	}
}
