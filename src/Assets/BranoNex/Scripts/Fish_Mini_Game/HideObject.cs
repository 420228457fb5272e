using UnityEngine;
namespace MinoDex.BranoNex
{
    /// <summary>
    /// this script will handle the seat number with display name/credit
    /// this will animation and play hide in 1 sec
    /// </summary>
    public class HideObject : MonoBehaviour
    {

        /// <summary>
        /// local time counter
        /// </summary>
        public float timer;

        void Start()
        {

        }

        /// <summary>
        /// this will count 1 sec then hide the object
        /// </summary>
        void Update()
        {
            if (this.gameObject.activeInHierarchy)
            {
                timer += Time.deltaTime;
                if (timer >= 1f)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// reset the timer
        /// </summary>
        void OnEnable()
        {
            timer = 0f;
        }
    }
}
