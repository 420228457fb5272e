/*
 * Lays out the lobby once, in Awake, to fit the main camera's aspect ratio. The ratio selects one
 * of five bands, and each band sets the scales and positions of the top, room and bottom content
 * and of the right game mask. Bands are checked from widest down, so the first threshold the ratio
 * reaches wins.
 */
using UnityEngine;

public class LobbyScaleManager : MonoBehaviour
{
    public GameObject topContent;
    public GameObject roomContent;
    public GameObject bottomContent;

    private Transform rightGameMask;

    private float rightGameMaskY;

    void Awake()
    {
        float deviceRatio = Camera.main.aspect;

        // Requires roomContent to have a child Masks holding RightGameMask; otherwise Find returns
        // null and the position writes below throw.
        rightGameMask = roomContent.transform.Find("Masks").Find("RightGameMask");
        rightGameMaskY = -0.75f;
        // 16:9, about 1.78, lands here, and only the mask moves while all content keeps its
        // authored scale.
        if (deviceRatio >= 1.7)
        {
            rightGameMask.transform.localPosition = new Vector2(3.57f, rightGameMaskY);
        }
        else if (deviceRatio >= 1.66)
        {
            topContent.transform.localScale = new Vector3(0.93f, 0.93f, 1f);
            bottomContent.transform.localScale = new Vector2(0.93f, 0.93f);

            roomContent.transform.localPosition = new Vector2(-1.92f, 0.78f);
            rightGameMask.transform.localPosition = new Vector2(3.41f, rightGameMaskY);
            bottomContent.transform.position = new Vector3(bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
        }
        else if (deviceRatio >= 1.59)
        {
            topContent.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            roomContent.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            bottomContent.transform.localScale = new Vector2(0.9f, 0.9f);

            roomContent.transform.localPosition = new Vector2(-1.85f, 0.67f);
            rightGameMask.transform.localPosition = new Vector2(3.68f, rightGameMaskY);
            bottomContent.transform.position = new Vector3(bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
        }
        else if (deviceRatio >= 1.5)
        {
            topContent.transform.localScale = new Vector3(0.84f, 0.84f, 1f);
            roomContent.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            bottomContent.transform.localScale = new Vector2(0.84f, 0.84f);

            roomContent.transform.localPosition = new Vector2(-1.73f, 0.65f);
            rightGameMask.transform.localPosition = new Vector2(3.33f, rightGameMaskY);
            bottomContent.transform.position = new Vector3(bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
        }
        else
        {
            topContent.transform.localScale = new Vector3(0.76f, 0.76f, 1f);
            roomContent.transform.localScale = new Vector3(0.76f, 0.76f, 1f);
            bottomContent.transform.localScale = new Vector2(0.76f, 0.76f);

            bottomContent.transform.position = new Vector3(bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
            roomContent.transform.localPosition = new Vector2(-1.56f, 0.59f);
            rightGameMask.transform.localPosition = new Vector2(3.56f, rightGameMaskY);
        }

    }
}
