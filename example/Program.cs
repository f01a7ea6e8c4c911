// The host's part, played as a player's clicks would: the engine's log shows the project's texts.
using System;
using UnityEngine;

BasketballScene scene = new BasketballScene("Court", true);
ScriptManager scriptManager = Singleton<ScriptManager>.Instance;
Singleton<Delegates>.Instance.GameObjectSelectedListeners += (selected) => Debug.Log("Selected " + selected.name);
Action<string> report = (step) => Console.WriteLine("-- " + step + ": ball at " + scene.ball.transform.position);

Host.Frame();
report("first frame");
Host.Click(scene.ball);
scriptManager.AddNewComponent(scene.ball, "Ball Thrower");
scriptManager.scriptCache.SetComponentCode(scene.ball, 0, string.Join("\n",
    "using UnityEngine;",
    "public class BallThrower : MonoBehaviour",
    "{",
    "    private Rigidbody body;",
    "    void Start()",
    "    {",
    "        body = GetComponent<Rigidbody>();",
    "        body.velocity = new Vector3(4f, 6f, 0f);",
    "        HotfixDebug.Log(\"Ball thrown at \" + body.velocity);",
    "    }",
    "    void Update()",
    "    {",
    "        Vector3 position = transform.position;",
    "        transform.position = new Vector3(position.x + body.velocity.x * 0.1f, position.y + body.velocity.y * 0.1f, position.z);",
    "    }",
    "}"));
scriptManager.Save(scene.ball, 0);

scriptManager.StartRunning();
for (int frame = 1; frame <= 3; frame++)
{
    Host.Frame();
    report("running, frame " + frame);
}
scene.ball.SendMessage("OnCollisionEnter", new Collision());
AudioSource[] bounceSources = scene.ball.GetComponentsInChildren<AudioSource>();
Console.WriteLine("-- bounce: source " + Array.FindIndex(bounceSources, source => source.isPlaying) + " played");
foreach (BasketComponentScript basketPart in scene.basket.GetComponentsInChildren<BasketComponentScript>())
{
    basketPart.gameObject.SendMessage("OnTriggerEnter", null);
}
scriptManager.StopRunning();

scriptManager.Reset();
report("reset");
scriptManager.RunOnce();
Host.Frame();
Host.Frame();
report("run once");
