/*
 * Builds a root canvas that survives scene loads and holds four stacked layers (bottom, HUD,
 * dialog, transition), then places prefab instances onto them. Awake creates the layers first and
 * only then gets or adds the SAUIDialogs and SAUITransitions components, so the dialog layer
 * already exists when they start. When a scene with a build index unloads, all layer children are
 * destroyed except those marked SAUISceneLoadPersisted. A shared SALocker turns the EventSystem
 * off through its retained callback and back on through its fully-released callback. Screen
 * configs, picked by the current orientation, set the safe-region offsets and the scaler's
 * width/height match.
 */
using System.Collections.Generic;
using com.torvinex.common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
  [RequireComponent (typeof (Canvas))]
  public class SARootUI : MonoBehaviour
  {
    /// <summary>
    /// Sort orders only take effect when nonzero (see CreateLayer); the signs and sizes stack the
    /// layers bottom, HUD, dialog, transition.
    /// </summary>
    public const int SortOrder_BottomLayer = -2000;
    public const int SortOrder_HudLayer = -1000;
    public const int SortOrder_DialogLayer = 1000;
    public const int SortOrder_TransitionLayer = 2000;

    public EventSystem EventSystem;
    protected Transform _transform;

    /// <summary>
    /// Each SARootUI's Awake overwrites this, so it refers to the most recently woken instance.
    /// </summary>
    public static SARootUI InternalInstance;
    /// <summary>
    /// Holds every layer made by CreateLayer, including layers callers create later;
    /// ApplyBestScreenConfig scans it for safe-region constrainers.
    /// </summary>
    private List<RectTransform> _layers = new List<RectTransform>();

    private SAUIScreenConfig[] _screenConfigs;
    private CanvasScaler _canvasScaler;

    public Canvas Canvas { get; private set; }
    public RectTransform CanvasRect { get; private set; }
    public RectTransform BottomLayer { get; private set; }
    public RectTransform HudLayer { get; private set; }
    public RectTransform DialogLayer { get; private set; }
    public RectTransform TransitionLayer { get; private set; }

    public SAUIScreenConfig CurrentScreenConfig { get; protected set; }
    public virtual SAUIDialogs Dialogs { get; protected set; }
    public virtual SAUITransitions Transitions { get; protected set; }
    public SALocker InteractionLocker { get; protected set; }

    protected virtual void Awake()
    {
      InternalInstance = this;
      InteractionLocker = new SALocker(OnInteractionLockRetained, OnInteractionLockFullyReleased);
      _transform = transform;
      Canvas = GetComponent<Canvas>();
      CanvasRect = GetComponent<RectTransform>();
      _canvasScaler = GetComponent<CanvasScaler>();

      // The root outlives scene loads, so OnSceneUnloaded clears the layer contents instead of the
      // whole root.
      DontDestroyOnLoad(gameObject);

      CreateLayers();

      // Falls back to an EventSystem among the children; if there is still none, only an error is
      // logged and startup carries on.
      if (EventSystem == null)
      {
        EventSystem = GetComponentInChildren<EventSystem>();
      }

      if (EventSystem == null)
      {
        Debug.LogError("RooUI is missing reference to EventSystem.");
      }

      // The layers already exist at this point, because AddComponent on an active object runs
      // SAUIDialogs.Awake at once, and that reads DialogLayer.
      Dialogs = GetComponent<SAUIDialogs>();
      if (Dialogs == null)
      {
        Dialogs = gameObject.AddComponent<SAUIDialogs>();
      }
      Transitions = GetComponent<SAUITransitions>();
      if (Transitions == null)
      {
        Transitions = gameObject.AddComponent<SAUITransitions>();
      }
    }

    protected virtual void Start()
    {
      // Subscribed in Start and removed in OnDestroy, so the handler never outlives this object.
      SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    protected virtual void OnDestroy()
    {
      SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    protected virtual void CreateLayers()
    {
      BottomLayer = CreateLayer("Bottom", _transform, SortOrder_BottomLayer, false);
      HudLayer = CreateLayer("Huds", _transform, SortOrder_HudLayer, true);
      DialogLayer = CreateLayer("Dialogs", _transform, SortOrder_DialogLayer, true);
      // Transition keeps the default of no safe-region constraint, so like Bottom it spans the
      // full canvas; only Huds and Dialogs are constrained.
      TransitionLayer = CreateLayer("Transition", _transform, SortOrder_TransitionLayer);
      SAUIOrdering.ApplyOrdering(_transform);
    }

    /// <summary>
    /// Makes a child that stretches to fill its parent; a sortOrder of 0 adds no SAUIOrdering, so
    /// order 0 can't be set explicitly.
    /// </summary>
    public RectTransform CreateLayer(string name, Transform parent, int sortOrder = 0, bool constrainedInSafeRegion = false)
    {
      GameObject layerGo = new GameObject(name, typeof(RectTransform));
      RectTransform layerRect = layerGo.GetComponent<RectTransform>();
      layerRect.SetParent(parent, false);
      layerRect.StretchToParent();

      if (sortOrder != 0)
      {
        layerGo.AddComponent<SAUIOrdering>().UISortOrder = sortOrder;
      }
      if (constrainedInSafeRegion)
      {
        layerGo.AddComponent<SAUISafeRegionConstrain>();
      }

      _layers.Add(layerRect);

      return layerRect;
    }

    public void SetScreenConfig(SAUIScreenConfig[] screenConfigs)
    {
      _screenConfigs = screenConfigs;
      ApplyBestScreenConfig();
    }

    /// <summary>
    /// The first config whose ScreenOrientations contains the current Screen.orientation wins, so
    /// array order is priority; with configs [portrait-only, landscape-only] and LandscapeLeft
    /// listed in the second, the second is used.
    /// </summary>
    private void ApplyBestScreenConfig()
    {
      if (_screenConfigs == null || _screenConfigs.Length == 0)
      {
        return;
      }

      SAUIScreenConfig screenConfig = null;
      for (int i = 0; i < _screenConfigs.Length; ++i)
      {
        SAUIScreenConfig config = _screenConfigs[i];
        if (ArrayUtils.IndexOf(config.ScreenOrientations, Screen.orientation) != -1)
        {
          screenConfig = config;
          break;
        }
      }

      // If nothing matches, offsets, scaler and CurrentScreenConfig all keep their earlier values.
      if (screenConfig == null)
      {
        return;
      }

      // Only layers that carry SAUISafeRegionConstrain get the offset.
      for (int i = 0; i < _layers.Count; ++i)
      {
        var layerRect = _layers[i];
        var constrain = layerRect.GetComponent<SAUISafeRegionConstrain>();
        if (constrain == null)
        {
          continue;
        }

        constrain.ApplyOffset(screenConfig.Offset);
      }

      // The CanvasScaler is optional, since it was only looked up with GetComponent.
      if (_canvasScaler != null)
      {
        _canvasScaler.matchWidthOrHeight = screenConfig.ScalerMatchWidthOrHeight;
      }

      CurrentScreenConfig = screenConfig;
    }

    public virtual T AddPrefabToUnderlay<T>(T prefab) where T : Component
    {
      return AddPrefabToLayer(prefab, BottomLayer);
    }

    public virtual GameObject AddPrefabToUnderlay(GameObject prefab)
    {
      return AddPrefabToLayer(prefab, BottomLayer);
    }

    public virtual T AddPrefabToHud<T>(T prefab) where T : Component
    {
      return AddPrefabToLayer(prefab, HudLayer);
    }

    public virtual GameObject AddPrefabToHud(GameObject prefab)
    {
      return AddPrefabToLayer(prefab, HudLayer);
    }

    /// <summary>
    /// A null prefab returns null; parenting with worldPositionStays false keeps the prefab's local
    /// layout relative to the layer.
    /// </summary>
    public virtual GameObject AddPrefabToLayer(GameObject prefab, RectTransform layer)
    {
      if (prefab == null)
      {
        return null;
      }
      GameObject inst = Instantiate(prefab);
      inst.transform.SetParent(layer, false);

      return inst;
    }

    public virtual T AddPrefabToLayer<T>(T prefab, RectTransform layer) where T : Component
    {
      // Returns the T found on the instance's root object, or null when the prefab is null.
      GameObject go = prefab != null ? AddPrefabToLayer(prefab.gameObject, layer) : null;
      return go != null ? go.GetComponent<T>() : null;
    }

    public virtual T AddDialogPrefab<T>(T prefab) where T : SABaseDialog
    {
      return Dialogs.AddDialogPrefab(prefab);
    }

    public virtual GameObject AddDialogPrefab(GameObject prefab)
    {
      return Dialogs.AddDialogPrefab(prefab);
    }

    protected virtual void OnSceneUnloaded(Scene scene)
    {
      // Scenes with build index -1 are skipped with a warning; otherwise children are cleared,
      // keeping persisted ones.
      if (CheckRealSceneFromBuildAndNotUnityBug(scene))
      {
        RemoveLayerElements(true);
      }
    }

    private bool CheckRealSceneFromBuildAndNotUnityBug(Scene scene)
    {
      bool fromBuild = scene.buildIndex != -1;
      if (!fromBuild)
      {
        Logger.WarnCh("UI", "SARootUI.OnSceneUnloaded ignored because scene (", scene.name, "@", scene.buildIndex, ") was not from project. This is a workaround for a Unity Editor bug.");
      }
      return fromBuild;
    }

    /// <summary>
    /// Passing false destroys every child, persisted markers included.
    /// </summary>
    public virtual void RemoveLayerElements(bool keepScenePersisted)
    {
      RemoveChildren(BottomLayer, keepScenePersisted);
      RemoveChildren(HudLayer, keepScenePersisted);
      RemoveChildren(DialogLayer, keepScenePersisted);
      RemoveChildren(TransitionLayer, keepScenePersisted);
    }

    protected virtual void RemoveChildren(RectTransform t, bool keepScenePersisted)
    {
      // Destroy is deferred until the end of the frame, so destroyed children still count and are
      // visited until then.
      for (int i = t.childCount - 1; i >= 0; --i)
      {
        Transform child = t.GetChild(i);
        if (child)
        {
          // The marker must sit on the direct child itself; markers deeper down do not protect it.
          if (!keepScenePersisted || child.GetComponent<SAUISceneLoadPersisted>() == null)
          {
            Destroy(child.gameObject);
          }
        }
      }
    }

    /// <summary>
    /// True when something is selected; with ignorePassthrough, a selection inside an
    /// SAUITouchPassthrough hierarchy does not count.
    /// </summary>
    public virtual bool HasInputActivity(bool ignorePassthrough = false)
    {
      return EventSystem.currentSelectedGameObject != null
        && (!ignorePassthrough || EventSystem.currentSelectedGameObject.GetComponentInParent<SAUITouchPassthrough>() == null);
    }

    //Non-UI Canvas things:
    public virtual void SetDebugVisible(bool visible)
    {
      // Only stops the canvas drawing; layers, dialogs and the EventSystem remain active.
      Canvas.enabled = visible;
    }

    public Vector2 WorldToScreenAnchor(Vector3 worldPoint, Camera cam)
    {
      // A missing or destroyed camera yields Vector2.zero.
      if (!cam)
      {
        return Vector2.zero;
      }
      return ViewportToAnchorPosition(cam.WorldToViewportPoint(worldPoint));
    }

    /// <summary>
    /// Turns a 0..1 viewport point into an offset from the canvas centre, taking sizeDelta as the
    /// canvas size; with 1080x1920 and viewport (0.25, 0.5) it gives (270-540, 960-960) = (-270,
    /// 0).
    /// </summary>
    public Vector2 ViewportToAnchorPosition(Vector3 viewport)
    {
      float width = CanvasRect.sizeDelta.x;
      float height = CanvasRect.sizeDelta.y;
      return new Vector2(
       ((viewport.x * width) - (width * 0.5f)),
       ((viewport.y * height) - (height * 0.5f))
       );
    }

    public static Vector2 WorldToScreenPoint(Vector3 worldPoint, Camera cam = null)
    {
      return RectTransformUtility.WorldToScreenPoint(cam, worldPoint);
    }

    public static Vector3 ScreenToUIWorldPosition(Vector2 screenPos)
    {
      return RectTransformUtility.ScreenPointToRay(null, screenPos).origin;
    }

    /// <summary>
    /// Locked whenever the locker reports it is not unlocked, i.e. while any retained token is
    /// outstanding.
    /// </summary>
    public bool InteractionLocked { 
      get { 
        return !InteractionLocker.Unlocked; 
      }
    }

    /// <summary>
    /// Each call retains the shared locker once; the EventSystem comes back only when
    /// OnInteractionLockFullyReleased runs.
    /// </summary>
    public SALocker.LockToken LockInteraction()
    {
      return InteractionLocker.Retain();
    }

    private void OnInteractionLockRetained()
    {
      if(EventSystem)
      {
        EventSystem.enabled = false;
      }
    }

    private void OnInteractionLockFullyReleased()
    {
      if(EventSystem)
      {
        EventSystem.enabled = true;
      }
    }
  }
}
