/*
 * Drives a physics-moved reel strip. Awake records the starting local position and fills the
 * reel's sprites. While isLeanTweenEnable is set, each FixedUpdate either pushes the body upward
 * with low drag (isLooping) or raises drag step by step until it reaches 2 and then tweens the
 * body to one of two resting heights. Whenever the body rises cameraMovementDelta above its start,
 * it snaps back, so the motion wraps. DeActivate clears isLooping, which starts the slowdown on
 * the next fixed step if isLeanTweenEnable is set.
 */
using UnityEngine;

public class LoadingIndicatorReelHandler : MonoBehaviour
{
    private float frictionValue = 0.4f;
    private float cameraMovementDelta = 0.92f;
    public Vector3 velocity;
    public bool isLooping;

    public GameObject[] Reel;
    public Sprite[] fruitSprites;


    private Vector3 defaultLocalPosition;

    public bool isLeanTweenEnable;

    private float time;

    private float fallForce;

    void Awake()
    {
        defaultLocalPosition = gameObject.transform.localPosition;          
        RandomizeReelBox(); 
    }

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        velocity = GetComponent<Rigidbody>().velocity;

        if (isLeanTweenEnable)
        {
            if (isLooping)
            {
                GetComponent<Rigidbody>().drag = frictionValue;
                GetComponent<Rigidbody>().AddForce(Vector3.up * 1.5f);
            }
            else
            {
                // Drag grows by 0.01 per fixed step, so starting from frictionValue 0.4 it takes
                // about 160 steps to pass 2.
                if (GetComponent<Rigidbody>().drag < 2f)
                    GetComponent<Rigidbody>().drag += 0.01f;
                else
                {
                    if (gameObject.transform.localPosition.y >= -0.61)
                        LeanTween.moveLocalY(gameObject, defaultLocalPosition.y + cameraMovementDelta, 2f);
                    else
                        LeanTween.moveLocalY(gameObject, defaultLocalPosition.y, 1f);
                    // Cleared so the settling tween starts once rather than on every later step.
                    isLeanTweenEnable = false;
                }
            }           
        }               

        // Wrap point: the y is reset to the start and z is forced to 0.
        if (gameObject.transform.localPosition.y >= defaultLocalPosition.y + cameraMovementDelta)
        {
            gameObject.transform.localPosition = new Vector3(gameObject.transform.transform.localPosition.x, defaultLocalPosition.y , 0f);
        }
    }

    public void Activate()
    {
        // Each pass lasts 0.2 seconds; loop clamp restarts the pass from the beginning, and it
        // repeats 3 times.
        LeanTween.moveLocalY(gameObject, defaultLocalPosition.y + cameraMovementDelta, 0.2f).setLoopClamp().setRepeat(3);   
    }

    private void RealReelSpin()
	{
    }

    public void DeActivate()
    {        
        isLooping = false;
    }

    public void RandomizeReelBox()
    {
        int rand;

        // Halves are mirrored: with 10 entries, indices 0–4 get the same sprites as 5–9.
        for (int i = 0; i < Reel.Length / 2; i++)
        {
            // The integer Range excludes 5, so this picks sprites 1–4 and never sprite 0, which
            // only Reel[4] gets below.
            rand = Random.Range(1, 5);
            Reel[i].GetComponent<SpriteRenderer>().sprite = fruitSprites[rand];                   
            Reel[i + Reel.Length / 2].GetComponent<SpriteRenderer>().sprite = fruitSprites[rand];                   
        }

        Reel[4].GetComponent<SpriteRenderer>().sprite = fruitSprites[0];                   
    }
}
