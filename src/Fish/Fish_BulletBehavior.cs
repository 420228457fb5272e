/*
 * Moves a pooled bullet in a straight line each frame, reflecting it off walls and stopping it at
 * the first fish that qualifies. Setup must run before the bullet moves: it stores the firing gun,
 * direction, shot id, optional locked fish and the pool callbacks. On a hit the bullet takes a net
 * from acquireExplosion and hands it disposeExplosion. It reports the hit through the gun only
 * when the gun is the player's own, then returns itself through disposeBullet.
 */
using System;
using UnityEngine;

namespace MinoDex.Fish10
{
    // A bullet of the pooled guns: it flies on, bounces off the walls, and on the first fish it meets
    // (the locked fish only, while one is locked) opens its net and, for the player's own gun, sends the hit.
    public class Fish_BulletBehavior : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private float speed;
        [SerializeField]
        private int _bulletType;

        private GunView gv;
        private Vector3 direction;
        private bool moving;
        private long bulletShotId;
        /// <summary>
        /// -1 means no lock, so any live fish stops the bullet.
        /// </summary>
        private int targetFishId = -1;
        private GameObjectAcquireFunction acquireExplosion;
        private Action<Fish_BulletBehavior> disposeBullet;
        private Action<NetBehavior> disposeExplosion;
        private Action<Fish_BulletBehavior> onDisposed;

        public void Setup(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId, int specificFishId,
            GameObjectAcquireFunction acquireExplosion, Action<Fish_BulletBehavior> disposeBullet,
            Action<NetBehavior> disposeExplosion, Action<Fish_BulletBehavior> onDisposed)
        {
            gv = gunView;
            // flipValue scales the direction; -1 reverses it.
            direction = movingDirection * flipValue;
            bulletShotId = bulletId;
            targetFishId = specificFishId;
            this.acquireExplosion = acquireExplosion;
            this.disposeBullet = disposeBullet;
            this.disposeExplosion = disposeExplosion;
            this.onDisposed = onDisposed;
            Face(direction);
            moving = true;
        }

        public void CancelTargetFish()
        {
            // After this the bullet stops at the first live fish it meets.
            targetFishId = -1;
        }

        public void OnAcquired(Action<GameObject> disposeAction)
        {
        }

        public void OnDisposed()
        {
            // Movement stops before the pool owner is told through onDisposed.
            moving = false;
            if (onDisposed != null)
            {
                onDisposed(this);
            }
        }

        private void Update()
        {
            if (moving)
            {
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        private void Face(Vector3 movingDirection)
        {
            // Vector2.Angle is unsigned, so the sign comes from x: direction (1, 1) gives 45°,
            // applied as -45°, which tilts the sprite's up axis to the right.
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // A bullet that has already hit or been disposed ignores any later contact.
            if (!moving)
            {
                return;
            }

            if (other.tag == "Wall")
            {
                // Side walls are told apart by name: Left or Right flips x, and any other wall
                // flips y.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                }
                Face(direction);
            }
            else if (other.tag == "Fish")
            {
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                // Dead fish are passed through, and while a fish is locked, so is every other
                // fish.
                if (fish == null || fish.IsDeath || (targetFishId >= 0 && fish.fish.targetId != targetFishId))
                {
                    return;
                }

                GameObject explosion = acquireExplosion();
                explosion.transform.position = transform.position;
                explosion.GetComponent<NetBehavior>().Setup(transform.rotation, disposeExplosion);

                if (gv != null && gv.myOwnGun)
                {
                    // Each hit reports a single target id with the gun's current bet and this
                    // bullet's shot id.
                    gv.HitUnit(gv.BetValue, _bulletType, new int[] { fish.fish.targetId }, bulletShotId);
                }

                // Stopped before disposal, so a second trigger in the same frame is not counted.
                moving = false;
                disposeBullet(this);
            }
        }
    }
}
