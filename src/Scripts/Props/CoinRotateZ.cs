using System;
using UnityEngine;

public class CoinRotateZ : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Random.Range with ints excludes the upper bound, so each physics step turns 2 to 7
        // degrees.
        var RanRotation = UnityEngine.Random.Range(2, 8);
        transform.Rotate(Vector3.forward * RanRotation);
    }
}
