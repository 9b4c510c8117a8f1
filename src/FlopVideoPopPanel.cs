/*
 * Offers, from inside a flop-card game, a rewarded ad for one extra free flip or a Continue button
 * that reveals all rewards. The FlopGamePanel it acts on arrives as the first open argument, and
 * both buttons call into it, so the panel must be opened with that argument. A failed or
 * unrewarded ad leaves the panel open.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class FlopVideoPopPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Button m_BtnAD;
		
		[SerializeField]
		private Button m_BtnContinue;

		private FlopGamePanel m_Panel;
		
		#region interface

		protected override void OnUIInit ()
	    {
		    base.OnUIInit ();

			m_BtnAD.onClick.AddListener(OnClickAD);
		    m_BtnContinue.onClick.AddListener(OnClickContinue);
	    }

		protected override void OnPanelOpen(params object[] args)
		{
			// With no arguments, m_Panel keeps whatever value it held before.
			if (args == null || args.Length <= 0)
			{
				return;
			}
			m_Panel = (FlopGamePanel)args[0];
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

		private void OnClickAD()
		{
			if (TSingleton<AdsMgr>.S.GetAdInterface("Reward0").isAdReady)
			{
				AdDisplayer.Builder()
					.SetOnAdShowResultCallback(OnAdFinishedEvent)
					.SetForceShow(true)
					.SetPlacementID("Reward")
					.Show("FlopAgain");
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));

			}
			
		}

		void OnClickContinue()
		{
			m_Panel.ShowAllReward();
			HideSelfWithAnim();
		}
		
		protected void OnAdFinishedEvent(bool show, bool reward, string rewardID)
		{
			if (show && reward)
			{
				// Grants one more flip on the game panel, then closes this pop-up.
				m_Panel.AddFreeCount(1);
				
				HideSelfWithAnim();
			}
		}
		#endregion
	}
}
