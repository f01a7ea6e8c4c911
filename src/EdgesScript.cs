/*
 * Builds four border bars from edgePrefab as children of this object, placed just inside the
 * camera view along the top, bottom, left and right. Each bar is width thick and spans the view,
 * can be trimmed so the corners do not overlap, and is shown or hidden by its own flag.
 */
using UnityEngine;

public class EdgesScript : MonoBehaviour
{
    public GameObject edgePrefab;
    public float width = 0.5f;
    public bool preventOverlap;
    public bool prioritizeVertical;
    public bool topShown;
    public bool bottomShown;
    public bool leftShown;
    public bool rightShown;

    /// <summary>
    /// Order is top, bottom, left, right.
    /// </summary>
    private GameObject[] edges = new GameObject[4];

    private void Start()
    {
        SetUpEdges();
    }

    private void SetUpEdges()
    {
        // Each bar is centred half a width inside the border, so its outer side lies on the camera
        // edge. For example, a top of 5 and a width of 0.5 put the top bar's centre at 4.75.
        float halfWidth = width / 2f;
        //top bottom
        float horizontalCenter = CameraEdges.center.x;
        Vector2 topPosition = new Vector2(horizontalCenter, CameraEdges.top - halfWidth);
        Vector2 bottomPosition = new Vector2(horizontalCenter, CameraEdges.bottom + halfWidth);
        Vector3 horizontalSize = new Vector3(CameraEdges.size.x, width, 1f);
        //left right
        float verticalCenter = CameraEdges.center.y;
        Vector2 leftPosition = new Vector2(CameraEdges.left + halfWidth, verticalCenter);
        Vector2 rightPosition = new Vector2(CameraEdges.right - halfWidth, verticalCenter);
        Vector3 verticalSize = new Vector3(width, CameraEdges.size.y, 1f);

        // Full-length bars overlap in the four width-by-width corner squares. Taking 2 widths off
        // one pair removes a square from each end of it: the horizontal bars when vertical has
        // priority, otherwise the vertical bars.
        if (preventOverlap)
        {
            if (prioritizeVertical) {
                horizontalSize.x -= 2f * width;
            } else {
                verticalSize.y -= 2f * width;
            }
        }

        edges[0] = Instantiate(edgePrefab, topPosition,  Quaternion.identity, gameObject.transform);
        edges[1] = Instantiate(edgePrefab, bottomPosition, Quaternion.identity, gameObject.transform);
        edges[2] = Instantiate(edgePrefab, leftPosition, Quaternion.identity, gameObject.transform);
        edges[3] = Instantiate(edgePrefab, rightPosition, Quaternion.identity, gameObject.transform);

        // localScale is used as the size, which matches camera units only if the prefab measures
        // one unit at scale 1.
        edges[0].transform.localScale = horizontalSize;
        edges[1].transform.localScale = horizontalSize;
        edges[2].transform.localScale = verticalSize;
        edges[3].transform.localScale = verticalSize;

        // Hidden edges are still created, just inactive.
        edges[0].SetActive(topShown);
        edges[1].SetActive(bottomShown);
        edges[2].SetActive(leftShown);
        edges[3].SetActive(rightShown);
    }
}
