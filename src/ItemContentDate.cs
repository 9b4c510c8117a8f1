/*
 * Builds and persists which item ids each content area shows. Items are kept per area in display
 * order and tagged with a show style. RefreshItemContentInfo copies the current areas into a
 * temporary list, fills one id pool per style from TDItemScratchTable minus the ids already shown,
 * and rebuilds every area through HandleComSumInfo. SetElement takes an id of the same style that
 * the area held before if one is left, and otherwise draws a random unused id. The other methods
 * remove, insert or count items and record three ticket states, and several of them mark the data
 * dirty.
 */
using System.Collections.Generic;
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
    /// <summary>
    /// Of these, only MIDDLE is used here, passed as an int to CenterContentMgr.CreatItem2List.
    /// </summary>
    public enum ItemShowType
    {
        SMALL,
        MIDDLE,
        BIG,
    }

    /// <summary>
    /// Values start at 1, so a style's pool sits at index style minus 1 in m_LstShowStyleContent.
    /// ItemDice (15) is the last value and sets how many pools RefreshItemContentInfo builds, so a
    /// style added after it would get no pool.
    /// </summary>
    public enum ItemShowStyle
    {
        ItemBannerBig = 1,
        ItemBannerSmall,
        ItemTicketOne,
        ItemTicketTwo,
        ItemFreeToken,
        ItemLotteryTicket,
        ItemEveryDay,
        ItemSpread,
        ItemGrandTotal,
        ItemLuckySpin,
        ItemAdBig,
        ItemAdShowCD,
        ItemCommon,
        ItemFlopCard,
        ItemDice,
    }

    public class ItemContentDate : DataDirtyHandler
	{
        /// <summary>
        /// States are stored as ints; the Change methods below write and mark dirty only when the
        /// value differs.
        /// </summary>
        public int m_ItemLotteryTicketState = (int)ItemLotteryTicketState.InvalidState;
        public int m_50TicketState = (int)ItemTicketState.InvalidState;
        public int m_100TicketState = (int)ItemTicketState.InvalidState;

        /// <summary>
        /// One list per area, at index area value minus 1, in display order; each entry pairs an
        /// item id with its show style.
        /// </summary>
        public List<List<ItemCotentInfo>> m_LstItemContent = new List<List<ItemCotentInfo>>();          //基本信息

        /// <summary>
        /// Holds the previous refresh's entries per area; HandleAreaInfo removes each entry it
        /// reuses, so an old id is handed out at most once.
        /// </summary>
        private List<List<ItemCotentInfo>> m_TempLstItemContent = new List<List<ItemCotentInfo>>();     //刷新上次数据

        /// <summary>
        /// Fifteen id pools, one per show style, drawn from and shrunk by HandleAreaInfo during a
        /// refresh.
        /// </summary>
        private List<List<int>> m_LstShowStyleContent = new List<List<int>>();                          //按style的分类id

        public void InitWithEmptyData()
        {
            Log.w("ItemContentDate  ItemContentDate  ItemContentDate");
            // Starts from empty areas, so every id is drawn fresh from the style pools.
            ResetItemContentInfo();
        }

        private void InitListItemContent()
        {
            m_LstItemContent.Clear();
            // AreaSumMax is 4, so four area lists are created.
            for (int i = 0; i < (int)ItemAreaType.AreaSumMax; i++)
            {
                m_LstItemContent.Add(new List<ItemCotentInfo>());
            }
        }

        private void InitTempListItemContent()
        {
            m_TempLstItemContent.Clear();
            for (int i = 0; i < (int)ItemAreaType.AreaSumMax; i++)
            {
                m_TempLstItemContent.Add(new List<ItemCotentInfo>());
            }
        }

        public List<List<ItemCotentInfo>> GetListItemContent()
        {
            return m_LstItemContent;
        }

        public List<ItemCotentInfo> GetListItemContent(ItemAreaType itemAreaType)
        {
            // Area values start at 1, so ScratchArea (1) maps to index 0 and LuckySpinArea (4)
            // maps to index 3.
            return m_LstItemContent[(byte)itemAreaType-1];
        }

        //直接初始化
        public void ResetItemContentInfo()
        {
            InitListItemContent();
            RefreshItemContentInfo();
        }

        //以上一次数据的基础上进行刷新
        public void RefreshItemContentInfo()
        {
            m_LstShowStyleContent.Clear();
            InitTempListItemContent();

            // The mismatch is only logged; the copy below still walks whatever number of lists
            // exists.
            if (m_LstItemContent.Count != (int)ItemAreaType.AreaSumMax)
            {
                Log.e("m_LstItemContent.Count  = " + m_LstItemContent.Count + "   AreaSumMax = " + (int)ItemAreaType.AreaSumMax);
            }

            // Pools 0 to 14 receive the table's ids for styles 1 to 15.
            for (int i = 0; i < (int)ItemShowStyle.ItemDice; i++)
            {
                m_LstShowStyleContent.Add(TDItemScratchTable.GetListItemIdByStyle((byte)(i + 1)));
            }
            //把之前的数据保存到临时列表中
            for (int i = 0; i < m_LstItemContent.Count; i++)
            {
                foreach (ItemCotentInfo info in m_LstItemContent[i])
                {
                    m_TempLstItemContent[i].Add(new ItemCotentInfo(info.ItemId,info.m_byteShowStyle));
                    // An id that is still shown is taken out of its style pool, so a random draw
                    // can't repeat it; the copy in the temporary list lets the same area keep it.
                    if (m_LstShowStyleContent[info.m_byteShowStyle - 1].Contains(info.ItemId))      //数据有重复 
                    {
                        m_LstShowStyleContent[info.m_byteShowStyle - 1].Remove(info.ItemId);
                    }
                }
            }

            // The areas are emptied only after the copy, because HandleAreaInfo reads the saved
            // entries from m_TempLstItemContent.
            InitListItemContent();

            // Areas are rebuilt in order 1 to 4, so an earlier area draws from a shared style pool
            // before a later one.
            for (int i = 0; i < (int)ItemAreaType.AreaSumMax; i++)
            {
                HandleComSumInfo(i + 1);
            }
            SetDataDirty();
        }

        public int GetCurCanUseScratchSum() {
            
            int sum = 0;
            for (int i = 0; i < m_LstItemContent.Count; i++)
            {
                foreach (ItemCotentInfo info in m_LstItemContent[i])
                {
                    // Counts big and small banner items across all areas; for example, 22 big
                    // banners and no small ones give 22.
                    if (info.m_byteShowStyle == (int)ItemShowStyle.ItemBannerBig || info.m_byteShowStyle == (int)ItemShowStyle.ItemBannerSmall)
                    {
                        sum++;
                    }
                }
            }
            return sum;
        }

        //处理不同区域的机制
        private void HandleComSumInfo(int itemAreaType)
        {
            // Area numbers are 1-based here, while the handlers take the 0-based list index.
            switch (itemAreaType)
            {
                case (int)ItemAreaType.ScratchArea: 
                    HandleScratchAreaInfo(itemAreaType - 1);
                    break;
                case (int)ItemAreaType.SmallGameArea:
                    HandleSmallGameAreaInfo(itemAreaType - 1);
                    break;
                case (int)ItemAreaType.LottoArea:
                    HandleLottoAreaInfo(itemAreaType - 1);
                    break;
                case (int)ItemAreaType.LuckySpinArea:
                    HandleLuckySpinAreaInfo(itemAreaType - 1);
                    break;
                case (int)ItemAreaType.ColSum15:
                    HandleColSum15Info(itemAreaType - 1);
                    break;
                default: break;
            }
           
        }

        private void HandleScratchAreaInfo(int index)
        {
            // Unity's int Random.Range excludes its upper bound, so 20 to 24 big banners are
            // placed, then 4 or 5 big ads, then one spread item and one ticket-one item. This
            // order sets where each style sits in the area and which old ids are reused first.
            int sum = UnityEngine.Random.Range(20, 25);
            for (int i = 0; i < sum; i++)
            {
                SetElement(index, (int)ItemShowStyle.ItemBannerBig);
            }
            // Drops any ad-cooldown entry from area 0; a new one is added only by HandleCreatAdCd.
            RemoveSingleElement(0, (int)ItemShowStyle.ItemAdShowCD);
            sum = UnityEngine.Random.Range(4,6);
            for (int i = 0; i  < sum; i++)
            {
                SetElement(index, (int)ItemShowStyle.ItemAdBig);
            }
            SetElement(index, (int)ItemShowStyle.ItemSpread);
            SetElement(index, (int)ItemShowStyle.ItemTicketOne);
        }

        private void HandleSmallGameAreaInfo(int index)
        {
            SetElement(index, (int)ItemShowStyle.ItemFlopCard);
            SetElement(index, (int)ItemShowStyle.ItemCommon);
            SetElement(index, (int)ItemShowStyle.ItemDice);
        }

        private void HandleLottoAreaInfo(int index)
        {
            // The lottery ticket is placed only when GameplayMgr reports m_IsOrganic as false;
            // otherwise LottoArea (index 2) stays empty.
            if (!TMonoSingleton<GameplayMgr>.S.m_IsOrganic)
            {
                SetElement(index, (int)ItemShowStyle.ItemLotteryTicket);
            }
        }

        private void HandleLuckySpinAreaInfo(int index)
        {
            SetElement(index, (int)ItemShowStyle.ItemLuckySpin);
        }

        private void HandleColSum15Info(int index)
        {
        }

        //设置单个元素
        public void SetElement(int index,byte style)
        {
            int id = HandleAreaInfo(index, style);
            // HandleAreaInfo returns -1 when no id is left for the style; only positive ids are
            // added, so the area simply ends up with fewer items.
            if (id > 0)
            {
                m_LstItemContent[index].Add(new ItemCotentInfo(id, style));
            }

        }

        private int HandleAreaInfo(int index, byte style)
        {
            if (m_TempLstItemContent.Count != (int)ItemAreaType.AreaSumMax)
            {
                Log.e("ItemAreaType.AreaSumMax  = " + (int)ItemAreaType.AreaSumMax + "  m_TempLstItemContent.Count = "+ m_TempLstItemContent.Count);
            }

            // The first choice is an id of the same style that this area held before the refresh.
            // Taking the first match and removing it keeps the old order: the third new banner
            // gets the third old banner's id.
            for (int i = 0; i < m_TempLstItemContent[index].Count; i++)
            {
                if (m_TempLstItemContent[index][i].m_byteShowStyle == style)
                {
                    int temp = m_TempLstItemContent[index][i].ItemId;
                    m_TempLstItemContent[index].RemoveAt(i);
                    return temp;
                }
            }

            // Otherwise a random id is drawn from the style pool and removed from it, so no other
            // slot in this refresh gets the same id.
            if (m_LstShowStyleContent[style-1].Count > 0)
            {
                int temp = m_LstShowStyleContent[style-1][UnityEngine.Random.Range(0, m_LstShowStyleContent[style - 1].Count)];
                m_LstShowStyleContent[style-1].Remove(temp);
                return temp;
            }
            else
            {
                Log.e("-1    -1          -1");
                return -1;
            }
        }

        public void RemoveItemFromContent(int index, int itemId)
        {
            foreach (ItemCotentInfo info in m_LstItemContent[index])
            { 
                if (info.ItemId == itemId)
                {
                    // The break right after Remove is required: continuing a foreach over a list
                    // that has just changed throws InvalidOperationException.
                    m_LstItemContent[index].Remove(info);
                    HandleRemoveResult(index, itemId, info.m_byteShowStyle);
                    break;
                }
            }
            SetDataDirty();
        }

        //将奖励之后进行的机制
        private void HandleRemoveResult(int index, int itemid, byte showStyle)
        {
            // Dispatches on the removed item's style; a value outside ItemShowStyle reaches
            // default and is logged.
            switch ((ItemShowStyle)showStyle)
            {
                case ItemShowStyle.ItemBannerBig:
                    break;
                case ItemShowStyle.ItemBannerSmall:
                    break;
                case ItemShowStyle.ItemTicketOne:
                    break;
                case ItemShowStyle.ItemTicketTwo:
                    break;
                case ItemShowStyle.ItemFreeToken:
                    break;
                case ItemShowStyle.ItemLotteryTicket:
                    break;

                case ItemShowStyle.ItemEveryDay:
                    break;
                case ItemShowStyle.ItemSpread:
                    break;
                case ItemShowStyle.ItemGrandTotal:
                    break;
                case ItemShowStyle.ItemLuckySpin:
                    break;
                case ItemShowStyle.ItemAdBig:
                    break;
                case ItemShowStyle.ItemAdShowCD:
                    break;
                case ItemShowStyle.ItemCommon:
                    break;
                case ItemShowStyle.ItemFlopCard:
                    break;
                case ItemShowStyle.ItemDice:
                    break;
                default:
                    Log.e("ItemShowStyle = "+ showStyle);
                    break;
            }
        }

        //将彩票相关的元素全部清除
        public void ClearTicketItemFromLst()
        {
            // Removes every ticket-two and free-token entry from every area, without marking the
            // data dirty.
            for (int i = 0; i < m_LstItemContent.Count; i++)
            {
                RemoveSingleElement(i, (int)ItemShowStyle.ItemTicketTwo);
                RemoveSingleElement(i, (int)ItemShowStyle.ItemFreeToken);
            }
        }
        //将每列的某单个元素清除
        private void RemoveSingleElement(int j,byte showType)
        {
            // Walks backwards so RemoveAt does not shift items that have not been visited yet.
            for (int i = m_LstItemContent[j].Count - 1; i >= 0; i--)
            {
                if (m_LstItemContent[j][i].m_byteShowStyle == showType)
                {
                    m_LstItemContent[j].RemoveAt(i);
                }
            }
        }

        //广告cd
        public void HandleCreatAdCd()
        {
            // Looks only at area 0. When it holds no big-ad item, one random ad-cooldown item is
            // appended to the data, and CenterContentMgr creates its view at the same index and
            // refreshes the layout, so data and view positions stay aligned.
            int sum =0;
            int index = 0;
            for (int i = m_LstItemContent[index].Count - 1; i >= 0; i--)
            {
                if (m_LstItemContent[index][i].m_byteShowStyle == (int)ItemShowStyle.ItemAdBig)
                {
                    sum++;
                }
            }

            if (sum == 0)
            {
                List<int> temp = TDItemScratchTable.GetListItemIdByStyle((int)ItemShowStyle.ItemAdShowCD);
                int id = temp[UnityEngine.Random.Range(0, temp.Count)];
                int adIndex = GetADCDIndex(index);
                m_LstItemContent[index].Insert(adIndex, new ItemCotentInfo(id, (int)ItemShowStyle.ItemAdShowCD));
                TMonoSingleton<CenterContentMgr>.S.CreatItem2List(id, (int)ItemShowType.MIDDLE, (int)ItemShowStyle.ItemAdShowCD, adIndex);
                TMonoSingleton<CenterContentMgr>.S.RefrashLayout();
            }
        }
        //得到下标
        private int GetADCDIndex(int index)
        {
            // Returns the current count, so the ad-cooldown item is always appended at the end.
            return m_LstItemContent[index].Count;
        }

        //向对应列插入彩票  //获取插入数据的序号  从0开始
        public int AddItemTicketLotto2Content(int index, int itemId, byte showStyle)
        {
            // An id already present in the area is logged and leaves the list unchanged, returning
            // 0.
            foreach (ItemCotentInfo info in m_LstItemContent[index])
            { 
                if (info.ItemId == itemId)
                {
                    Log.e("出现  重复  元素   index = " + index +  "   itemId" + itemId + "   showStyle" + showStyle);
                    return 0;
                }
            }

            // Area index 0 inserts at the front and every other area at the end; for example,
            // index 2 with 3 items inserts at 3 and returns 3.
            int insertIndex = (index + 1) == 1 ? 0 : m_LstItemContent[index].Count;
            m_LstItemContent[index].Insert(insertIndex, new ItemCotentInfo(itemId, showStyle));

            SetDataDirty();
            return insertIndex;
        }

        private bool IsExistFreeTokenInCol11()
        {
            // Returns true when area 0 holds any ticket-one item.
            foreach (ItemCotentInfo info in m_LstItemContent[0])
            {
                if (info.m_byteShowStyle == (int)ItemShowStyle.ItemTicketOne)
                {
                    return true;
                }
            }
            return false;
        }

        //改变彩票中奖的状态
        public void ChangeItemLotteryTicketState(ItemLotteryTicketState itemLotteryTicketState)
        {
            // Writing the same state again changes nothing and leaves the dirty flag untouched.
            if (m_ItemLotteryTicketState != (int)itemLotteryTicketState)
            {
                m_ItemLotteryTicketState = (int)itemLotteryTicketState;
                SetDataDirty();
            }
        }

        public void Change50TicketState(ItemTicketState itemTicketState)
        {
            if (m_50TicketState != (int)itemTicketState)
            {
                m_50TicketState = (int)itemTicketState;
                SetDataDirty();
            }
        }
        public void Change100TicketState(ItemTicketState itemTicketState)
        {
            if (m_100TicketState != (int)itemTicketState)
            {
                m_100TicketState = (int)itemTicketState;
                SetDataDirty();
            }
        }

        public void Handle11FlopCardInit()
        {
            // Works on area index 1 and returns at once, without marking dirty, if a flop-card
            // item is already there.
            foreach (ItemCotentInfo info in m_LstItemContent[1])
            {
                if (info.m_byteShowStyle == ((int)ItemShowStyle.ItemFlopCard))
                {
                    return;
                }
            }
            int index = m_LstItemContent[1].Count;

            // Inserts before the last item, so [Common, Dice] becomes [Common, FlopCard, Dice]; an
            // empty area gets nothing but is still marked dirty.
            if (index >= 1)
            {
                List<int> temp = TDItemScratchTable.GetListItemIdByStyle((int)ItemShowStyle.ItemFlopCard);
                int id = temp[UnityEngine.Random.Range(0, temp.Count)];
                ItemCotentInfo info = new ItemCotentInfo(id, (int)ItemShowStyle.ItemFlopCard);
                m_LstItemContent[1].Insert(index-1, info);
            }
            SetDataDirty();
        }


    }
}
