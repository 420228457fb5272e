/*
 * Drives one horse sprite around the track by tweening its RectTransform through a fixed sequence
 * of waypoints with LeanTween. As the legs advance, it switches the clip on the "Horse" child
 * Animator and controls the "Stagger" child Animator. Waypoint times and positions come in through
 * SetWaypointDetails, and StartRunSequence then runs the Run coroutine. StopMove freezes the run,
 * InstantResult snaps the horse to a final position, and Reset puts it back at its starting
 * position. Run indexes waypoints 0 through 10, so both arrays need at least 11 entries.
 */
using System.Collections;
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class HorseRacingHorseController : MonoBehaviour
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private float[] waypointTimeArr;
        [SerializeField]
        private float speed = 0.01f;
        [SerializeField]
        private Vector2[] waypointPosArr;
        private Vector3 defaultPos;
        private HorseRacingMainView horseGameController;
        public LeanTweenType leanTweenType;
        /// <summary>
        /// Holds the LeanTween ids of the legs so StopMove can cancel them. Run replaces it with an
        /// 11-slot array, one slot per leg.
        /// </summary>
        private int[] ltSpeed = new int[7];

        /// <summary>
        /// Captures the starting local position so Reset can put the horse back there.
        /// </summary>
        private void Awake()
        {
            defaultPos = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y,
                gameObject.transform.localPosition.z);
        }

        private void Start()
        {
            horseGameController = FindObjectOfType<HorseRacingMainView>();
        }

        /// <summary>
        /// Copies both arrays, so later changes to the caller's arrays do not alter a run. Times
        /// and positions are paired by index.
        /// </summary>
        public void SetWaypointDetails(float[] waypointTimeArr, Vector2[] waypointPosArr)
        {
            this.waypointTimeArr = new float[waypointTimeArr.Length];
            waypointTimeArr.CopyTo(this.waypointTimeArr, 0);
            this.waypointPosArr = new Vector2[waypointPosArr.Length];
            waypointPosArr.CopyTo(this.waypointPosArr, 0);
        }

        /// <summary>
        /// The coroutine is started by name so that StopCoroutine("Run") in StopMove and Reset can
        /// stop it.
        /// </summary>
        public void StartRunSequence()
        {
            StartCoroutine("Run");
        }

        /// <summary>
        /// Each leg tweens to waypointPosArr[i] over waypointTimeArr[i], waits that long, and then
        /// cancels the tween before the next leg begins. Only leg 0 uses leanTweenType easing. For
        /// example, times {1, 2, ...} finish leg 0 at 1s and leg 1 at 3s. Stagger starts on leg 0,
        /// pauses at the corners (leg 2), resumes on leg 8 and ends after leg 9. Leg 10 is started
        /// but not cancelled, so the coroutine ends while the horse is still tweening.
        /// </summary>
        public IEnumerator Run()
        {
            ltSpeed = new int[11];
            MoveRight();
            StartStagger();

            ltSpeed[0] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[0], waypointTimeArr[0])
                .setEase(leanTweenType).id;
            yield return new WaitForSeconds(waypointTimeArr[0]);
            LeanTween.cancel(ltSpeed[0]);


            ltSpeed[1] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[1], waypointTimeArr[1])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[1]);
            LeanTween.cancel(ltSpeed[1]);

            MoveCorner1();
            PauseStagger();
            ltSpeed[2] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[2], waypointTimeArr[2])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[2]);
            LeanTween.cancel(ltSpeed[2]);


            MoveCorner2();
            ltSpeed[3] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[3], waypointTimeArr[3])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[3]);
            LeanTween.cancel(ltSpeed[3]);


            MoveCorner3();
            ltSpeed[4] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[4], waypointTimeArr[4])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[4]);
            LeanTween.cancel(ltSpeed[4]);


            MoveCorner4();
            ltSpeed[5] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[5], waypointTimeArr[5])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[5]);
            LeanTween.cancel(ltSpeed[5]);


            MoveCorner5();
            ltSpeed[6] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[6], waypointTimeArr[6])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[6]);
            LeanTween.cancel(ltSpeed[6]);


            MoveCorner6();
            ltSpeed[7] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[7], waypointTimeArr[7])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[7]);
            LeanTween.cancel(ltSpeed[7]);

            // MoveLeft itself pauses the stagger, so ResumeStagger must come after it to set the
            // speed back to 1.
            MoveLeft();
            ResumeStagger();
            ltSpeed[8] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[8], waypointTimeArr[8])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[8]);
            LeanTween.cancel(ltSpeed[8]);

            ltSpeed[9] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[9], waypointTimeArr[9])
                .id;
            yield return new WaitForSeconds(waypointTimeArr[9]);
            EndStagger();
            LeanTween.cancel(ltSpeed[9]);

            ltSpeed[10] = LeanTween.move(gameObject.GetComponent<RectTransform>(), waypointPosArr[10],
                waypointTimeArr[10]).id;
        }

        /// <summary>
        /// Play restarts the "Stagger" state, and the speed is reset to 1 in case an earlier pause
        /// left it at 0.
        /// </summary>
        public void StartStagger()
        {
            var staggerObj = ArcadeUtilities.FindDeepChild(transform, "Stagger");
            staggerObj.GetComponent<Animator>().Play("Stagger");
            staggerObj.GetComponent<Animator>().speed = 1;
        }

        public void ResumeStagger()
        {
            var staggerObj = ArcadeUtilities.FindDeepChild(transform, "Stagger");
            staggerObj.GetComponent<Animator>().speed = 1;
        }

        public void PauseStagger()
        {
            var staggerObj = ArcadeUtilities.FindDeepChild(transform, "Stagger");
            staggerObj.GetComponent<Animator>().speed = 0;
        }

        /// <summary>
        /// Only sets the isStop flag on the Animator; ResetStagger clears it and replays "Default"
        /// for the next race.
        /// </summary>
        public void EndStagger()
        {
            var staggerObj = ArcadeUtilities.FindDeepChild(transform, "Stagger");
            staggerObj.GetComponent<Animator>().SetBool("isStop", true);
        }

        public void ResetStagger()
        {
            var staggerObj = ArcadeUtilities.FindDeepChild(transform, "Stagger");
            staggerObj.GetComponent<Animator>().SetBool("isStop", false);
            staggerObj.GetComponent<Animator>().Play("Default");
        }

        /// <summary>
        /// Re-enables the Animator that StopMove disables, so a new Run can animate again after a
        /// stop.
        /// </summary>
        public void MoveRight()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().enabled = true;
            horseObj.GetComponent<Animator>().Play("MoveRight");
        }


        private void MoveLeft()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("MoveLeft");
            PauseStagger();
        }

        private void MoveCorner1()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner1");
        }

        private void MoveCorner2()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner2");
        }

        private void MoveCorner3()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner3");
        }

        private void MoveCorner4()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner4");
        }

        private void MoveCorner5()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner5");
        }

        private void MoveCorner6()
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().Play("Corner6");
        }

        /// <summary>
        /// Sets anchoredPosition directly and plays "End". It does not stop Run or its tweens
        /// itself.
        /// </summary>
        public void InstantResult(Vector2 endPos)
        {
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            gameObject.GetComponent<RectTransform>().anchoredPosition = endPos;
            horseObj.GetComponent<Animator>().Play("End");
        }

        /// <summary>
        /// Stops the coroutine first so no new leg starts, then cancels every stored tween id. It
        /// disables the horse Animator and freezes the stagger at its current frame.
        /// </summary>
        public void StopMove()
        {
            StopCoroutine("Run");
            for (var i = 0; i < ltSpeed.Length; i++) LeanTween.cancel(ltSpeed[i]);
            var horseObj = ArcadeUtilities.FindDeepChild(transform, "Horse");
            horseObj.GetComponent<Animator>().enabled = false;
            PauseStagger();
        }

        /// <summary>
        /// Stops the coroutine, restores the position captured in Awake, and clears the stagger
        /// stop flag. Tween cancelling is left to StopMove.
        /// </summary>
        public void Reset()
        {
            StopCoroutine("Run");
            gameObject.transform.localPosition = defaultPos;
            ResetStagger();
        }
    }
}
