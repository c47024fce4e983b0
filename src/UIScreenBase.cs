using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// A screen shown and hidden through its CanvasGroup. The GameObject stays active while hidden,
    /// so what a screen subscribes to in Awake still reaches it.
    /// </summary>
    public abstract class UIScreenBase : MonoBehaviour
    {
        private CanvasGroup m_canvasGroup = null;

        public bool bVisible { get; private set; }

        protected virtual void Awake()
        {
            this.m_canvasGroup = this.GetComponent<CanvasGroup>();
            this.m_canvasGroup.alpha = 0;
        }

        protected virtual void Update() { }

        public void Show()
        {
            this.SetVisible(true);
            MonoBehaviourSingleton<UIManager>.Instance.AddPlayerMouseDependency(this, true);
            this.OnShowInternal();
        }

        public void Hide()
        {
            this.SetVisible(false);
            MonoBehaviourSingleton<UIManager>.Instance.RemovePlayerMouseDependency(this, true);
            this.OnHideInternal();
        }

        private void SetVisible(bool _bVisible)
        {
            this.bVisible = _bVisible;
            this.m_canvasGroup.alpha = _bVisible ? 1 : 0;
        }

        protected abstract void OnShowInternal();

        protected abstract void OnHideInternal();

        public abstract void MenuBack();
    }
}
