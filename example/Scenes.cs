using UnityEngine;

/// <summary>
/// The scenes, built in code as the editor's scene files would hold them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registers every scene, runs the editor's start-up scripts and loads the first scene.
    /// </summary>
    public static void Start(string firstScene)
    {
        Host.LoadScripts(typeof(GameController).Assembly);
        Host.RegisterScene("ExampleScene", ExampleScene);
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
}
