/*
 * Runs one crocodile target by game time. SpawnCrocodile initialises the child CrocodileBehavior
 * from the group's first target entry and registers it with the pool view and the game area.
 * SwimGroup then repeats a time-window check: it shows the crocodile once inside the window and
 * tears the group down outside it. exist gates each check, and swimCondition stops the show
 * animation from repeating.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
	public class CrocodileGroupBehavior : MonoBehaviour {

        private PoolView pv;

        public TargetObject crocodileGroup { get; private set; }
        private bool swimCondition = false;

        private bool exist = false;

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;
            CrocodileBehavior crocodile = GetComponentInChildren<CrocodileBehavior>();
            crocodile.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // Registration happens only if exist is still true after InitCrocodile, which receives
            // this group and so can reach RemoveCrocodile.
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodile);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crocodileGroup.targetInfo[0].targetId, P8Code.TARGET_TYPE.CROCODILE, crocodile);

            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior) {
            pv.RemoveCrocodileGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateCrocodileGroupPosition(double currentTime) {
            if(exist)
            {
                // The window is inclusive at both ends. With spawnTime 10 and sustainTime 30 the
                // crocodile stays live from 10 through 40, and a call at 40.1, or at 9 before
                // spawn, disables it.
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime) {
                    if (!swimCondition) {
                        EnableGameObject();
                        GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
                        swimCondition = true;
                    }
                }
                else {
                    DisableCrocodile();
                }
            }
        }

        /// <summary>
        /// Ends the group at once, whatever the current time, by running the same teardown as an
        /// expired window.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();
            CrocodileBehavior crocodile = GetComponentInChildren<CrocodileBehavior>();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodile.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            Fish_GameAreaBehavior g = FindObjectOfType<Fish_GameAreaBehavior>();
            CrocodileBehavior crocodile = GetComponentInChildren<CrocodileBehavior>();
            g.RemoveType(crocodile.fish.targetId);    
            if (swimCondition) {
                swimCondition = false;
                crocodile.HideAnimation();
            }
            // With exist cleared, later SwimGroup calls do nothing until SpawnCrocodile runs
            // again.
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        public void DisableGameObject() {
            gameObject.SetActive(false);

            // Clearing swimCondition lets the next spawn inside its window play the show animation
            // again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    
	}
}
