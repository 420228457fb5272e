/*
 * Drives a battle fighter's animator and reports animation milestones back to the battle view
 * manager. The base class plays the named animator states for attacking, being hurt, losing and
 * winning. The two subclasses add their own sound effect for each action, using the audio manager
 * found at Awake. The protected On methods pass the character itself to the battle manager, so the
 * manager knows which fighter reached that point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public abstract class BattleCharacter : MonoBehaviour
    {
        [Header("Properties")]
        public Image image;
        public MonkeyKingBattleViewManager battleManager;
        protected MonkeyKingAudioManager audioManager;
        [SerializeField] Animator animator;

        public bool isGoingToWin { get; set; }

        private void Awake()
        {
            // The audio manager is looked up once here. The subclasses' sound calls depend on one
            // being in the scene at Awake.
            this.audioManager = GameObject.FindObjectOfType<MonkeyKingAudioManager>();
        }

        public virtual void Attack()
        {
            this.animator.Play("Skill");

        }

        public virtual void Hurt()
        {
            // Layer -1 with normalized time 0 restarts Hurt from its first frame even if it is
            // already playing, so each hit replays it.
            this.animator.Play("Hurt", -1, 0f);
        }

        public virtual void Defeated()
        {
            this.animator.Play("Lose");
        }

        /// <summary>
        /// This function would be call in the last frame of "Attack".
        /// </summary>
        protected void OnAttackOver()
        {
            battleManager.OnAttackOver(this);
        }

        /// <summary>
        /// This function would be call in "hurt" animation between 1st and 2nd frame.
        /// </summary>
        protected void OnAttackHit()
        {
            battleManager.OnAttackHit(this);
        }

        protected void OnDefeated()
        {
            // Tells the battle manager that this character's defeat has finished, naming this
            // character.
            battleManager.OnBattleOver(this);
        }

        public virtual void WinningCry()
        {
            Debug.Log(this.name + " Hahahaha");
            this.animator.Play("Win");
        }
    }

    public class BattleCharacterErLangShen : BattleCharacter
    {
        /// <summary>
        /// Each override runs the base animation first and then plays this character's clip on the
        /// default effect source. The dragon subclass below does the same with its own clips.
        /// </summary>
        public override void Attack()
        {
            base.Attack();
            this.audioManager.PlaySfx(this.audioManager.clip.erlang_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            this.audioManager.PlaySfx(this.audioManager.clip.erlang_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();
            this.audioManager.PlaySfx(this.audioManager.clip.erlang_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            this.audioManager.PlaySfx(this.audioManager.clip.erlang_Win);
        }
    }

    public class BattleCharacterDragonKing : BattleCharacter
    {
        public override void Attack()
        {
            base.Attack();
            this.audioManager.PlaySfx(this.audioManager.clip.dragon_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            this.audioManager.PlaySfx(this.audioManager.clip.dragon_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();
            this.audioManager.PlaySfx(this.audioManager.clip.dragon_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            this.audioManager.PlaySfx(this.audioManager.clip.dragon_Win);
        }
    }
}
