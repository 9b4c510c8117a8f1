/*
 * Builds the list of item cards in the center scroll view and works out which card sits in the
 * middle. Init wires the offer-wall button and caches the content layout group and the canvas
 * reference width, then fills the scratch area. CreatItemToList recycles the old cards, creates
 * one pooled object per data entry under its area's parent, and hides the view behind a waiting
 * panel for 0.3 s before resetting and showing it. m_ListItemBase is the shared state: its order
 * is list order, and GetCurPercent and CalcuCurcenterIndex read it to find the center card and its
 * scroll fraction. Centering runs only while m_RecTrsLayout2 is inactive.
 */
using UnityEngine;
using Qarth;
using System.Collections.Generic;
using RSG;
using System;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TDTech;

namespace SydaTia.Game
{
	public class CenterContentMgr : TMonoSingleton<CenterContentMgr>
	{
		[SerializeField]
		ScrollRect m_ScrollRect;
		[Header("MaxLieSum+Order")]

		[SerializeField]
		RectTransform  m_RectTrsContent;

		/// <summary>
		/// Cached in Init from m_RectTrsContent; GetCurPercent reads its padding and spacing, so
		/// Init must run first.
		/// </summary>
		HorizontalLayoutGroup m_ContentHorizontalLayoutGroup;
		/// <summary>
		/// Reference width of the root CanvasScaler, used as the visible viewport width in
		/// GetCurPercent.
		/// </summary>
		float m_CanvasResolutionX;
		[SerializeField]
	    ScrollRectCtrl m_ScrollRectCtrl;

		[SerializeField]
		RectTransform m_RecTrsLayout;

		[SerializeField]
		RectTransform m_RecTrsLayout2;

		[SerializeField]
		RectTransform m_RecCenterPos;

		[SerializeField]
		Button m_BtnOfferWall;

		/// <summary>
		/// Cards currently shown, in list order. Emptied by SingleRecycleObj before each rebuild.
		/// </summary>
		List<ListItemBase> m_ListItemBase = new List<ListItemBase>();
		/// <summary>
		/// Holds the card being created between GetComponent and SetPro in CreatItem2List.
		/// </summary>
		ListItemBase m_NewListItem = null;
		#region interface
		/// <summary>
		/// The layout group and canvas width are cached before the first list is built, and
		/// m_ScrollRectCtrl.OnInit runs only after that list exists.
		/// </summary>
		public void Init()
	    {
		    m_BtnOfferWall.onClick.AddListener(() =>
		    {
				// The offer wall opens only when its ad interface reports ready; otherwise a
				// localized no-ad message floats.
				if (TSingleton<AdsMgr>.S.GetAdInterface("OfferWall0").isAdReady)
			    {
				    AdDisplayer.Builder()
					    .SetPlacementID("OfferWall")
					    .Show("OfferWall0");
			    }
			    else
			    {

				    FloatMessage.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
			    }
		    });
		    m_ContentHorizontalLayoutGroup = m_RectTrsContent.GetComponent<HorizontalLayoutGroup>();

		    m_CanvasResolutionX = TMonoSingleton<UIMgr>.S.uiRoot.rootCanvas.transform.GetComponent<CanvasScaler>().referenceResolution.x;
		    CreatItemToList(ItemAreaType.ScratchArea);
		    m_ScrollRectCtrl.OnInit();
		    
	    }

	    public void SetVisable(bool visable)
	    {
		    // Hides by moving the scroll control 10000 units left instead of deactivating it, so
		    // its objects stay active; 0 brings it back.
		    m_ScrollRectCtrl.transform.SetLocalX(visable ? 0 : -10000);
	    }

		void LoadContent(bool isLoad)
	    {
		    // true covers the list with the waiting panel and moves it off-screen. false removes
		    // the panel, scrolls back to the left edge, recenters if the scratch layout is
		    // inactive, then shows the list.
		    if (isLoad)
		    {
				TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WaittingPanel);
				SetVisable(false);
				
			}
		    else
		    {
				TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.WaittingPanel);
				SetInitScrollNormalPos();
			    if (!m_RecTrsLayout2.gameObject.activeSelf)
			    {
				    HandleItemMove2Center();
			    }
				SetVisable(true);
		    }
	    }

		public void CreatItemToList(ItemAreaType itemAreaType)
		{
			// Clearing first keeps each index i valid for List.Insert, which needs an index no
			// greater than the current count.
			SingleRecycleObj();
			List<ItemCotentInfo> list = DataClassHandler<GameData>.data.m_ItemContentDate.GetListItemContent(itemAreaType);
			for (int i = 0; i < list.Count; i++)
			{
				CreatItem2List(list[i].ItemId, (byte)itemAreaType, list[i].m_byteShowStyle, i);
			}
			if (!m_RecTrsLayout2.gameObject.activeSelf)
			{
				HandleItemMove2Center();
			}
			LoadContent(true);
			// The 0.3 s delay keeps the list hidden while the new cards settle, then
			// LoadContent(false) reveals it.
			this.CallWithDelay(() => { LoadContent(false); }, 0.3f);
		}


		public void CreatItem2List(int itemId, byte itemAreaType, byte itemShowStyle, int curInListIndex)
		{
			TDItemScratch tDItemScratch = TDItemScratchTable.GetData(itemId);
			string objName = GetObjNameByStyle(itemShowStyle);

		    GameObject obj = TMonoSingleton<EntityControl>.S.GetObjByName(objName);
		    obj.transform.SetParent(GetParentTrs(itemAreaType));
			// Scratch cards are restyled so that the ItemIcon child becomes the clickable part.
			// The root Button is disabled, and a Button and PopBtn are added only if the icon has
			// no Button yet.
			if (itemAreaType == (byte)ItemAreaType.ScratchArea)
			{
				obj.transform.localPosition = Vector3.zero;
				if (obj.transform.Find("ShowContent") != null)
				{
					obj.transform.Find("ShowContent").gameObject.SetActive(false);
				}
				if (obj.transform.Find("ItemIcon") != null)
				{
					Transform trans = obj.transform.Find("ItemIcon");
					trans.position = obj.transform.parent.position;
					obj.GetComponent<Button>().enabled = false;
					if (trans.GetComponent<Button>() == null)
					{
						trans.gameObject.AddComponent<Button>();
						trans.gameObject.AddComponent<PopBtn>();
						trans.gameObject.GetComponent<Image>().raycastTarget = true; //防止图表会遮挡点击扩大按钮 
					}
					
					// Transform.Find searches only direct children. Once bg and Lock have been
					// moved under ItemIcon, these lookups return null on that object and the moves
					// are skipped.
					if (obj.transform.Find("bg") != null)
					{
						Transform transBg = obj.transform.Find("bg");
						transBg.SetParent(trans);
						RectTransform rectTrans = transBg.GetComponent<RectTransform>();
						// Anchors 0..1 with zero offsets stretch the moved rect to fill its new
						// parent, the icon.
						rectTrans.anchorMax = Vector2.one;
						rectTrans.anchorMin = Vector2.zero;
						rectTrans.offsetMax = Vector2.zero;
						rectTrans.offsetMin = Vector3.zero;
					}
					
					if (obj.transform.Find("Lock") != null)
					{
						Transform transLock = obj.transform.Find("Lock");
						transLock.SetParent(trans);
						RectTransform rectTrans = transLock.GetComponent<RectTransform>();
						rectTrans.anchorMax = Vector2.one;
						rectTrans.anchorMin = Vector2.zero;
						rectTrans.offsetMax = Vector2.zero;
						rectTrans.offsetMin = Vector3.zero;
					}
					
					// Clearing first means an icon that already has a Button does not fire the
					// card event twice.
					trans.GetComponent<Button>().onClick.RemoveAllListeners();
					trans.GetComponent<Button>().onClick.AddListener(() =>
					{
						obj.GetComponent<ListItemBase>().TriggerCurItemBtnEvent();
						TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound); 
						Debug.Log("点击了新按钮");
					});
					// Cards in the second half of the scratch list drop 100 units. With integer
					// division and 5 cards, (5+1)/2 = 3, so indexes 0–2 stay at zero and 3–4 move
					// down.
					if (curInListIndex >= (DataClassHandler<GameData>.data.m_ItemContentDate.GetListItemContent(ItemAreaType.ScratchArea).Count + 1) / 2)
					{
						trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y - 100, trans.localPosition.z);
					}
					else
					{
						trans.localPosition = Vector3.zero;
					}
				}
			}
			
			m_NewListItem = obj.GetComponent<ListItemBase>();

			// A mismatch is only logged, and the card is still set up with the passed style.
			if (tDItemScratch.showStyle != itemShowStyle)   //确保与配置表内对应关
			{
				Log.e("ItemShowStyle枚举与itemScratch表中的duiying展示数据不一致  itemShowStyle= " + itemShowStyle + 
				      " tDItemScratch.showStyle= " + tDItemScratch.showStyle);
			}
			
			// Insert keeps order tied to curInListIndex, and List.Insert throws if the index is
			// above the current count.
			m_ListItemBase.Insert(curInListIndex, m_NewListItem);
		    m_NewListItem.SetPro(tDItemScratch,itemAreaType, itemShowStyle, curInListIndex);
	    }

		/// <summary>
		/// Each show style maps to a pooled object of the same name as its enum member. Unknown
		/// values are logged and return an empty string.
		/// </summary>
		private string GetObjNameByStyle(byte itemShowStyle)
		{
			string ObjName = string.Empty;

			switch ((ItemShowStyle)itemShowStyle)
			{
				case ItemShowStyle.ItemBannerSmall:
					ObjName = "ItemBannerSmall";
					break;
				case ItemShowStyle.ItemBannerBig:
					ObjName = "ItemBannerBig";
					break;
				case ItemShowStyle.ItemTicketOne:
					ObjName = "ItemTicketOne";
					break;
				case ItemShowStyle.ItemTicketTwo:
					ObjName = "ItemTicketTwo";
					break;
				case ItemShowStyle.ItemFreeToken:
					ObjName = "ItemFreeToken";
					break;
				case ItemShowStyle.ItemLotteryTicket:
					ObjName = "ItemLotteryTicket";
					break;
				case ItemShowStyle.ItemEveryDay:
					ObjName = "ItemEveryDay";
					break;
				case ItemShowStyle.ItemSpread:
					ObjName = "ItemSpread";
					break;
				case ItemShowStyle.ItemLuckySpin:
					ObjName = "ItemLuckySpin";
					break;
				case ItemShowStyle.ItemAdBig:
					ObjName = "ItemAdBig";
					break;
				case ItemShowStyle.ItemAdShowCD:
					ObjName = "ItemAdShowCD";
					break;
				case ItemShowStyle.ItemGrandTotal:
					ObjName = "ItemGrandTotal";
					break;
				case ItemShowStyle.ItemCommon:
					ObjName = "ItemCommon";
					break;
			    case ItemShowStyle.ItemFlopCard:
				    ObjName = "ItemFlopCard";
				    break;
                case ItemShowStyle.ItemDice:
				    ObjName = "ItemDice";
				    break;
                default:

					Log.e("ItemShowStyle = " + itemShowStyle);
					break;
			}
			return ObjName;
		}

		private RectTransform GetParentTrs(byte itemAreaType)
		{
			// Only ScratchArea goes into m_RecTrsLayout2; every other area, including unlisted
			// values, goes into m_RectTrsContent.
			switch ((ItemAreaType)itemAreaType)
			{
				case ItemAreaType.ScratchArea:
					return m_RecTrsLayout2;
				case ItemAreaType.SmallGameArea:
					return m_RectTrsContent;
				case ItemAreaType.LuckySpinArea:
					return m_RectTrsContent;
				case ItemAreaType.LottoArea:
					return m_RectTrsContent;
				default:
					return m_RectTrsContent;
			}
		}

		public ListItemBase GetSizeCanChangeItem()
	    {
		    return null;
	    }

		void SingleRecycleObj()
		{
			// Recycles from last to first, then clears the list so no entry points at a recycled
			// object.
			for (int i = m_ListItemBase.Count - 1; i >= 0; i--)
			{
				m_ListItemBase[i].RecycleSelf();
			}
			m_ListItemBase.Clear();
		}

		/// <summary>
		/// Drops the card from tracking without recycling it; a card not in the list is ignored.
		/// </summary>
		public void RemoveListItem(ListItemBase listItemBase)
		{
			if (m_ListItemBase.Contains(listItemBase))
			{
				m_ListItemBase.Remove(listItemBase);
			}
		}
        
		public void SetInitScrollNormalPos()
		{
			m_ScrollRect.horizontalNormalizedPosition = 0;
		}

		public void RefrashLayout()
		{
			StartCoroutine(IERefrashLayout());
		}

		IEnumerator IERefrashLayout()
		{
			// Waiting two end-of-frame points lets pending layout changes land before
			// m_RecTrsLayout is rebuilt. Centering then sees the rebuilt sizes.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_RecTrsLayout);
			if (!m_RecTrsLayout2.gameObject.activeSelf)
			{
				HandleItemMove2Center();
			}
		}

		public void HandleItemMove2Center()
		{
			m_ScrollRectCtrl.CalTargetPrecent();
		}

		/// <summary>
		/// Set by CalcuCurcenterIndex; TriggerCenterEvent uses whatever value was computed last.
		/// </summary>
		int m_CurCenterIndex;

		public void TriggerCenterEvent()
	    {
		    // The count check guards against an index left stale after the list shrank.
		    if (m_ListItemBase.Count > m_CurCenterIndex && m_ListItemBase[m_CurCenterIndex] != null)
		    {
				m_ListItemBase[m_CurCenterIndex].TriggerCurItemBtnEvent();
			}
	    }

		public float GetCurPercent()  //获取当前排序下中心item的目标百分值
		{
			// Also calls CalcuCurcenterIndex, so every call refreshes m_CurCenterIndex and sends
			// OnCenterItemChange.
			if (m_ListItemBase.Count == 0)
			{
				Log.e("m_ListItemBase  == 0");
				return 0;
			}
			// Starting at minus the viewport width makes totalLength the scrollable distance:
			// padding plus card widths plus gaps, minus what fits on screen. Zero or less means
			// everything fits, and 0 is returned.
			float totalLength = -m_CanvasResolutionX; 
			totalLength += m_ContentHorizontalLayoutGroup.padding.left;
			totalLength += m_ContentHorizontalLayoutGroup.padding.right;
			totalLength += (m_ListItemBase.Count - 1) * m_ContentHorizontalLayoutGroup.spacing;
			for (int i = 0; i < m_ListItemBase.Count; i++)
				totalLength += (m_ListItemBase[i].RectAnchorXSize);

			CalcuCurcenterIndex();
			// The distance starts as the first card's center minus half the viewport. Each step
			// below adds half of two neighbouring cards plus one gap.
			float centerDistance = -m_CanvasResolutionX * 0.5f + m_ListItemBase[0].RectAnchorXSize * 0.5f;
			centerDistance += m_ContentHorizontalLayoutGroup.padding.left;
			if (m_CurCenterIndex > 0)  //之所以从1开始循环 +=为了补偿之前未加的间距
			{
				for (int i = 1; i <= m_CurCenterIndex; i++)
				{
					centerDistance += m_ListItemBase[i - 1].RectAnchorXSize * 0.5f;
					centerDistance += m_ListItemBase[i].RectAnchorXSize * 0.5f;
					centerDistance += m_ContentHorizontalLayoutGroup.spacing;
				}
				if (totalLength > 0)
				{
					centerDistance = Mathf.Clamp(centerDistance, 0, totalLength);
				}
			}
			if (totalLength <= 0 || centerDistance < 0)
			{
				return 0;
			}

			// Example: viewport 1080, no padding, spacing 20, three 400-wide cards. totalLength =
			// -1080 + 1200 + 40 = 160. For center index 1, the start is -540 + 200 = -340, and one
			// step adds 420 to give 80, so the result is 80/160 = 0.5. Index 0 stays at -340 and
			// returns 0.
			return centerDistance / totalLength;
	    }

		/// <summary>
		/// Linear scan for the card nearest m_RecCenterPos in world space. Because of &lt;=, a tie
		/// goes to the later index. If every card is farther than 10000 units, index 0 is kept. The
		/// event carries a 1-based position and the card count.
		/// </summary>
		public void CalcuCurcenterIndex()
	    {
		    int itemIndex = 0;
			
		    float minDistance = 10000f;
			for (int i = 0; i < m_ListItemBase.Count; i++)
			{
				float dis = Vector3.Distance(m_RecCenterPos.position, m_ListItemBase[i].transform.position);
				if (dis <= minDistance)
				{
					minDistance = dis;
					itemIndex = i;
				}
			}
		    m_CurCenterIndex = itemIndex;
			TSingleton<EventSystem>.S.Send(EventID.OnCenterItemChange, m_CurCenterIndex + 1, m_ListItemBase.Count);

		} 
	    #endregion
	}
}
