using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the basketball scene as its scene file would, in the order that lets ScriptManager wake
/// before the dynamic objects. The scene's StreamingAssets folder starts empty.
/// </summary>
public class BasketballScene
{
    public Camera camera;
    public EdgesScript edges;
    public GameObject ball;
    public GameObject basket;

    public BasketballScene(string sceneName, bool loadFromUI)
    {
        SceneManager.LoadScene(sceneName);
        string scenePath = Path.Combine(Application.streamingAssetsPath, sceneName);
        if (Directory.Exists(scenePath))
        {
            Directory.Delete(scenePath, true);
        }
        Screen.SetResolution(1920, 1080, false);

        camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographic = true;

        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameManager>().loadFromUI = loadFromUI;
        managers.AddComponent<Delegates>();
        managers.AddComponent<ScriptManager>();

        edges = new GameObject("Edges").AddComponent<EdgesScript>();
        edges.edgePrefab = new GameObject("Edge");
        edges.topShown = edges.bottomShown = edges.leftShown = edges.rightShown = true;

        ball = new GameObject("Ball");
        ball.transform.position = new Vector3(-6f, -3f, 0f);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<DynamicGameObjectScript>();
        ball.AddComponent<BasketBallBounceScript>();
        for (int i = 0; i < 7; i++)
        {
            new GameObject("Bounce " + i).AddComponent<AudioSource>().transform.parent = ball.transform;
        }

        basket = new GameObject("Basket");
        basket.AddComponent<BasketMadeScript>();
        for (int i = 0; i < 2; i++)
        {
            new GameObject("Basket Part " + i).AddComponent<BasketComponentScript>().transform.parent = basket.transform;
        }
    }
}
