/*
 * Settings panel that toggles music and sound on the AudioMgr singleton and shows the app version.
 * Each toggle plays a click, flips its flag, then redraws its row. The check image is active when
 * the feature is on, and the label turns yellow when on and gray when off. The close button and
 * the back key close the panel directly, and listeners are removed before it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class GameSettingPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_BtnLeftUp;

	    [SerializeField]
	    private Button m_BtnMusicLeftUp;
        
	    [SerializeField]
	    private Button m_BtnSoundLeftUp;

		[SerializeField]
		private Image m_ImgBGM;
        
		[SerializeField]
		private Image m_ImgSound;

	    [SerializeField]
	    private Image m_ImgBgmIcon;

	    [SerializeField]
	    private Image m_ImgSoundIcon;

	    [SerializeField]
	    private Text m_TxtVersion;

	    [SerializeField] 
	    private Text m_TxtBgm;
	    
	    [SerializeField] 
	    private Text m_TxtSound;

		/// <summary>
		/// Label colors for an enabled (yellow) and a disabled (gray) row.
		/// </summary>
		Color colorYellow = new Color(1f, 0.67f, 0.34f, 1f);
		Color colorGray = new Color(0.59f, 0.59f, 0.59f, 1f);

		private string m_strOpenName = "setting_openpng";
		private string m_strCloseName = "setting_close";

	    private string m_StrBgClose = "Bgm_close";
	    private string m_StrBgOpen = "Bgm_open";
	    private string m_StrSoundClose = "Sound_close";
        
	    private string m_StrSoundOpen = "Sound_open";

		#region interface

		protected override void OnUIInit ()
	    {
		    m_BtnLeftUp.onClick.AddListener(() =>
		    {
				TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound); 
				CloseSelfSettingPanel();
				
			});

			m_BtnMusicLeftUp.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound); 
				TMonoSingleton<AudioMgr>.S.isMusicEnable = !TMonoSingleton<AudioMgr>.S.isMusicEnable;
				SetImgMusic();
				
			});
			m_BtnSoundLeftUp.onClick.AddListener(() =>
			{
				TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound); 
				TMonoSingleton<AudioMgr>.S.isSoundEnable = !TMonoSingleton<AudioMgr>.S.isSoundEnable;
				SetImgSound();
			});
		    // Drawn once at init so the rows match the stored audio settings before any click.
		    SetImgMusic();
		    SetImgSound();

			m_TxtVersion.text = "v " + Application.version;

		}

	    private void SetImgMusic()
	    {
		    // The row is redrawn from the AudioMgr flag itself rather than from local state, so it
		    // always matches what AudioMgr holds.
		    m_ImgBGM.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isMusicEnable);
		    m_TxtBgm.color = TMonoSingleton<AudioMgr>.S.isMusicEnable ? colorYellow : colorGray;
	    }

	    private void SetImgSound()
	    {
		    m_ImgSound.gameObject.SetActive(TMonoSingleton<AudioMgr>.S.isSoundEnable);
		    m_TxtSound.color = TMonoSingleton<AudioMgr>.S.isSoundEnable ? colorYellow : colorGray;
	    }

		protected override void OnPanelOpen(params object[] args)
		{
		}

		private void CloseSelfSettingPanel()
		{
		    CloseSelfPanel();
		}

		/// <summary>
		/// Removes the three listeners added in OnUIInit before the base teardown finishes.
		/// </summary>
		protected override void BeforDestroy()
		{
			base.BeforDestroy();
			m_BtnLeftUp.onClick.RemoveAllListeners();
			m_BtnMusicLeftUp.onClick.RemoveAllListeners();
			m_BtnSoundLeftUp.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Closes without animation and blocks further back-key handling.
		/// </summary>
		public override BackKeyCodeResult OnBackKeyDown()
		{
			CloseSelfPanel();
			return BackKeyCodeResult.PROCESS_AND_BLOCK;
		}

		#endregion
	}
}
