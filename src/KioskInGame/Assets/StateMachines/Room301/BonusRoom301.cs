/*
 * A clickable livestock icon in the Room 301 bonus. A click sends the icon's world position to the
 * manager's MoveTornado. Touching a trigger tagged "Collider" enlarges the icon and flags it as
 * being sucked until the touch ends. Start picks a random sprite. DimAndShowResult greys the icon
 * and shows its amount. Reset restores scale, colour and flags and cancels tweens. Once isGone is
 * true, trigger events leave scale and flags unchanged.
 */
using UnityEngine;

public class BonusRoom301 : MonoBehaviour
{
    private string[] iconID = new string[5] { "201", "202", "203", "204", "205" };

    private int randomNo;

    private Vector3 defaultScale;

    [SerializeField]
    private bool isBeingSuck;

    [SerializeField]
    public bool isGone;   

    [SerializeField]
    private SM_Room301BonusManager room301BonusGameObject;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so re-enabling never adds the handler twice.
        GetComponent<tk2dUIItem>().OnClick += OnClickingLivestock;
    }

    void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= OnClickingLivestock;
    }

    void OnClickingLivestock()
    {
        room301BonusGameObject.MoveTornado(gameObject.transform.position);
    }

    private void Awake()
    {
        defaultScale = transform.localScale;
    }

    public void Reset()
    {
        isGone = false;
        isBeingSuck = false;
        transform.localScale = defaultScale;
        DimAndShowResult(reset: true);
        
        LeanTween.cancel(gameObject);
    }

    public void DimAndShowResult(int amount = 0, bool reset = false)
    {
        // The text must be a sibling named amountTxt under the same parent. If it is missing, Find
        // returns null and the GetComponent call fails.
        EasyFontTextMesh amountTxt = transform.parent.Find("amountTxt").GetComponent<EasyFontTextMesh>();        
        if (!reset && !isGone)
        {          
            amountTxt.gameObject.SetActive(true);
            amountTxt.Text = amount.ToString();
            gameObject.GetComponent<tk2dSprite>().color = new Color(.5f, .5f, .5f);
        }
        else
        {            
            amountTxt.gameObject.SetActive(false);
            gameObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f);
        }       
    }

    // Start is called before the first frame update
    void Start()
    {
        RandomSprite();
    }
      
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Collider")
        {
            if (!isGone)
            {
                // Scales from the current size, while exit restores defaultScale exactly instead
                // of dividing.
                gameObject.transform.localScale = gameObject.transform.localScale * 1.2f;
                isBeingSuck = true;
            }
        }
    }

    public bool IsBeingSucked()
    {
        return isBeingSuck;
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Collider")
        {
            if (!isGone)
            {
                gameObject.transform.localScale = defaultScale;
                isBeingSuck = false;
            }
        }
    }

    void RandomSprite()
    {
        // The integer Range excludes the upper bound, so this yields 0–4 and can reach all five
        // IDs.
        randomNo = Random.Range(0, iconID.Length);
        transform.GetComponent<tk2dSprite>().SetSprite(iconID[randomNo]);
    }
}
