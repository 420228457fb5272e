/*
 * On Awake, pushes the inspector's pattern number into every assigned Animator as the "pattern"
 * integer parameter and jumps each to the state named by that number.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class SpecialPathTester : MonoBehaviour
    {
        public int pattern;
        public Animator[] specialAnim;

        private void Awake()
        {
            Play();        
        }

        public void Play()
        {
            for (var i=0; i<specialAnim.Length; i++) 
            {
                specialAnim[i].SetInteger("pattern", pattern);
                // The state name is the number's decimal text, so pattern 3 plays a state called
                // "3".
                specialAnim[i].Play(pattern.ToString());
            }
        }    
    }
}
