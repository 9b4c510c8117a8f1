/*
 * Returns its GameObject to the GameObjectPoolMgr pool a set delay after the object is enabled,
 * through a timer posted to the shared Timer singleton. Enabling it or setting delayTime restarts
 * the timer, and disabling cancels it. The tick cancels before recycling, so m_Timer goes back to
 * -1.
 */
using UnityEngine;
using Qarth;
namespace SydaTia.Game
{
	public class AutoRecycleGameObject : MonoBehaviour
	{
		#region field

		[SerializeField]
		private float m_DelayTime = 1;

		private int m_Timer = -1;

		#endregion
		
		#region property
		
		public float delayTime
		{
			get { return m_DelayTime; }
			set
			{
				m_DelayTime = value;
				StartTimer();
			}
		}
		
		#endregion
		
		#region mono
		
		private void OnEnable()
		{
			StartTimer();
		}
		
		#endregion
		
		#region private

		private void StartTimer()
		{
			if (m_Timer > 0)
			{
				CancelTimer();
			}
			m_Timer = TMonoSingleton<Timer>.S.Post2Scale(OnTimerTick, m_DelayTime);
		}

		private void OnTimerTick(int tick)
		{
			CancelTimer();
			TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
		}
		
		private void OnDisable()
		{
			CancelTimer();
		}

		private void CancelTimer()
		{
			if (MonoSingleton.isApplicationQuit)                return;
			if (m_Timer > 0) 
			{
				TMonoSingleton <Timer>.S.Cancel(m_Timer);
				m_Timer = -1;
			}
		}
		
		#endregion
	}
}
