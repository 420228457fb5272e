/*
 * Lays out the free-spin controls for the screen shape by overriding PlayScale with fixed
 * positions and scales chosen from Camera.main.aspect. The bands are tested from widest down: at
 * least 1.7, 1.67, 1.59, 1.5, and anything narrower. Side panels and background get only a new
 * world x, keeping y and z, while the press and stop buttons get full local positions.
 * ChangeLanguage swaps the stop button sprite to a CN variant for the Chinese locale, then hands
 * the rest of the change to the base class.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
public class SM_FreeSpinControllerManagerRoom700 : ValbeTia.SlotMachine.SM_FreeSpinControllerManagerV2
{
 
    public GameObject freeSpinBackground;
    protected override void PlayScale()
    {
        float aspect = Camera.main.aspect;
       
        // Examples: 16:9 is about 1.78 and takes the first band; 16:10 is 1.6 and takes the 1.59
        // band; 3:2 is 1.5 and takes the 1.5 band; 4:3 is about 1.33 and takes the last. Aspects
        // from 1.67 up to 1.7 hit an empty branch, so nothing is moved.
        if (aspect >= 1.7)
        {
           
            freeSpinLeft.transform.position = new Vector3(-1.412f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);
            freeSpinLeft.transform.localScale =new Vector3(0.3f, 0.3f, 0.3f);

            freeSpinRight.transform.position = new Vector3(1.309f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);

            freeSpinRight.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

            freeSpinPressButton.transform.localPosition = new Vector3(1.56f, -0.88f, -3);
            freeSpinPressButton.transform.localScale = new Vector3(1, 1, 1);
            // In this widest band the background's x moves but its scale is left as it was.
            freeSpinBackground.transform.position = new Vector3(-0.105f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);

            stopSpin.transform.localPosition = new Vector3(1.578f, -0.875f, -3);
        }
        else if (aspect >= 1.67)
        {


        }
        else if (aspect >= 1.59)
        {
            // The left panel's scale is not set in this band; only its x moves.
            freeSpinLeft.transform.position = new Vector3(-1.297f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

            freeSpinRight.transform.position = new Vector3(1.171f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            // The right panel is stretched slightly wider (0.32) than its height scale.
            freeSpinRight.transform.localScale = new Vector3(0.32f, 0.3f, 0.3f);
            freeSpinPressButton.transform.localPosition = new Vector3(1.368f, -0.88f, -3);
            freeSpinPressButton.transform.localScale = new Vector3(1, 1, 1);
            freeSpinBackground.transform.position = new Vector3(-0.189f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            stopSpin.transform.localPosition = new Vector3(1.392f, -0.875f, -3);
        }
        else if (aspect >= 1.5)
        {
            freeSpinLeft.transform.position = new Vector3(-1.191f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

            freeSpinRight.transform.position = new Vector3(1.183f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            freeSpinRight.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            freeSpinPressButton.transform.localPosition = new Vector3(1.319f, -0.88f, -3);
            // From this band down, the press button is narrowed to 0.9 in x and the background
            // shrinks to 0.8.
            freeSpinPressButton.transform.localScale = new Vector3(0.9f, 1, 1);
            freeSpinBackground.transform.position = new Vector3(-0.113f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            stopSpin.transform.localPosition = new Vector3(1.331f, -0.875f, -3);
        }
       else
        {
            freeSpinLeft.transform.position = new Vector3(-1.059f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);
            // The narrowest band squeezes both side panels horizontally to 0.22 to fit the reduced
            // width.
            freeSpinLeft.transform.localScale = new Vector3(0.22f, 0.3f, 0.3f);
            freeSpinRight.transform.position = new Vector3(0.954f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            freeSpinRight.transform.localScale = new Vector3(0.22f, 0.3f, 0.3f);
            freeSpinPressButton.transform.localPosition = new Vector3(1.115f, -0.88f, -3);
            freeSpinPressButton.transform.localScale = new Vector3(0.9f, 1, 1);
            freeSpinBackground.transform.position = new Vector3(-0.096f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            stopSpin.transform.localPosition = new Vector3(1.139f, -0.875f, -3);

        }
    }

    public override void ChangeLanguage(LanguageData data)
    {
        if (data.localeCode == LocaleCode.CN)
        {     
            // Looks up the child named StopButton under stopSpin; the sprite is set before
            // base.ChangeLanguage runs.
            stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");
        }
        else
        {
            stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
        }
        base.ChangeLanguage(data);
    }
    
    }
