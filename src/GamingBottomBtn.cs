/*
 * Switches a bottom bar button between selected and unselected looks by showing an underline image
 * and recoloring its title.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GamingBottomBtn : MonoBehaviour
    {
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Image m_ImgBottom;
        [SerializeField] private Image m_ImgBg;
        [SerializeField] private Button m_BtnBg;

        public Button Btn
        {
            get
            {
                // Falls back to the Button on this GameObject when the field was left unassigned.
                if (m_BtnBg == null)
                {
                    m_BtnBg = GetComponent<Button>();
                }
                return m_BtnBg;
            }
        }

        private void Awake()
        {
            // Replaces any serialized value with this GameObject's own Image.
            m_ImgBg           = GetComponent<Image>();
        }


        public void SetSelect(bool IsSelect)
        {
            m_ImgBottom.gameObject.SetActive(IsSelect);
            // Unselected text uses RGB (203, 41, 115) scaled to Unity's 0–1 range.
            m_TxtTitle.color = IsSelect ? Color.white : new Color(203f/255f, 41f/255f, 115f/255f);
        }
    }
}
