/*
 * Spawns the explosion when this bomb goes off. Boom counts the blast and creates the effect under
 * this object's grandparent at the bomb's position. It then hands the effect's NetBehavior the gun
 * view and bullet id, fixed gun type 6, and whether to report hits, and destroys the effect after
 * 2.5 seconds. The text and sound methods have empty bodies.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class BombCrabBehavior : MonoBehaviour
  {
    public double betAmount;
    public int thisGunType;
    public GunView gv;
    public int boomCount;
    public GameObject boomExpEffect;
    public bool isOwnGun;
    public GameObject[] countObj;

    /// <summary>
    /// Passed on to the spawned net in Boom; -1 until assigned.
    /// </summary>
    public long bulletId = -1;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateText()
    {

    }//~

    public void Boom()
    {
      boomCount++;
      UpdateText();


      GameObject boom = Instantiate(boomExpEffect, this.gameObject.transform.parent.parent);
      boom.transform.position = transform.position;
      NetBehavior nb = boom.GetComponentInChildren<NetBehavior>();
      nb.gv = gv;
      nb.thisGunType = 6;
      nb.bulletId = bulletId;
      // The net reports hits only for bombs not owned by the local gun.
      nb.isSendHit = !isOwnGun;
      PlayExpSfx();

      Destroy(boom, 2.5f);
    }

    public void PlayBoomSfx()
    {
    }

    public void PlayExpSfx()
    {

    }
    public void Destroy()
    {
      Destroy(this.gameObject);
    }
  }
}
