/*
 * Shows one dice entry in the centre list, using the item's banner sprite as its icon.
 */
using UnityEngine;
using Qarth;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;

namespace SydaTia.Game
{
    public class ItemDice : ListItemBase
    {
        [SerializeField] private Text m_TxtWinToken;
        protected override void Awake()
        {
            base.Awake();

        }

        /// <summary>
        /// Left empty so that the base class's Start logic does not run for this item.
        /// </summary>
        protected override void Start()
        {
        }

        public override void SetPro(TDItemScratch tDItemScratch)
        {
            base.SetPro(tDItemScratch);
            m_ImgItemIcon.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.ResLoader, "BannerSpritesData", tDItemScratch.img_Banner);
            // Resizes the icon to the loaded banner's own pixel size, so the banner art sets the
            // layout.
            m_ImgItemIcon.SetNativeSize();
        }       

        public override void HandleEventEnd()
        {
        }
    }
}
