/*
 * Animates a shower of 40 jackpot coins. Start records each coin's position and gives it a random
 * size. JackpotCoinFall turns on spinning and starts a looping LeanTween drop for each coin, and
 * FixedUpdate rotates coins while that flag is set. ResetJackpotCoinFall cancels the drops, puts
 * coins back at the positions Start stored and picks new sizes, so Start has to run before any
 * reset.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class SM_JackpotCoinManager : MonoBehaviour
{

    /// <summary>
    /// Must hold at least 40 coins, because every loop indexes 0 to 39.
    /// </summary>
    public GameObject[] jackpotCoin;

    /// <summary>
    /// Tween ids from JackpotCoinFall, matched by index to jackpotCoin, so the reset can cancel
    /// each coin's drop.
    /// </summary>
    private int[] jackpotTween = new int[40];
    private Vector3[] jackpotCoinsPosition = new Vector3[40];
    private bool coinRotate = false;

    private static SM_JackpotCoinManager instance;
    public static SM_JackpotCoinManager Instance
    {
        get
        {
            if (!instance && !instance)
            {
                instance = FindObjectOfType(typeof(SM_JackpotCoinManager)) as SM_JackpotCoinManager;
            }
            return instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 40; i++)
        {
            jackpotCoinsPosition[i] = jackpotCoin[i].transform.position;

            // The float Random.Range includes both ends, so the scale is 0.5 to 1 on x and y.
            var Ranscale = UnityEngine.Random.Range(0.5f, 1f);
            jackpotCoin[i].transform.localScale = new Vector2(Ranscale, Ranscale);
            
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if(coinRotate)
        {
            for (int i = 0; i < 20; i++)
            {
                // The integer Random.Range excludes its upper bound, so each step turns the coin 2
                // to 9 degrees about z on every physics tick.
                var RanRotation = UnityEngine.Random.Range(2, 10);
                jackpotCoin[i].transform.Rotate(Vector3.forward * RanRotation);
                
            }

            for (int i = 10; i < 40; i++)
            {
                var RanRotation = UnityEngine.Random.Range(2, 10);
                jackpotCoin[i].transform.Rotate(Vector3.forward *RanRotation);

            }
        }
    }
    public void JackpotCoinFall()
    {
        coinRotate = true;
        for (int i = 0; i < 40; i++)
        {
            var RanDelay = UnityEngine.Random.Range(0.1f, 2f);
            var RanTime = UnityEngine.Random.Range(1f, 2f);
            // setLoopClamp restarts each drop from its start, so coins keep falling until reset. A
            // delay of 0.1 to 2 s and a duration of 1 to 2 s stagger them.
            jackpotTween[i] = LeanTween.moveY(jackpotCoin[i], -1.5f, RanTime).setDelay(RanDelay).setLoopClamp().id;
        }
    }

    public void ResetJackpotCoinFall()
    {
        coinRotate = false;
        for (int i = 0; i < 40; i++)
        {
            LeanTween.cancel(jackpotTween[i]);
            jackpotCoin[i].transform.position = jackpotCoinsPosition[i];
            // The reset rolls a new random size instead of restoring the old one.
            var Ranscale = UnityEngine.Random.Range(0.5f, 1f);
            jackpotCoin[i].transform.localScale = new Vector2(Ranscale, Ranscale);
        }
    }



}
