/*
 * Switches the scene backdrop to a numbered stage. CheckBackground hides every entry of bg, shows
 * the one at index i-1, and arranges the taco map, crocodile overlay, music and a delayed title
 * intro around that choice. The water flag links the two fades: ChangeBackground fades the water
 * and logo layers in and sets it, and the next CheckBackground fades them out once and clears it.
 * All tweens and delayed calls are tied to this GameObject, so the cancel at the start of each
 * switch drops anything still queued by an earlier one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4{
public class Fish_BackgroundBehavior : MonoBehaviour
{
	public GameObject[] bg;
	public GameObject waterBg;
	public GameObject firstBg;
	public GameObject logoBg;
	public GameObject tacoBg;
	public GameObject dimBg;
	public GameObject dimBg2;
	public GameObject crocodileBg;
	public GameObject[] bonusBg;
	public GameObject[] titleObj;
	
	public float bgTransitionTime=.1f;
	/// <summary>
	/// True while the water and logo overlays are shown. It starts true, so the first switch fades
	/// them out.
	/// </summary>
	bool water=true;


	public void CheckBackground(int i, float time)
	{
		// Negative stage numbers are ignored, and the current background and music stay as they
		// are.
		if(i<0)
		{
			return;
		}
		else
		{
			// Values above 100 map to the same stage, so 103 acts like 3. The result must still be
			// between 1 and bg.Length, or bg[i-1] throws.
			if(i>100)
				i-=100;
			// Cancelling first removes delayed calls queued by a previous switch, such as a
			// pending showTitle for an old stage.
			LeanTween.cancel(this.gameObject);
			foreach ( var item in bg)
			{
				item.SetActive(false);
			}
			bg[i-1].SetActive(true);
			firstBg.SetActive(false);
			if(water)
			{
				water=false;
				waterBg.SetActive(true);
				LeanTween.value(this.gameObject,1f,0, 0.5f).setOnUpdate((float t) => 
				{
					waterBg.GetComponent<RawImage>().color = new Color(1f,1f,1f, t);
					logoBg.GetComponent<Image>().color = new Color(1f,1f,1f, t);
				}).setOnComplete(() => 
				{ 
					waterBg.SetActive(false);
				});
			}

			if(i == 3)
			{
				tacoBg.GetComponent<TacoMapController>().ShowMap();
			}
			else
			{
				tacoBg.GetComponent<TacoMapController>().HideMap();
			}
			
			// Stage 4 freezes its background animator at speed 0 and sets it back to 1 once the
			// delay has passed.
			if(i==4)
			{
				if(bg[i-1].GetComponent<Animator>() != null)
				{
					bg[i-1].GetComponent<Animator>().speed = 0;
				}
				LeanTween.delayedCall(this.gameObject, time, ()=>{
					if(bg[i-1].GetComponent<Animator>() != null)
					{
						bg[i-1].GetComponent<Animator>().speed = 1;
					}
				});
			}
			if(crocodileBg != null)
			{
			crocodileBg.SetActive(false);
				if(i==5)
				{
					crocodileBg.SetActive(true);
					crocodileBg.GetComponent<Animator>().Play("stop");
					LeanTween.delayedCall(this.gameObject, time, ()=>{
						crocodileBg.GetComponent<Animator>().Play("start");
					});
					
				}
			}
			
			FishMusicController musicController = FindObjectOfType<FishMusicController>();
			if(musicController!=null)
			{
					musicController.SetBgm(i-1);
			}

			// Stages 1, 3, 4, 5 and 6 get a title intro. With a positive time, the title and boss
			// music wait for the delay; otherwise the play animation and boss music start at once.
			// Stage 2 gets none of this.
			if(i == 1 || i == 3 || i == 4 || i == 5 || i == 6)
			{
				int j = i;
				Debug.Log(time);
			if(time>0)
			{
				LeanTween.delayedCall(this.gameObject, time, ()=>{
					showTitle(j);

					FindObjectOfType<FishMusicController>();
					if(musicController!=null)
					{
						musicController.PlayBossBgm();
					}
				});
			}
			else{
				if(i == 1 || i == 2 || i == 6)
				{
					bg[i-1].GetComponent<Animator>().Play("play");
				}
				Debug.Log("Boss BGM");
				if(musicController!=null)
				{
					musicController.PlayBossBgm();
				}
			}

			}
		
		}
	}
	/// <summary>
	/// Stages 1, 2 and 6 also start their background's play animation. titleObj needs an entry at
	/// i-1 for every stage passed here.
	/// </summary>
	public void showTitle(int i)
	{
		if(i == 1 || i == 2 || i == 6)
		{
			bg[i-1].GetComponent<Animator>().Play("play");
		}
		titleObj[i-1].GetComponent<Animator>().Play("start");
	}
	/// <summary>
	/// Uses a 300-second delay before the title and boss music, unless a later switch cancels it
	/// first.
	/// </summary>
	public void CheckBackground(int i)
	{
		CheckBackground(i, 300f);
	}

	/// <summary>
	/// Fades the water and logo overlays from transparent to opaque over 0.5 seconds. It also sets
	/// water again, so the next CheckBackground fades them back out.
	/// </summary>
	public void ChangeBackground()
	{
		 water=true;
		waterBg.SetActive(true);
		LeanTween.value(this.gameObject,0,1f, 0.5f).setOnUpdate((float t) => 
		{
			waterBg.GetComponent<RawImage>().color = new Color(1f,1f,1f, t);
			logoBg.GetComponent<Image>().color = new Color(1f,1f,1f, t);
		});

		if(dimBg2!=null)
		{
			dimBg2.SetActive(false);
		}

	}

}
}
