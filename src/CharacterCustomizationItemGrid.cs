/*
 * Pages a list of customization items across a pooled set of grid cells and tracks which cell
 * shows the equipped variant. LoadItems filters the list by availability, then has to run layout
 * sizing, page counting, page toggle setup and page loading in that order, because each step reads
 * values set by the one before. Clicking a variant equips it, and clicking a piece either equips
 * its single usable variant or opens the piece's variants as a new list. LoadCachedItemDataList
 * goes back by invoking the callback the caller passed in. Cells and page toggles are created as
 * needed and kept afterwards, and surplus ones are hidden.
 */
using LB_Utility.Maths;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.UI.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    public class CharacterCustomizationItemGrid : MonoBehaviour
    {
        #region Fields & Properties

        [SerializeField] private GridLayoutGroup m_grid = null;
        [SerializeField] private CharacterCustomizationGridItem p_gridItem = null;

        /// <summary>
        /// Pool of cell views; serialized entries need InitializeGridItems, while cells created
        /// later get their click listener when they are made.
        /// </summary>
        [SerializeField] private CharacterCustomizationGridItem[] m_arGridItems = null;

        [Space]
        [SerializeField] private ToggleGroup m_pageToggleGroup = null;
        [SerializeField] private Toggle p_pageToggle = null;

        [Space]
        [SerializeField] private GameObject m_goBtnSwitchPageLeft = null;
        [SerializeField] private GameObject m_goBtnSwitchPageRight = null;

        /// <summary>
        /// Callback supplied by the caller that reloads the outer item list; it is reused when a
        /// variant list is opened and invoked when going back.
        /// </summary>
        private Action m_showItemDataListAction = null;

        private CharacterCustomizationContext m_eContext = default;
        private BodyType m_eBodyType = default;

        private CharacterCustomizationItemVariant_SO m_equippedItemVariantSO = null;

        private ICharacterCustomizationGridItem[] m_arItemDatas = null;

        /// <summary>
        /// Columns (x) and rows (y) of one page, kept so that an opened variant list uses the same
        /// layout.
        /// </summary>
        private Vector2Int m_v2IGridCells = Vector2Int.zero;

        private int m_iGridItemsPerPage = 0;
        private int m_iGridPages = 0;

        private int m_iCurrentGridPage = 0;

        /// <summary>
        /// Index in the cell pool of the highlighted equipped cell, or -1 when no cell on the
        /// current page is equipped.
        /// </summary>
        private int m_iCurrentEquippedSlot = -1;

        /// <summary>
        /// Piece whose variants are currently listed; null while the outer item list is shown.
        /// </summary>
        private CharacterCustomizationItemPiece_SO m_openedVariantDataSO = null;
        internal bool bHasOpenVariantDataSO => this.m_openedVariantDataSO != null;
        internal int iCurrentGridPage => this.m_iCurrentGridPage;

        internal event ItemVariantSelectedEvent OnItemVariantSelected = null;
        internal event PageChangedEvent OnPageChanged = null;

        #endregion Fields & Properties

        #region MonoBehaviour

        /// <summary>
        /// Drops references and event subscribers, then frees every cell's icon handle.
        /// </summary>
        private void OnDestroy()
        {
            this.m_arItemDatas = null;
            this.m_showItemDataListAction = null;

            this.OnItemVariantSelected = null;
            this.OnPageChanged = null;

            this.ReleaseHandlesOfItems();
        }

        private void ReleaseHandlesOfItems()
        {
            foreach (CharacterCustomizationGridItem gridItem in this.m_arGridItems)
                gridItem.ReleaseHandle();
        }

        #endregion MonoBehaviour

        #region Item Loading

        public void InitializeGridItems()
        {
            for (int i = 0; i < this.m_arGridItems.Length; i++)
            {
                // The loop variable is copied so that each listener captures its own index instead
                // of the final value of i.
                int iIndex = i;
                this.m_arGridItems[i].Button.onClick.AddListener(() => { this.OnGridItemButtonClicked(iIndex); });
            }
        }

        private void OnGridItemButtonClicked(int _iIndex)
        {
            CharacterCustomizationGridItem gridItem = this.m_arGridItems[_iIndex];

            if (gridItem.ItemData == null)
                return;

            // Variant cells equip directly and report the variant.
            if (gridItem.ItemData.bIsVariant) //user clicked on a variant instead of piece
            {
                this.SetEquippedGridItem(_iIndex);
                this.m_equippedItemVariantSO = gridItem.ItemData as CharacterCustomizationItemVariant_SO;
                this.OnItemVariantSelected?.Invoke(this.m_equippedItemVariantSO);
                return;
            }

            //user clicked on a piece

            CharacterCustomizationItemPiece_SO itemPieceSO = gridItem.ItemData as CharacterCustomizationItemPiece_SO;

            // A piece with two or more variants usable in the current context opens them as a new
            // list starting at page 0; otherwise its first available variant is equipped right
            // away.
            if (itemPieceSO.bHasAtLeastTwoAvailableItemVariants(this.m_eContext))
            {
                this.m_openedVariantDataSO = itemPieceSO;

                this.LoadItems(this.m_openedVariantDataSO.arICharacterCustomizationGridItems, this.m_v2IGridCells,
                    this.m_equippedItemVariantSO, this.m_eContext, this.m_eBodyType, this.m_showItemDataListAction, 0);
            }
            else
            {
                this.SetEquippedGridItem(_iIndex);

                this.m_equippedItemVariantSO = itemPieceSO.GetFirstAvailableItemVariant(this.m_eContext);
                this.OnItemVariantSelected?.Invoke(this.m_equippedItemVariantSO);
            }
        }

        /// <summary>
        /// Removes the highlight from the previous equipped cell, if there is one, before
        /// highlighting the new cell.
        /// </summary>
        private void SetEquippedGridItem(int _iIndex)
        {
            if (this.m_iCurrentEquippedSlot >= 0)
                this.m_arGridItems[this.m_iCurrentEquippedSlot].EnableHighlight(false);

            this.m_iCurrentEquippedSlot = _iIndex;
            this.m_arGridItems[this.m_iCurrentEquippedSlot].EnableHighlight(true);
        }

        /// <summary>
        /// Stores all context first, because the click handlers and LoadGrid read these fields
        /// later.
        /// </summary>
        internal void LoadItems(ICharacterCustomizationGridItem[] _arItemDatas, Vector2Int _v2IGridCells,
            CharacterCustomizationItemVariant_SO _equippedItemVariantSO, CharacterCustomizationContext _eContext,
            BodyType _eBodyType, Action _showItemDataListAction, int _iLoadPage)
        {
            this.m_showItemDataListAction = _showItemDataListAction;

            this.m_eContext = _eContext;
            this.m_eBodyType = _eBodyType;
            this.m_equippedItemVariantSO = _equippedItemVariantSO;

            // Only items available in the given context are listed, so page counts and indices
            // refer to the filtered array.
            this.m_arItemDatas = _arItemDatas.Where(x => x.bIsAvailable(_eContext)).ToArray();

            this.m_v2IGridCells = _v2IGridCells;

            this.UpdateGridLayout(_v2IGridCells);

            this.CalculatePageCount();
            this.UpdatePageToggles();
            this.SetCurrentGridPage(_iLoadPage, true);
        }

        internal void LoadCachedItemDataList()
        {
            this.m_openedVariantDataSO = null;

            this.m_showItemDataListAction?.Invoke();
        }

        /// <summary>
        /// Sets the column count and stretches cells to fill the grid rect; for example, a 400x300
        /// rect with 4x3 cells gets 100x100 cells.
        /// </summary>
        private void UpdateGridLayout(Vector2Int _v2IGridCells)
        {
            this.m_grid.constraintCount = _v2IGridCells.x;

            this.m_iGridItemsPerPage = _v2IGridCells.x * _v2IGridCells.y;

            RectTransform rectTransform = this.m_grid.transform as RectTransform;

            this.m_grid.cellSize = new Vector2(rectTransform.sizeDelta.x / _v2IGridCells.x,
                rectTransform.sizeDelta.y / _v2IGridCells.y);

            // The pool only grows: when a page needs more cells than exist, new cells are
            // instantiated and given click listeners and names suffixed with their index. Surplus
            // cells are hidden later by LoadGrid.
            if (this.m_iGridItemsPerPage >= this.m_arGridItems.Length)
            {
                int iItemCount = this.m_arGridItems.Length;
                Array.Resize(ref this.m_arGridItems, this.m_iGridItemsPerPage);

                for (int i = iItemCount; i < this.m_iGridItemsPerPage; i++)
                {
                    CharacterCustomizationGridItem gridItem = Instantiate(this.p_gridItem, this.m_grid.transform);
                    int iIndex = i;
                    gridItem.Button.onClick.AddListener(() => { this.OnGridItemButtonClicked(iIndex); });
                    this.m_arGridItems[i] = gridItem;
                    gridItem.name += string.Format("_{0}", i);
                }
            }
        }

        #endregion Item Loading

        #region Pages

        /// <summary>
        /// Page count is rounded up, so 10 items at 4 per page make 3 pages and an empty list makes
        /// 0 pages. The arrow buttons appear only when there is more than one page.
        /// </summary>
        private void CalculatePageCount()
        {
            int iItemCount = this.m_arItemDatas.Length;

            this.m_iGridPages = Mathf.CeilToInt((float)iItemCount / this.m_iGridItemsPerPage);

            this.m_goBtnSwitchPageLeft.SetActive(this.m_iGridPages > 1);
            this.m_goBtnSwitchPageRight.SetActive(this.m_iGridPages > 1);
        }

        /// <summary>
        /// Unless forced, selecting the current page does nothing. OnPageChanged is raised before
        /// the cells are refilled.
        /// </summary>
        private void SetCurrentGridPage(int _iPage, bool _bForceLoad = false)
        {
            if (this.m_iCurrentGridPage == _iPage && !_bForceLoad)
                return;

            this.m_iCurrentGridPage = _iPage;

            this.OnPageChanged?.Invoke(this.m_iCurrentGridPage, this.bHasOpenVariantDataSO);

            // The first item of a page is page times items per page; page 2 with 4 per page starts
            // at item 8.
            this.LoadGrid(this.m_iGridItemsPerPage * this.m_iCurrentGridPage);
        }

        /// <summary>
        /// Toggles matter only when there are several pages; they are set without notifying so that
        /// OnPageToggleValueChanged does not reload the page again.
        /// </summary>
        internal void TryUpdateActiveToggle()
        {
            if (this.m_iGridPages > 1 && !this.m_liPageToggles[this.m_iCurrentGridPage].isOn)
            {
                this.m_liPageToggles[this.m_iCurrentGridPage].SetIsOnWithoutNotify(true);
            }
        }

        /// <summary>
        /// MathHelper moves the page index by the given direction within the page count; the toggle
        /// is then synced to the new page and the page sound plays.
        /// </summary>
        internal void ChangeGridPage(int _iDirection)
        {
            int iPage = this.m_iCurrentGridPage;

            MathHelper.ModifyZeroBasedIndex(ref iPage, _iDirection, this.m_iGridPages);

            this.SetCurrentGridPage(iPage);

            this.TryUpdateActiveToggle();

            UIManager.PlaySwitchPageSFX();
        }

        /// <summary>
        /// Fills every pooled cell from the start index. A cell shows data only if it lies within
        /// one page and an item exists for it; e.g. 10 items, 4 per page, page 2: cells 0 and 1
        /// show items 8 and 9, and cells 2 and 3 are hidden. Pool cells beyond one page are always
        /// hidden.
        /// </summary>
        private void LoadGrid(int _iItemStartIndex)
        {
            int iItemIndex = _iItemStartIndex;

            // The equipped slot is found again for each page, because the equipped item may lie on
            // another page.
            this.m_iCurrentEquippedSlot = -1;

            for (int i = 0; i < this.m_arGridItems.Length; i++)
            {
                CharacterCustomizationGridItem gridItem = this.m_arGridItems[i];
                bool bHasData = i < this.m_iGridItemsPerPage && this.m_arItemDatas.Length > iItemIndex;

                if (bHasData)
                {
                    ICharacterCustomizationGridItem IGridItem = this.m_arItemDatas[iItemIndex];

                    gridItem.SetData(IGridItem, this.m_eBodyType);

                    bool bIsEquipped;

                    // A variant is equipped if it is the equipped variant; a piece counts as
                    // equipped if it contains that variant.
                    if (IGridItem.bIsVariant)
                        bIsEquipped = IGridItem.Equals(this.m_equippedItemVariantSO);
                    else
                        bIsEquipped = (IGridItem as CharacterCustomizationItemPiece_SO).bContainsVariant(
                            this.m_equippedItemVariantSO);

                    gridItem.EnableHighlight(bIsEquipped);

                    if (bIsEquipped)
                        this.m_iCurrentEquippedSlot = i;
                }

                gridItem.gameObject.SetActive(bHasData);

                iItemIndex++;
            }
        }

        /// <summary>
        /// Walks the larger of needed and existing toggles, creating any that are missing and
        /// hiding those past the page count. Only the very first toggle ever created starts
        /// switched on.
        /// </summary>
        private void UpdatePageToggles()
        {
            int iTogglesNeeded = Mathf.Max(this.m_iGridPages, this.m_liPageToggles.Count);

            for (int i = 0; i < iTogglesNeeded; i++)
            {
                Toggle pageToggle;

                if (i >= this.m_liPageToggles.Count)
                {
                    int iIndex = i;

                    pageToggle = Instantiate(this.p_pageToggle, this.m_pageToggleGroup.transform);
                    pageToggle.group = this.m_pageToggleGroup;
                    pageToggle.onValueChanged.AddListener((bool _bValue) => { this.OnPageToggleValueChanged(iIndex, _bValue); });
                    pageToggle.SetIsOnWithoutNotify(this.m_liPageToggles.Count == 0);
                    this.m_liPageToggles.Add(pageToggle);
                    this.m_pageToggleGroup.RegisterToggle(pageToggle);
                }
                else
                {
                    pageToggle = this.m_liPageToggles[i];
                }

                bool bHasPage = i < this.m_iGridPages;
                pageToggle.gameObject.SetActive(bHasPage);
            }

            // The toggle row is hidden when there is one page or none.
            this.m_pageToggleGroup.gameObject.SetActive(this.m_iGridPages > 1);
        }

        private void OnPageToggleValueChanged(int _iIndex, bool _bValue)
        {
            // Only the toggle being switched on reacts; the toggle group switching the old toggle
            // off is ignored.
            if (_bValue)
            {
                UIManager.PlaySwitchPageSFX();
                this.SetCurrentGridPage(_iIndex);
            }
        }

        /// <summary>
        /// Pool of page toggles, indexed by page; it grows but never shrinks.
        /// </summary>
        private List<Toggle> m_liPageToggles = new List<Toggle>();

        #endregion Pages

        #region Delegates & Events

        internal delegate void ItemVariantSelectedEvent(CharacterCustomizationItemVariant_SO _itemVariantSO);
        /// <summary>
        /// Reports the new page and whether a piece's variant list is currently open.
        /// </summary>
        internal delegate void PageChangedEvent(int _iPage, bool _bVariantOpen);

        #endregion Delegates & Events
    }
}
