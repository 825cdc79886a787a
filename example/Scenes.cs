using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as the editor's scene files would hold them, with blank placeholder
/// art.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Registers every scene, runs the editor's start-up scripts and loads the first scene.
    /// </summary>
    public static void Start(string firstScene)
    {
        Host.LoadScripts(typeof(GameController).Assembly);
        LayerMask.Layers = new[] { "Default", "DeadImage" };
        Host.RegisterScene("ExampleScene", ExampleScene);
        Host.RegisterScene("Level", Level);
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Map", Map);
        Host.RegisterScene("Levels", Levels);
        Host.RegisterScene("WinScene", WinScene);
        Host.RegisterScene("LossScene", LossScene);
        Host.RegisterScene("EndScene", EndScene);
        Host.LoadScene(firstScene);
    }

    /// <summary>
    /// Script1..Script4, which log in their start-up order.
    /// </summary>
    static void ExampleScene()
    {
        var go = new GameObject("scripts");
        go.AddComponent<Script1>();
        go.AddComponent<Script2>();
        go.AddComponent<Script3>();
        go.AddComponent<Script4>();
    }

    static readonly Material outlineMaterial = new Material { name = "outline" };

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0, float width = 100, float height = 100) where T : Component =>
        Make(name, parent, x, y, width, height).AddComponent<T>();

    static Image Image(string name, Transform parent, float x, float y, float width, float height, Color? color = null)
    {
        var image = Make<Image>(name, parent, x, y, width, height);
        image.sprite = Content.Sprite(name);
        image.color = color ?? Color.white;
        return image;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, float width, float height, string text = "")
    {
        var tmp = Make<TextMeshProUGUI>(name, parent, x, y, width, height);
        tmp.text = text;
        return tmp;
    }

    /// <summary>
    /// Sets a private serialized field, as the engine does when it reads a scene.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static Camera MainCamera()
    {
        var camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        return camera;
    }

    static SFXManager Sounds()
    {
        var sfx = Make<SFXManager>("SFX");
        sfx.EffectRecords = new System.Collections.Generic.List<SFXRecord>(Content.Sounds);
        return sfx;
    }
}
