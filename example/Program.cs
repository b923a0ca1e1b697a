// The host's part, as a Unity scene and player would play it, on the stand-in for Unity in stubs/:
// it builds the scene, sets what the inspector would set, plays frames and prints what the library computed.
using System;
using System.Reflection;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    // Prefabs are assets, not scene objects: they wait under an inactive holder.
    static GameObject assets;

    static void Main()
    {
        Console.WriteLine("1. Scene");
        // Screen size and orientation are set before anything is built; step 2 prints whether the
        // landscape config, the only one listing LandscapeLeft, became current.
        Screen.width = 1280;
        Screen.height = 720;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // Registers the scene names, among them "Game", which step 6 loads by name.
        SceneManager.scenesInBuild.AddRange(new[] { "Menu", "Game" });
        assets = new GameObject("Assets");
        assets.SetActive(false);
        // Flags the holder DontDestroyOnLoad, the mark Unity uses to keep an object through a
        // scene load such as the one in step 6.
        Object.DontDestroyOnLoad(assets);
        new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);

        // The scene loader deserializes the whole scene before any Awake runs.
        GameObject rootGo = new GameObject("RootUI");
        // Kept inactive while components are added, because AddComponent on an inactive object
        // defers Awake and OnEnable; SetActive(true) later wakes every component and then the
        // child EventSystem.
        rootGo.SetActive(false);
        rootGo.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        rootGo.AddComponent<Canvas>();
        CanvasScaler scaler = rootGo.AddComponent<CanvasScaler>();
        SARootUI root = rootGo.AddComponent<SARootUI>();
        SAUIDialogs dialogs = rootGo.AddComponent<SAUIDialogs>();
        // The EventSystem is a child of the root, so it is awoken after the root's own components
        // when the root activates, because ActivationChanged walks a GameObject's components
        // before its children.
        new GameObject("EventSystem", typeof(EventSystem)).transform.SetParent(rootGo.transform, false);
        GameObject background = new GameObject("DialogBackground", typeof(RectTransform), typeof(CanvasGroup), typeof(Button));
        // The private serialized fields are filled by reflection, as the inspector would fill
        // them, before activation, so the components' Awake and OnEnable already see them.
        SetField(dialogs, "background", background.GetComponent<CanvasGroup>());
        SetField(dialogs, "backgroundBtn", background.GetComponent<Button>());
        rootGo.SetActive(true);
        // The first frame runs Start on every active, enabled MonoBehaviour, then Update and
        // LateUpdate.
        Engine.Frame(0.016f);
        Console.WriteLine("  root children: " + Children(root.transform));
        Console.WriteLine("  Dialogs layer: " + Children(root.DialogLayer));

        Console.WriteLine("2. Screen configs (screen is " + Screen.orientation + ")");
        SAUIScreenConfig portrait = new SAUIScreenConfig { ScreenOrientations = new[] { ScreenOrientation.Portrait }, Offset = new RectOffset(0, 0, 90, 40), ScalerMatchWidthOrHeight = 0 };
        SAUIScreenConfig landscape = new SAUIScreenConfig { ScreenOrientations = new[] { ScreenOrientation.LandscapeLeft, ScreenOrientation.LandscapeRight }, Offset = new RectOffset(60, 60, 0, 20), ScalerMatchWidthOrHeight = 1.5f };
        root.SetScreenConfig(new[] { portrait, landscape });
        Console.WriteLine("  current config is landscape: " + (root.CurrentScreenConfig == landscape));
        Console.WriteLine("  Huds offsetMin " + root.HudLayer.offsetMin + " offsetMax " + root.HudLayer.offsetMax + ", scaler match " + scaler.matchWidthOrHeight);

        Console.WriteLine("3. World tracker (camera at (0, 0, -10), orthographic size 5)");
        // The tracker on the prefab stays asleep under the holder; only the tracker returned by
        // AddPrefabToHud is read below.
        SAUIWorldTracker marker = root.AddPrefabToHud(Prefab("Marker", typeof(SAUIWorldTracker)).GetComponent<SAUIWorldTracker>());
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(2, 1, 0);
        marker.Track(target.transform, new Vector2(0, 30), new Vector3(0, 0, 0));
        // Each position change needs a frame before the marker is read, since Update and
        // LateUpdate run only inside Engine.Frame.
        Engine.Frame(0.016f);
        Console.WriteLine("  target at " + target.transform.position + ": marker at " + marker.GetComponent<RectTransform>().anchoredPosition);
        target.transform.position = new Vector3(-3, -2, 0);
        Engine.Frame(0.016f);
        Console.WriteLine("  target at " + target.transform.position + ": marker at " + marker.GetComponent<RectTransform>().anchoredPosition);
        // Destroy only queues the target; it is removed at the end of the first frame below, so
        // only the second frame runs with the target already counting as null.
        Object.Destroy(target);
        Engine.Frame(0.016f);
        Engine.Frame(0.016f);
        // marker ? tests the implicit bool, which turns false once the component has been
        // destroyed.
        Console.WriteLine("  target destroyed: marker " + (marker ? "still there" : "destroyed") + ", Huds layer: " + Children(root.HudLayer));

        Console.WriteLine("4. Dialogs");
        // Handlers are added before the first dialog opens, so its events are printed too.
        dialogs.FirstDialogOpened += () => Console.WriteLine("  event FirstDialogOpened");
        dialogs.DialogOpened += d => Console.WriteLine("  event DialogOpened " + d.gameObject.name);
        dialogs.DialogClosed += () => Console.WriteLine("  event DialogClosed");
        dialogs.LastDialogClosed += () => Console.WriteLine("  event LastDialogClosed");
        // Dialog builds a holder prefab carrying SABaseDialog and the given QueueBehaviour; a is
        // kept to check activeSelf and, through the bool operator, whether A was destroyed.
        GameObject a = root.AddDialogPrefab(Dialog("DialogA", SABaseDialog.QueueBehaviours.Default));
        Console.WriteLine("  background shown: " + background.activeSelf);
        root.AddDialogPrefab(Dialog("DialogB", SABaseDialog.QueueBehaviours.QueueHideCurrent));
        Console.WriteLine("  B queued A with QueueHideCurrent: A shown " + a.activeSelf);
        Console.WriteLine("  background clicked");
        // Invoking onClick directly plays a click on the background button without any input.
        background.GetComponent<Button>().onClick.Invoke();
        // SABaseDialog.Close only queues Destroy, so a dialog closed by the click is removed only
        // at the end of this frame.
        Engine.Frame(0.016f);
        Console.WriteLine("  current dialog " + dialogs.CurrentDialog.gameObject.name + ", shown " + a.activeSelf);
        root.AddDialogPrefab(Dialog("DialogC", SABaseDialog.QueueBehaviours.ForceCloseCurrent));
        Engine.Frame(0.016f);
        // a reads false only if A was closed and its queued destroy has run in the frame above.
        Console.WriteLine("  C opened with ForceCloseCurrent: A " + (a ? "still there" : "closed"));
        dialogs.CloseAllDialogs();
        // This frame lets the destroys queued by closing finish before HasDialog and the
        // background are printed.
        Engine.Frame(0.016f);
        Console.WriteLine("  after CloseAllDialogs: has dialog " + dialogs.HasDialog + ", background shown " + background.activeSelf);

        Console.WriteLine("5. Transition");
        SAUITransitionLock loading = root.Transitions.Show();
        loading.SetOnFadedIn(() => Console.WriteLine("  lock: faded in")).SetOnFadedOut(() => Console.WriteLine("  lock: faded out"));
        root.Transitions.SetText("Loading...");
        Console.WriteLine("  label \"" + root.TransitionLayer.GetComponentInChildren<Text>().text + "\", EventSystem enabled " + root.EventSystem.enabled + ", interaction locked " + root.InteractionLocked);
        // Ten frames of 0.1 s hold the lock for 1 s of deltaTime, with one AddFakeProgress call
        // after each frame.
        for (int i = 0; i < 10; ++i)
        {
            Engine.Frame(0.1f);
            root.Transitions.AddFakeProgress();
        }
        Console.WriteLine("  after 1s held: state " + root.Transitions.State + ", progress " + root.Transitions.Progress.ToString("F3") + ", EventSystem enabled " + root.EventSystem.enabled);
        // After the release, the loop counts 0.1 s frames until FadedOut reads true, so frames
        // times 0.1 gives the fade-out time, for example 4 frames for 0.4 s.
        loading.Release();
        int frames = 0;
        while (!root.Transitions.FadedOut)
        {
            Engine.Frame(0.1f);
            frames++;
        }
        // One extra frame runs another Update and LateUpdate after FadedOut first read true, and
        // then the layer is listed.
        Engine.Frame(0.1f);
        Console.WriteLine("  released, faded out after " + frames + " frames: state " + root.Transitions.State + ", EventSystem enabled " + root.EventSystem.enabled + ", Transition layer: " + Children(root.TransitionLayer));

        Console.WriteLine("6. Scene unload");
        // Instances put into the Bottom and Huds layers give step 6 something to compare before
        // and after the scene load.
        root.AddPrefabToUnderlay(Prefab("Underlay"));
        root.AddPrefabToHud(Prefab("Hud"));
        Console.WriteLine("  before: Bottom: " + Children(root.BottomLayer) + "; Huds: " + Children(root.HudLayer) + "; Dialogs: " + Children(root.DialogLayer));
        // The frame after the load lets queued destroys finish before the layers are listed again.
        SceneManager.LoadScene("Game");
        Engine.Frame(0.016f);
        Console.WriteLine("  after: Bottom: " + Children(root.BottomLayer) + "; Huds: " + Children(root.HudLayer) + "; Dialogs: " + Children(root.DialogLayer));
        Console.WriteLine("7. Symbols (in the editor, not playing)");
        // Switches the static flags to editor, not playing, before any symbol is spawned.
        Application.isEditor = true;
        Application.isPlaying = false;
        // The definition prefab: its RectTransform, added by Prefab, is sized 240 by 80 with
        // LockWidth set, and it carries one child, Icon.
        GameObject symbol = Prefab("StarBadge", typeof(SymbolDefinition), typeof(UILockedSizeSymbol), typeof(Badge), typeof(CanvasGroup));
        symbol.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 80);
        symbol.GetComponent<UILockedSizeSymbol>().LockWidth = true;
        symbol.GetComponent<Badge>().Caption = "New";
        symbol.GetComponent<Badge>().Stars = 3;
        Prefab("Icon").transform.SetParent(symbol.transform, false);
        // Registered under the name that the reference's SymbolName is set to next.
        Resources.Register("StarBadge", symbol);
        // The reference is 100 by 50 before Spawn, so the printed sizeDelta shows what spawning
        // kept of the definition's 240 by 80 and LockWidth.
        GameObject referenceGo = root.AddPrefabToHud(Prefab("BadgeReference", typeof(SymbolReference)));
        referenceGo.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
        SymbolReference reference = referenceGo.GetComponent<SymbolReference>();
        reference.SymbolName = "StarBadge";
        reference.Spawn();
        Console.WriteLine("  spawned: size " + referenceGo.GetComponent<RectTransform>().sizeDelta + ", components " + string.Join(", ", reference.spawnedComponents.ConvertAll(c => c.GetType().Name)));
        // The reference's Caption, a UISymbolField, and the definition's Stars are both changed
        // before respawning, and the print shows which of the two changes survives.
        referenceGo.GetComponent<Badge>().Caption = "Gold";
        symbol.GetComponent<Badge>().Stars = 5;
        reference.Spawn();
        Engine.Frame(0.016f);
        Badge badge = referenceGo.GetComponent<Badge>();
        Console.WriteLine("  respawned after the reference set Caption \"Gold\" and the definition set Stars 5: Caption \"" + badge.Caption + "\", Stars " + badge.Stars);
        Console.WriteLine("  children: " + Children(referenceGo.transform) + ", hide flags " + referenceGo.transform.GetChild(0).hideFlags + ", components hidden " + reference.NumComponentsHidden);
        // A name with nothing registered shows what Spawn leaves on the reference.
        reference.SymbolName = "Missing";
        reference.Spawn();
        Console.WriteLine("  after spawning \"Missing\": Caption \"" + referenceGo.GetComponent<Badge>().Caption + "\", children: " + Children(referenceGo.transform));
    }

    // The game's own component that a symbol carries: its caption is a symbol variable.
    class Badge : MonoBehaviour
    {
        /// <summary>
        /// Marks Caption as a symbol field; Stars has no such mark, which step 7 uses as the
        /// contrast.
        /// </summary>
        [UISymbolField]
        public string Caption;
        public int Stars;
    }

    /// <summary>
    /// Every prefab gets a RectTransform, which replaces the default Transform. It sits under the
    /// inactive holder, so components added here are neither awoken nor enabled.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = new GameObject(name, typeof(RectTransform));
        prefab.transform.SetParent(assets.transform, false);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    static GameObject Dialog(string name, SABaseDialog.QueueBehaviours queueBehaviour)
    {
        GameObject prefab = Prefab(name, typeof(SABaseDialog));
        prefab.GetComponent<SABaseDialog>().QueueBehaviour = queueBehaviour;
        return prefab;
    }

    /// <summary>
    /// GetField finds a private field only if it is declared on the target's own runtime type, not
    /// on a base class; an unknown name makes GetField return null, so SetValue throws
    /// NullReferenceException.
    /// </summary>
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Lists the direct children's names joined by ", ", for example "DialogA, DialogB", or
    /// "(empty)" when there are none.
    /// </summary>
    static string Children(Transform parent)
    {
        string names = "";
        for (int i = 0; i < parent.childCount; ++i)
        {
            names += (i > 0 ? ", " : "") + parent.GetChild(i).gameObject.name;
        }
        return names == "" ? "(empty)" : names;
    }
}
