/*
 * Counts a bomb crab's explosions and shows the counter object that matches the count. Each Boom
 * spawns a timed explosion effect and passes the gun, bullet id and a fixed gun type to its
 * NetBehavior. Sounds play only when isOwnGun is set.
 */
using MinoDex.Fish;
using UnityEngine.UI;
using UnityEngine;

namespace MinoDex.Fish
{
public class BombCrabBehavior : MonoBehaviour
{
    public double betAmount;

    public int thisGunType;

    public GunView gv;

    public int boomCount = 0;

    public long bulletId = -1;

    public GameObject boomExpEffect;

    public bool isOwnGun = false;

    public GameObject[] countObj;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateText()
    {
        for (int i = 0; i < countObj.Length; i++)
        {
            countObj[i].SetActive(false);
        }

        // Only a count that has a matching object is shown. For example, with three objects a
        // boomCount of 3 leaves all of them hidden.
        if (boomCount <= countObj.Length - 1)
            countObj[boomCount].SetActive(true);
    }

    public void Boom()
    {
        // The count is raised before the display and the explosion sound use it, so the first Boom
        // plays with a count of 1.
        boomCount += 1;
        UpdateText();
        // The effect is parented to the crab's grandparent and then moved to the crab's world
        // position.
        GameObject exp = Instantiate(boomExpEffect, gameObject.transform.parent.parent);
        exp.transform.position = this.transform.position;

        NetBehavior netBehavior = exp.GetComponentInChildren<NetBehavior>();
        netBehavior.gv = gv;
        // The net gets gun type 6, not the thisGunType field.
        netBehavior.thisGunType = 6;
        netBehavior.bulletId = bulletId;
        // The net sends hits only when the crab does not belong to the local gun.
        netBehavior.isSendHit = !isOwnGun;

        PlayExpSfx();

        Destroy(exp, 2.5f);
    }

    public void PlayBoomSfx()
    {
        if (isOwnGun)
        {
            FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayBoom(boomCount);
            }
        }
    }

    public void PlayExpSfx()
    {
        if (isOwnGun)
        {
            FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayBoomExp(boomCount);
            }
        }
    }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }

}
}
