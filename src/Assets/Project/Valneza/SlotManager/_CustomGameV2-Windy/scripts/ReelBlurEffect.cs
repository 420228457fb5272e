/*
 * Scrolls each blur sprite down every physics step and wraps it back to the top with a random
 * sprite, making a looping reel blur.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class ReelBlurEffect : MonoBehaviour {

    public float scrollSpeed = 0;
    private float blurStartPosY = 1.5f;
    private float blurEndPosY = -1.57f;
    public GameObject[] blur;
    public Sprite[] blurImage;

    void FixedUpdate () {

        foreach (var item in blur)
        {
            MoveObject(item);
        }
       
	}

    public void RandomImage()
    {
        foreach (var item in blur)
        {
            // The integer Random.Range excludes its upper bound, so any index of blurImage can be
            // picked.
            item.GetComponent<SpriteRenderer>().sprite = blurImage[Random.Range(0, blurImage.Length)];
        }
    }
    

	private void MoveObject(GameObject go){


        go.transform.localPosition -= new Vector3(0, (Time.deltaTime * scrollSpeed), 0);

        if (go.transform.localPosition.y <= blurEndPosY)
        {
            // Adds the span 3.07 instead of resetting, which keeps the overshoot: a sprite at -1.6
            // lands at 1.47.
            go.transform.localPosition += new Vector3(0, blurStartPosY - blurEndPosY, 0);
            go.GetComponent<SpriteRenderer>().sprite = blurImage[Random.Range(0, blurImage.Length)];
        }

        
    }
}
}
