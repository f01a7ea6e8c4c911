/*
 * Tests the basketball scene's objects: the edge walls fitted to the orthographic view, the ball's
 * bounce sounds, the basket's score message and the index wrap helpers. Each test builds or
 * configures the scene, drives it by sending Unity messages or stepping frames, and then checks
 * transforms, audio state or the collected debug texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneObjectTests : SceneTest
{
    [Fact]
    public void Edges_FourWallsOnTheOrthographicViewsEdges()
    {
        scene = new BasketballScene("Edges", true);
        scene.edges.preventOverlap = true;
        scene.edges.prioritizeVertical = true;
        scene.edges.leftShown = false;
        Host.Frame();

        // viewWidth is the width of a view 10 units tall at a 1920 by 1080 aspect, about 17.78
        // units.
        float viewWidth = 10f * 1920f / 1080f;
        // Skip(1) drops the edges object's own Transform, which GetComponentsInChildren includes,
        // leaving only the four walls.
        Transform[] walls = scene.edges.GetComponentsInChildren<Transform>().Skip(1).ToArray();
        // The top and bottom walls are one unit shorter than the view (17.78 - 1 = 16.78), while
        // the side walls keep the full height of 10. Wall centres sit half a thickness (0.25)
        // inside each edge, so the top wall is at 5 - 0.25 = 4.75.
        AssertWall(walls[0], 0f, 4.75f, viewWidth - 1f, 0.5f, true);
        AssertWall(walls[1], 0f, -4.75f, viewWidth - 1f, 0.5f, true);
        // The left wall is inactive because leftShown was cleared, but it is still placed at
        // -8.889 + 0.25.
        AssertWall(walls[2], -viewWidth / 2f + 0.25f, 0f, 0.5f, 10f, false);
        AssertWall(walls[3], viewWidth / 2f - 0.25f, 0f, 0.5f, 10f, true);

        scene.camera.orthographic = false;
        // Asking a perspective camera for its orthographic bounds must throw.
        Assert.Throws<UnityException>(() => scene.camera.OrthographicBounds());
    }

    private static void AssertWall(Transform wall, float x, float y, float width, float height, bool shown)
    {
        // The precision of 3 compares values rounded to three decimal places.
        Assert.Equal(x, wall.position.x, 3);
        Assert.Equal(y, wall.position.y, 3);
        Assert.Equal(width, wall.localScale.x, 3);
        Assert.Equal(height, wall.localScale.y, 3);
        Assert.Equal(shown, wall.gameObject.activeSelf);
    }

    [Fact]
    public void Bounce_PlaysTheSourceTheSquaredSpeedPicks()
    {
        Build(true);
        Rigidbody body = scene.ball.GetComponent<Rigidbody>();
        AudioSource[] sources = scene.ball.GetComponentsInChildren<AudioSource>();

        // The squared speeds are 0, 12 and 56, and the expected indices 0, 2 and 6 are the sources
        // they pick. Sources stay playing, so the final check sees all three.
        foreach (Vector3 velocity in new[] { Vector3.zero, new Vector3(2f, 2f, 2f), new Vector3(2f, 4f, 6f) })
        {
            body.velocity = velocity;
            scene.ball.SendMessage("OnCollisionEnter", new Collision());
        }

        Assert.Equal(new[] { 0, 2, 6 }, Enumerable.Range(0, sources.Length).Where(index => sources[index].isPlaying));
    }

    [Fact]
    public void Basket_ReportedOnceBothPartsAreHitAndAgainAfterAReset()
    {
        Build(true);
        GameObject strayPart = new GameObject("Stray Part");
        strayPart.AddComponent<BasketComponentScript>();
        GameObject[] parts = scene.basket.GetComponentsInChildren<BasketComponentScript>().Select(part => part.gameObject).ToArray();

        // A repeated hit on one part and a hit on a part outside the basket must not complete a
        // basket.
        foreach (GameObject part in new[] { parts[0], parts[0], strayPart })
        {
            part.SendMessage("OnTriggerEnter", null);
        }
        Assert.DoesNotContain("Basket Made!", debugTexts);
        parts[1].SendMessage("OnTriggerEnter", null);
        // The second hit on parts[1] must not report the basket again.
        parts[1].SendMessage("OnTriggerEnter", null);
        Assert.Single(debugTexts, "Basket Made!");

        // After a reset, both parts are needed once more and the message appears a second time.
        scriptManager.Reset();
        parts[0].SendMessage("OnTriggerEnter", null);
        parts[1].SendMessage("OnTriggerEnter", null);
        Assert.Equal(2, debugTexts.Count(text => text == "Basket Made!"));
    }

    [Fact]
    public void Index_WrapsAroundAtBothEnds()
    {
        Assert.Equal(3, ArrayHelpers.prevIndex(0, 4));
        Assert.Equal(1, ArrayHelpers.prevIndex(2, 4));
        Assert.Equal(0, ArrayHelpers.nextIndex(3, 4));
        Assert.Equal(2, ArrayHelpers.nextIndex(1, 4));
    }
}
