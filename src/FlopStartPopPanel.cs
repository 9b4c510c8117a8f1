/*
 * Pop-up that starts the flop-card game by either a rewarded ad, which uses up one free play, or a
 * fixed token payment. Update redraws the free-play count every frame. While lastFlopCardTime is
 * not "0" it shows a countdown; otherwise it hides the countdown and its parent. Both paths end in
 * StartGame, which logs analytics, adds to today's play count, marks record data dirty and opens
 * FlopGamePanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class FlopStartPopPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Button m_BtnAD;

		[SerializeField]
		private Button m_BtnToken;
		
		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Text m_TxtCount;

		[SerializeField]
		private Text m_TxtCountDownTime;

		[SerializeField]
		private Text m_TxtCost;

		private int m_Timer = 0;

		/// <summary>
		/// Token price per play, taken from Define when the panel is constructed and shown in
		/// m_TxtCost at init.
		/// </summary>
		private int m_SpendTockenSum = Define.FLOP_GAME_COST;

	    #region interface

	    protected override void OnUIInit ()
	    {
		    base.OnUIInit ();

			m_BtnAD.onClick.AddListener(OnClickAD);
		    m_BtnToken.onClick.AddListener(OnClickToken);
		    
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_TxtCost.text = string.Format("{0} TOKENS TO PLAY", BigIntHelper.Convert2CurrencyFormat(m_SpendTockenSum.ToString(), 3));
	    }

		protected override void OnOpen()
		{
			base.OnOpen();
		}

		void Update()
		{
			// Polling every frame keeps the countdown text ticking without a separate timer.
			UpdateUI();
		}

	    private void UpdateUI()
	    {
		    m_TxtCount.text = string.Format(TDLanguageTable.Get("Wheel_Free_Count"),DataClassHandler<GameData>.data.m_FreeFlopCardCount,Define.MAX_FREE_FLOPCARD_GAME);
		    // "0" marks that no last-play time is recorded, so there is nothing to count down.
		    if (DataClassHandler<GameData>.data.lastFlopCardTime != "0")
		    {
			    if (!m_TxtCountDownTime.gameObject.activeSelf)
			    {
				    m_TxtCountDownTime.gameObject.SetActive(true);
				    m_TxtCountDownTime.transform.parent.gameObject.SetActive(true);
			    }
			    m_TxtCountDownTime.text = string.Format(TDLanguageTable.Get("Wheel_Next_Time"), DateFormatHelper.FormatRemainTime(GameExtensions.GetLeftFromTimestamp(DataClassHandler<GameData>.data.lastFlopCardTime)));
		    }
		    else
		    {
			    m_TxtCountDownTime.gameObject.SetActive(false);
			    m_TxtCountDownTime.transform.parent.gameObject.SetActive(false);
			    
		    }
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

		void OnClickClose()
		{
			HideSelfWithAnim();
		}

		private void OnClickAD()
		{
			// A free play must remain before the ad is offered; the count drops only after the
			// reward arrives.
			if (DataClassHandler<GameData>.data.m_FreeFlopCardCount > 0)
			{
				if (TSingleton<AdsMgr>.S.GetAdInterface("Reward0").isAdReady)
				{
					AdDisplayer.Builder()
						.SetOnAdShowResultCallback(OnAdFinishedEvent)
						.SetForceShow(true)
						.SetPlacementID("Reward")
						.Show("FlopStart");
				}
				else
				{
					TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
				}
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg("No Chance");
			}
			
		}

		private void OnClickToken()
		{
			// The negative amount spends tokens. The statement entry and game start happen only
			// when AddTokens returns true; otherwise nothing more happens here.
			if (PlayerInfoMgr.AddTokens(-m_SpendTockenSum))
			{
				PlayerInfoMgr.AddStatement(FromType.Surprise, 0, -m_SpendTockenSum);
				StartGame();
			}
		}

		private void StartGame()
		{
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Game","FlopCard");
			DataClassHandler<GameData>.data.m_RecordDate.m_FlopCardToday++;
			DataClassHandler<GameData>.data.m_RecordDate.SetDataDirty();
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.FlopGamePanel);
		}

		private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
		{
			// Both show and reward must succeed before the game opens, one free play is used and
			// the play time is recorded. UpdateUI runs either way so the text reflects the result
			// at once.
			if (isShowSuccess && isRewardSuccess)
			{
				StartGame();
				
				DataClassHandler<GameData>.data.m_FreeFlopCardCount--;
				DataClassHandler<GameData>.data.RecordFreeFlopCardTime();
			}
			
			UpdateUI();
			
		}

		#endregion
	}
}
