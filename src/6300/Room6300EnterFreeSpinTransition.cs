/*
 * Flips every object in objects like a card by squashing its x scale to 0 and then restoring it,
 * with each half taking waitTime seconds. It also plays the whip DragonBones animation from the
 * start or resets it to its first frame. StartFlip must be called on an active object because it
 * runs a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
namespace ValbeTia.SlotMachine.Game
{
    public class Room6300EnterFreeSpinTransition : MonoBehaviour
    {
        public GameObject[] objects;
        public float waitTime = 0.4f;
        public DragonBones.UnityArmatureComponent whip;
        private void Start()
        {
        }
        private void OnEnable()
        {
        }


        public void StartFlip()
        {
            StartCoroutine(Flip());
        }

        public void PlayWhip()
        {
            // Plays "zorro_whip_animation" from frame 0 once.
            whip.animation.GotoAndPlayByFrame("zorro_whip_animation", 0, 1);
        }

        public void StopWhip()
        {
            // Jumps to frame 0 and stops, leaving the whip at its first pose.
            whip.animation.GotoAndStopByFrame("zorro_whip_animation", frame: 0);
        }

        IEnumerator Flip()
        {
            //Go in
            for (int i = 0; i < objects.Length; i++)
            {
                LeanTween.scale(objects[i], new Vector3(0, 1, 1), waitTime);
            }
            // The restoring tween waits for the squash to finish, so with waitTime 0.4 the whole
            // flip lasts 0.8 s.
            yield return new WaitForSeconds(waitTime);
            //Come out
            for (int i = 0; i < objects.Length; i++)
            {
                LeanTween.scale(objects[i], new Vector3(1, 1, 1), waitTime).setEase(LeanTweenType.easeOutCubic);
            }
        }


    }
}
