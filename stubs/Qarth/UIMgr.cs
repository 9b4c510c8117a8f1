// Stand-in for the Qarth framework's UI: a UI root with Canvas and CanvasScaler, panels
// registered by the game (UIID -> prefab) and opened, closed and stacked as the game asks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Qarth
{
    public enum BackKeyCodeResult
    {
        NOT_PROCESS,
        PROCESS_AND_BLOCK,
    }

    public class UIRoot : MonoBehaviour
    {
        public Canvas rootCanvas => GetComponent<Canvas>();
    }

    public class UIMgr : TMonoSingleton<UIMgr>
    {
        private readonly Dictionary<string, (Enum id, string prefab)> m_Registered = new Dictionary<string, (Enum, string)>();
        private readonly List<AbstractPanel> m_Panels = new List<AbstractPanel>();

        public UIRoot uiRoot { get; private set; }

        private void Awake()
        {
            gameObject.AddComponent<Canvas>();
            gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
            uiRoot = gameObject.AddComponent<UIRoot>();
        }

        public void RegisterPanel(Enum uiID, string prefab) => m_Registered[uiID.ToString()] = (uiID, prefab);

        /// <summary>A registered id by its name, or null.</summary>
        public Enum FindUIID(string name) => m_Registered.TryGetValue(name, out var entry) ? entry.id : null;

        public AbstractPanel OpenPanel(Enum uiID, params object[] args)
        {
            string key = uiID.ToString();
            var panel = m_Panels.FirstOrDefault(p => p.m_UIID == key);
            if (panel == null)
            {
                if (!m_Registered.TryGetValue(key, out var entry))
                {
                    Console.WriteLine($"[ui] no panel {key} in this program");
                    return null;
                }
                var go = Instantiate(Resources.Load<GameObject>("Prefabs/" + entry.prefab), transform);
                go.name = key;
                panel = go.GetComponent<AbstractPanel>();
                panel.m_UIID = key;
                m_Panels.Add(panel);
                panel.Init();
                panel.Open(args);
                panel.Shown();
                return panel;
            }
            m_Panels.Remove(panel);
            m_Panels.Add(panel);
            panel.transform.SetAsLastSibling();
            panel.Open(args);
            return panel;
        }

        public void ClosePanelAsUIID(Enum uiID)
        {
            var panel = m_Panels.FirstOrDefault(p => p.m_UIID == uiID.ToString());
            if (panel != null) ClosePanel(panel);
        }

        internal void ClosePanel(AbstractPanel panel)
        {
            if (!m_Panels.Remove(panel)) return;
            panel.Close();
            Destroy(panel.gameObject);
        }

        public Sprite FindSprite(string name) => new Sprite(name);

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && m_Panels.Count > 0) m_Panels[m_Panels.Count - 1].OnBackKeyDown();
        }
    }

    public class AbstractPanel : MonoBehaviour
    {
        internal string m_UIID;
        private readonly List<Enum> m_DependPanels = new List<Enum>();

        internal void Init() => OnUIInit();

        internal void Open(object[] args)
        {
            OnPanelOpen(args);
            OnOpen();
        }

        internal void Shown()
        {
            OnSortingLayerUpdate();
            OnPanelShowComplete();
        }

        internal void Close()
        {
            OnClose();
            foreach (var id in m_DependPanels) UIMgr.S.ClosePanelAsUIID(id);
            BeforDestroy();
        }

        protected virtual void OnUIInit() { }
        protected virtual void OnPanelOpen(params object[] args) { }
        protected virtual void OnOpen() { }
        protected virtual void OnClose() { }
        protected virtual void OnSortingLayerUpdate() { }
        protected virtual void OnPanelShowComplete() { }
        protected virtual void OnPanelHideComplete() { }
        protected virtual void BeforDestroy() { }

        public virtual BackKeyCodeResult OnBackKeyDown() => BackKeyCodeResult.NOT_PROCESS;

        protected void CloseSelfPanel() => UIMgr.S.ClosePanel(this);

        protected void HideSelfWithAnim() => OnPanelHideComplete();

        protected void OpenDependPanel(Enum uiID)
        {
            if (UIMgr.S.OpenPanel(uiID) != null) m_DependPanels.Add(uiID);
        }

        public Sprite FindSprite(string name) => UIMgr.S.FindSprite(name);
    }

    public class AbstractAnimPanel : AbstractPanel { }
}
