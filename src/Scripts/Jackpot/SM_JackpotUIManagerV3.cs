/*
 * Adds a locale-specific winner button sprite and moves the maximize button using aspect ratios
 * rounded to two decimals, so that values such as 1.7778 and 1.7777 compare equal.
 */
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class SM_JackpotUIManagerV3 : SM_JackpotUIManagerV2 {
    
    [SerializeField] protected tk2dSprite winnerButton;

    public override void ChangeLanguage(LanguageData manager)
    {
        base.ChangeLanguage(manager);

        // CN locale gets its own sprite, and every other locale uses the default one.
        if (winnerButton != null)
        {
            switch (manager.localeCode)
            {
                case LocaleCode.CN:
                    winnerButton.SetSprite("winnerButton_CN");
                    break;
                default:
                    winnerButton.SetSprite("winnerButton");
                    break;
            }
        }   
    }

    protected override void JackpotScale()
    {
        float rawAspect = Camera.main.aspect;
        // Both sides of each comparison are rounded. For example, a 16:9 screen at 1.7778 rounds
        // to 1.78 and meets the 1.78 threshold, while 4:3 rounds to 1.33 and takes the last
        // branch.
        float currentAspect = RoundUpRatio(rawAspect);

        if (currentAspect >= RoundUpRatio(1.7777f))
        {
            maximizeButton.transform.localPosition = new Vector3(0.97f, 1.04f, -3f); 
        }
        else if (currentAspect >= RoundUpRatio(1.6f))
        {
            maximizeButton.transform.localPosition = new Vector3(0.910f, 1.04f, -3f); 
        }
        else if (currentAspect >= RoundUpRatio(1.5f))
        {
            maximizeButton.transform.localPosition = new Vector3(0.85f, 1.04f, -3f);
        }
        else
        {
            maximizeButton.transform.localPosition = new Vector3(0.77f, 1.04f, -3f);
        }
    }

    /// <summary>
    /// Rounds to the nearest hundredth, not upward: 1.33333 becomes 1.33 and 1.7777 becomes 1.78.
    /// </summary>
    protected float RoundUpRatio(float ratio)
    {
        // Round up everything as hot fix to handle weird aspect ratios like 4:3 as 1.33333...
        return Mathf.Round(ratio * 100.0f) / 100.0f;
    }
}
