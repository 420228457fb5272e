/*
 * Launches the drill. FireWeapon spawns a drill bullet at drillObject's position and rotation and
 * sends it along the gun's up axis, or the reverse when rotate is set, passing on the bet and shot
 * id. Only the owner's firing plays the launch sound, and the gun is told about the shot
 * afterwards. CancelWeapon just hides this object.
 */
using UnityEngine;

namespace MinoDex.Fish4{
public class Fish_DrillEffect : MonoBehaviour
{
    public GameObject drillObject;
    public GameObject launcher;
    public GunView gv;
    public GameObject BulletPrefab;
    public bool isOwnGun;
    public void FireWeapon(GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate){
        GameObject go = Instantiate(BulletPrefab, drillObject.transform.position,drillObject.transform.rotation);
        Fish_DrillBulletBehavior drillBullet = go.GetComponent<Fish_DrillBulletBehavior>();
        if(!rotate)
        {
            drillBullet.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
        }else
        {
            drillBullet.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
        }
        isOwnGun = myOwnGun;
        if(isOwnGun)
        {
            FishSfxController sfxController =  FindObjectOfType<FishSfxController>();
            if(sfxController!=null)
            {
                sfxController.PlayDrill(1);
            }
        }

        if(gv != null)
        {
            gv.FireDrill();
        }
    }


    public void CancelWeapon(){
        this.gameObject.SetActive(false);
    }
}
}
