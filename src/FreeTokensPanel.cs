/*
 * Panel offering free tokens through a rewarded video, an invite pop-up and an offer wall. Buttons
 * in m_BtnFrees are bound by reflection to a method named OnClick plus the button's GameObject
 * name. Each open hides them, shows the waiting panel, and reveals them after a random 0.5–1 s. A
 * fully rewarded video adds Define.FREE_TOKEN tokens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using TDTech;

namespace SydaTia.Game
{
	public class FreeTokensPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Button m_BtnBack;
		
		[SerializeField]
		private Button[] m_BtnFrees;

		[SerializeField]
		private Button m_BtnOfferWall;
	    #region interface

	    protected override void OnUIInit ()
	    {
		    base.OnUIInit ();
		    m_BtnBack.onClick.AddListener(OnClickBack);
		    m_BtnOfferWall.onClick.AddListener(OnClickOfferwall);
            foreach (var btn in m_BtnFrees)
		    {
			    // Type.GetMethod(string) finds only public methods, so a handler must be public
			    // and match the object name exactly. For example, a button named Invite calls
			    // OnClickInvite.
			    var method = GetType().GetMethod($"OnClick{btn.gameObject.name}");
			    // A name with no matching method is skipped.
			    if (method == null) continue;

			    // method is declared inside the loop, so each listener keeps its own handler.
			    btn.onClick.AddListener(()=> { method.Invoke(this, null); });
		    }
		    // The offer-wall button is hidden when the balance is above 5,000,000; this is checked
		    // only at init.
		    if (DataClassHandler<GameData>.data.GetTokens() > 5000000)
		    {
				m_BtnOfferWall.gameObject.SetActive(false);
		    }
		    

			
	    }

		protected override void OnOpen()
		{
			base.OnOpen();
			base.OpenDependPanel(UIID.ScratchBottomPanel);
			foreach (var btn in m_BtnFrees)
			{
				btn.gameObject.SetActive(false);
			}

			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WaittingPanel);
			StartCoroutine(ShowBtn());
		}

		IEnumerator ShowBtn()
		{
			// The buttons stay hidden behind the waiting panel for a random 0.5–1 s before
			// appearing together.
			yield return new WaitForSeconds(RandomHelper.Range(0.5f, 1f));
			
			foreach (var btn in m_BtnFrees)
			{
				btn.gameObject.SetActive(true);
			}
			TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.WaittingPanel);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

	    protected override void OnPanelHideComplete()
	    {
			base.OnPanelHideComplete();
			CloseSelfPanel ();
	    }

	    void OnClickBack()
	    {
		    HideSelfWithAnim();
	    }

	    public void OnClickVideo()
	    {
		    if (TSingleton<AdsMgr>.S.GetAdInterface("Reward0").isAdReady)
		    {
			    AdDisplayer.Builder()
				    .SetOnAdShowResultCallback(OnAdFinishedEvent)
				    .SetForceShow(true)
				    .SetPlacementID("Reward")
				    .Show("FreeToken");
		    }
		    else
		    {
			    TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));

		    }
	    }

	    public void OnClickInvite()
	    {
		    TMonoSingleton<UIMgr>.S.OpenPanel(UIID.InvitePopPanel);
	    }
	    
	    protected void OnAdFinishedEvent(bool show, bool reward, string rewardID)
	    {
		    // Tokens are granted only when the ad both showed and rewarded.
		    if (show && reward)
		    {
			    PlayerInfoMgr.AddTokens(Define.FREE_TOKEN);
		    }
	    }

	    public override BackKeyCodeResult OnBackKeyDown()
	    {
		    HideSelfWithAnim();
		    // The back key hides the panel with its animation and stops other handlers from acting
		    // on that key press.
		    return BackKeyCodeResult.PROCESS_AND_BLOCK;
	    }

	    private void OnClickOfferwall()
	    {
		    Debug.LogError("OnClickInstall");
		    if (TSingleton<AdsMgr>.S.GetAdInterface("OfferWall0").isAdReady)
		    {
			    AdDisplayer.Builder()
				    .SetPlacementID("OfferWall")
				    .Show("OfferWall0");
		    }
		    else
		    {
			    TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
		    }
	    }

	    #endregion
	}
}
