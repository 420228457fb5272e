/*
 * Shows and hides a paytable panel and pages through its content one page at a time. Awake finds
 * the top panel view and hides the paytable through its CanvasGroup. Start wires the back,
 * previous and next buttons, resets to the first page and hides both arrows when there is only one
 * page. The count field is the shared current page index: NextPage and PreviousPage move it, clamp
 * it to the array bounds, set which arrows can be clicked, then activate only that page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
    public class BasePaytableController : MonoBehaviour
    {
        [SerializeField] private Button backButton;
        [SerializeField] private Button previousButton;
        [SerializeField] private Button nextButton;
        [SerializeField] private GameObject paytableObject;
        [SerializeField] private GameObject[] contentPages;
        /// <summary>
        /// Index of the visible page; Start resets it to 0 through CleanUp, whatever the Inspector
        /// holds.
        /// </summary>
        [SerializeField] private int count;

        private BaseTopPanelMainView topPanel;
        
        private void OnEnable()
        {
           
        }

        private void Awake()
        {
            topPanel = FindObjectOfType<BaseTopPanelMainView>();
            // The panel is hidden through its CanvasGroup rather than deactivated, so alpha 0 plus
            // no raycast blocking makes it invisible and unclickable while the object stays
            // active.
            paytableObject.GetComponent<CanvasGroup>().alpha = 0;
            paytableObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            
        }

        private void Start()
        {
            backButton.onClick.AddListener(() =>
            {
                // Back mirrors the top panel's info state: the paytable is shown only if
                // IsInfoPanelShown returns true, and is hidden otherwise.
                ActivePayTable(topPanel.IsInfoPanelShown());
            });
            previousButton.onClick.AddListener(PreviousPage);
            nextButton.onClick.AddListener(NextPage);
            
            CleanUp();
            CheckPages();
        }

        private void BackButtonOnClick()
        {
            ActivePayTable(topPanel.IsInfoPanelShown());
        }

        private void CheckPages()
        {
            if(contentPages.Length==1)
            {
                previousButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(false);
            }

        }
        
        private void NextPage()
        {
            count++;
            previousButton.interactable = true;
            // With 3 pages at count 1, a click makes count 2, which equals Length-1, so count is
            // clamped there and next is disabled.
            if (count >= contentPages.Length-1)
            {
                count = contentPages.Length-1;
                nextButton.interactable = false;
            }
            
            for (int i=0; i < contentPages.Length; i++)
            {
                if (i != count){
                    contentPages[i].SetActive(false);
                }
                else if (i == count)
                {
                    contentPages[i].SetActive(true);
                }
            }
        }
        
        private void PreviousPage()
        {
            count--;
                
            nextButton.interactable = true;
                
            // From count 1 a click gives 0, so previous is disabled; a lower value is raised back
            // to 0.
            if (count <= 0)
            {
                count = 0;
                previousButton.interactable = false;
            }
            
            for (int i=0; i < contentPages.Length; i++)
            {
                if (i != count){
                    contentPages[i].SetActive(false);
                }
                else if (i == count)
                {
                    contentPages[i].SetActive(true);
                }
            }
        }

        private void CleanUp()
        {
        
            count = 0;
            for (int i=0; i < contentPages.Length; i++)
            {
                contentPages[i].SetActive(false);
            }
            
            // Requires at least one page, since index 0 is read directly.
            contentPages[count].SetActive(true);
            nextButton.interactable = true;
            previousButton.interactable = false;
        }
        /// <summary>
        /// Called with no argument, it hides the panel.
        /// </summary>
        public void ActivePayTable(bool isActive = false)
        {
            if (isActive)
            {
                paytableObject.GetComponent<CanvasGroup>().alpha = 1;
                paytableObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                paytableObject.GetComponent<CanvasGroup>().alpha = 0;
                paytableObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }
}
