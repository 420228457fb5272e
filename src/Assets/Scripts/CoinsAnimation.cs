/*
 * Plays a looping big-win coin effect. BigWinCoinAppear shows the object and sends each coin,
 * after a random delay, to a random point above. When that move ends, BigWinCoinFall drops the
 * coin to y = -1, and BigWinCoinFly then sends it up again, so each coin keeps cycling. While this
 * runs, FixedUpdate spins every coin. ResetBigWinCoinAppear stops the effect and puts the coins
 * back where Start found them.
 */
using UnityEngine;

public class CoinsAnimation : MonoBehaviour
{
    public GameObject[] bigWinCoin;
    private bool coinRotate;
    /// <summary>
    /// Indexed like bigWinCoin with 20 slots, so the loops below need at most 20 coins.
    /// </summary>
    private Vector3[] bigWinCoinsPosition = new Vector3[20];
    private LTDescr[] bigWinCoinTween = new LTDescr[20];

    private static CoinsAnimation instance;

    public static CoinsAnimation Instance
    {
        get
        {
            if (!instance && !instance)
            {
                instance = FindObjectOfType(typeof(CoinsAnimation)) as CoinsAnimation;
            }

            return instance;
        }
    }

    private void Start()
    {
        for (int i = 0; i < bigWinCoin.Length; i++)
        {
            bigWinCoinsPosition[i] = bigWinCoin[i].transform.position;
            // Each coin gets its own random size, between half and full scale.
            float rand = Random.Range(.5f, 1);
            bigWinCoin[i].transform.localScale = new Vector2(rand, rand);
        }
    }

    private void FixedUpdate()
    {
        if (coinRotate)
        {
            for (int i = 0; i < bigWinCoin.Length; i++)
            {
                // The integer Range leaves out its upper bound, so each coin turns 2 to 9 degrees
                // per physics step.
                int random = Random.Range(2, 10);
                bigWinCoin[i].transform.Rotate(Vector3.forward * random);
            }
        }
    }

    public void BigWinCoinAppear()
    {
        gameObject.SetActive(true);
        coinRotate = true;
        for (int i = 0; i < bigWinCoin.Length; i++)
        {
            float delayTime = Random.Range(.1f, 2);
            float tweenTime = Random.Range(1f, 2f);
            float toX = Random.Range(-1.5f, 1.5f);
            float toY = Random.Range(.6f, 1);

            bigWinCoinTween[i] = LeanTween
                .move(bigWinCoin[i], new Vector3(toX, toY, -1), tweenTime)
                .setDelay(delayTime)
                .setOnComplete(BigWinCoinFall, i);
        }
    }

    public void BigWinCoinFall(object a)
    {
        // setOnComplete hands back the coin index boxed as an object.
        int i = (int)a;
        float tweenTime = Random.Range(1f, 2f);
        bigWinCoinTween[i] = LeanTween
            .moveY(bigWinCoin[i], -1, tweenTime)
            .setOnComplete(BigWinCoinFly, i);
    }

    public void BigWinCoinFly(object a)
    {
        int i = (int)a;
        // Moves the coin to x = 0 at its landing height, so every rise starts from the centre.
        bigWinCoin[i].transform.position = new Vector2(0, bigWinCoin[i].transform.position.y);

        float delayTime = Random.Range(.1f, 2);
        float tweenTime = Random.Range(1f, 2f);
        float toX = Random.Range(-1.5f, 1.5f);
        float toY = Random.Range(.6f, 1);

        bigWinCoinTween[i] = LeanTween
            .move(bigWinCoin[i], new Vector3(toX, toY, -1), tweenTime)
            .setDelay(delayTime)
            .setOnComplete(BigWinCoinFall, i);
    }

    public void ResetBigWinCoinAppear()
    {
        gameObject.SetActive(false);
        coinRotate = false;
        for (int i = 0; i < bigWinCoin.Length; i++)
        {
            // Positions come from Start, and each coin gets a new random scale.
            bigWinCoin[i].transform.position = bigWinCoinsPosition[i];
            float rand = Random.Range(.5f, 1);
            bigWinCoin[i].transform.localScale = new Vector2(rand, rand);
        }
    }
}
