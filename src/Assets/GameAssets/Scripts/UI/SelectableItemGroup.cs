using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    // constantly generation options, and it can be triggered with alert, or dropdown!
    public class SelectableItemGroup : MonoBehaviour
    {
        #region INNER OBJECTS!

        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private SelectableEventReactor blocker;

        [SerializeField]
        private SelectableEventReactor selectable;

        [SerializeField]
        private LayoutGroup itemHolder;

        #endregion

        #region TEMPLATES!

        [SerializeField]
        private SelectableItem itemPrefab;

        [SerializeField]
        private SelectableItem[] multiplePrefabs;
        #endregion

        #region PROPERTIES MANAGEMENT/COMMNIUCATION!

        [SerializeField]
        private string itemTextPropertiesKey;

        [SerializeField]
        private string itemSpritePropertiesKey;

        #endregion

        #region Setups CLASSES FOR GIVING PARAMETERS FOR GENERATING PURPOSE!

        public class ItemSetupProperties
        {
            public string text;
            public Sprite sprite;

            public ItemSetupProperties(string text, Sprite sprite)
            {
                this.text = text;
                this.sprite = sprite;
            }

            public ItemSetupProperties(string text)
            {
                this.text = text;
            }

            public ItemSetupProperties(Sprite sprite)
            {
                this.sprite = sprite;
            }
        }

        #endregion

        #region INNTERNAL USAGE CALLBACKS!

        private Action<int> onItemSelected;

        #endregion

        #region INNER VARIABLES!

        // since there are various actions for blocking removal and etc. , there is a some kind of special scenario about dropdowns!
        private bool disabled;

        #endregion

        #region PUBLIC API!

        public void Setup(Action<int> onItemSelected)
        {
            this.onItemSelected = onItemSelected;

            selectable.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnGroupClicked);
            blocker.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnBlockerClicked);
        }

        public void SetupOptions(List<ItemSetupProperties> setupPropertieses)
        {
            for (int i = 0; i < itemHolder.transform.childCount; i++)
            {
                Destroy(itemHolder.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < setupPropertieses.Count; i++)
            {
                GenerateItem(setupPropertieses[i], i);
            }

            //NOTE: WE ARE SETTING ACTIVE AFTER ADDING SINCE IT WILL BATCH THE CONTENT SIZE FITTER UPDATE INTO ONCE! IN MOST OF CASES IT 
            // PERFORMANCES AN UNESSESCARRY UPDATE, FOR DELAYED PART, IN SOME CASES THE RECT IS NOT SUITABLE IF WE SETUP THE 
            // OPTIONS IN DELAYED OR IN WRONG QUERY! 
            itemHolder.gameObject.SetActive(false);
        }

        public void AttemptHide()
        {
            if (!disabled)
            {
                HideGroup();
            }
        }

        public Selectable GetSelectable()
        {
            return selectable;
        }
        #endregion

        #region INTERNAL PRIVATE FUNCTIONS!

        private void GenerateItem(ItemSetupProperties setupProperties, int index)
        {
            SelectableItem prefab = itemPrefab;

            if (multiplePrefabs != null && multiplePrefabs.Length != 0)
            {
                prefab = multiplePrefabs[index % multiplePrefabs.Length];
            }

            SelectableItem selectableItem = GameObject.Instantiate(prefab).GetComponent<SelectableItem>();

            if (!string.IsNullOrEmpty(setupProperties.text))
            {
                selectableItem.SetProperties(itemTextPropertiesKey, setupProperties.text);
            }
            else
            {
                selectableItem.SetPropertiesActive(itemTextPropertiesKey, false);
            }

            if (setupProperties.sprite != null)
            {
                selectableItem.SetProperties(itemSpritePropertiesKey, setupProperties.sprite);
            }
            else
            {
                selectableItem.SetPropertiesActive(itemSpritePropertiesKey, false);
            }

            selectableItem.transform.SetParent(itemHolder.transform);
            selectableItem.transform.localPosition = Vector3.zero;
            selectableItem.transform.localScale = Vector3.one;

            selectableItem.gameObject.SetActive(true);

            // we are passing index as id for simplicity of using this class, unless we don't need it, we could pass whatever we want if we need something else
            selectableItem.Setup(index, OnItemClicked);
        }

        private void OnGroupClicked(SelectableEventReactor param, object[] parameters)
        {
            //NOTE: WE ARE SETTING ACTIVE AFTER ADDING SINCE IT WILL BATCH THE CONTENT SIZE FITTER UPDATE INTO ONCE! IN MOST OF CASES IT 
            // PERFORMANCES AN UNESSESCARRY UPDATE, FOR DELAYED PART, IN SOME CASES THE RECT IS NOT SUITABLE IF WE SETUP THE 
            // OPTIONS IN DELAYED OR IN WRONG QUERY!
            itemHolder.gameObject.SetActive(true);
            transitionHandler.Show(ShowCompleted);
            blocker.gameObject.SetActive(true);
        }

        // now, we couldn't close group even there is any input? , yes it is true, since it is legacy UI, it would be new stage of production! ;)
        private void ShowCompleted()
        {
            disabled = false;
        }

        private void OnItemClicked(int id)
        {
            if (disabled)
            {
                return;
            }

            onItemSelected(id);
            HideGroup();
        }

        private void OnBlockerClicked(SelectableEventReactor param, object[] parameters)
        {
            transitionHandler.Hide();
            HideGroup();
        }

        private void HideGroup()
        {
            transitionHandler.Hide(HideCompleted);
            blocker.gameObject.SetActive(false);
            disabled = true;
        }

        private void HideCompleted()
        {
            disabled = false;

            itemHolder.gameObject.SetActive(false);
        }
        #endregion
    }
}
