/*
 * Places the top UI bar according to the screen's aspect ratio and sets up a full-screen
 * transparent mask whose press clears pop-ups. Start checks the jackpot, prepares the mask,
 * registers with the language manager and caches the game audio manager. It does not call the base
 * Start.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;

public class SM_TopUIBarManagerV2 : SM_TopUIBarManager
{
    protected override void Start()
    {
        CheckTotalJackpot();
        InitializeTransparentMask();
        ValbeTia.Utils.LanguageManager.Register(this);
        audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
    }

    protected override void Resize()
    {
        float aspect = Camera.main.aspect;

        // Thresholds are tested from widest down and the first match wins. For example, 16:9
        // (about 1.78) gives scale 1.16, 16:10 (1.6) gives 1.08, 3:2 (1.5) gives 1, and 4:3 (about
        // 1.33) falls through to the stretched 0.9 by 1.1.
        if(aspect >= 1.7) {
			gameObject.transform.position   = new Vector3(0f, 1.038f, -3f);
			gameObject.transform.localScale = new Vector3(1.16f, 1.16f, 1f);
		}
		else if(aspect >= 1.67) {
			gameObject.transform.localScale = new Vector3(0.93f, 0.93f, 1f);
            gameObject.transform.position   = new Vector3(0f, 1.038f, -3f);
		}
		else if(aspect >= 1.59) {
			gameObject.transform.localScale = new Vector3(1.08f, 1.08f, 1f);
            gameObject.transform.position   = new Vector3(0f, 1.038f, -3f);
		}
		else if(aspect >= 1.5) {
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            gameObject.transform.position   = new Vector3(0f, 1.038f, -3f);
		}
		else {
			gameObject.transform.localScale = new Vector3(0.9f, 1.1f, 1f);
            gameObject.transform.position   = new Vector3(0f, 1.038f, -3f);
		}
    }


    public override void InitializeTransparentMask()
    {
        if (!goTransparentMask)
        {
            // This is whichever SM_TopUIBarManager Unity finds first, and subclasses count.
            GameObject lobbyBtn = FindObjectOfType<SM_TopUIBarManager>().gameObject;
            // An existing mask instance in the scene is reused, and one is loaded from Resources
            // only when none is found.
            goTransparentMask = GameObject.Find("TransparentMaskV2(Clone)");
            if(goTransparentMask == null) {
                goTransparentMask = Instantiate(Resources.Load("TransparentMask")) as GameObject;
            }
            goTransparentMask.GetComponent<tk2dUIItem>().sendMessageTarget = lobbyBtn;
            goTransparentMask.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = "ClearAllPopUp";
        }
        // The mask always ends up hidden, even when it was already set up.
        goTransparentMask.SetActive(false);
    }
}
