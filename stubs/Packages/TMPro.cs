// Stand-in for the TextMeshPro package: no engine here. The input field holds its text and raises
// its events; the host types into it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = string.Empty;

        public string text { get => this.m_text; set => this.m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_SelectionCaret : Graphic { }

    public class TMP_InputField : Selectable, IPointerClickHandler, ISelectHandler
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private int m_CharacterLimit;

        private bool m_bEditing;

        public Graphic placeholder { get => this.m_Placeholder; set => this.m_Placeholder = value; }
        public TMP_Text textComponent { get => this.m_TextComponent; set => this.m_TextComponent = value; }
        public int characterLimit { get => this.m_CharacterLimit; set => this.m_CharacterLimit = value; }

        public UnityEvent<string> onSelect { get; } = new UnityEvent<string>();
        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => this.m_Text;
            set
            {
                if (this.m_Text == (value ?? string.Empty))
                    return;

                // characterLimit is never applied here, unlike TextMeshPro, which cuts text longer
                // than a positive limit.
                this.SetTextWithoutNotify(value);
                this.onValueChanged.Invoke(this.m_Text);
            }
        }

        private void Awake()
        {
            GameObject goCaret = new GameObject("Caret");
            goCaret.AddComponent<TMP_SelectionCaret>();
            goCaret.transform.SetParent(this.transform);
        }

        public void SetTextWithoutNotify(string _strText)
        {
            this.m_Text = _strText ?? string.Empty;
            this.m_TextComponent.text = this.m_Text;
        }

        public void ActivateInputField() => EventSystem.current.SetSelectedGameObject(this.gameObject);

        /// <summary>Ends the edit, which raises onEndEdit.</summary>
        public void DeactivateInputField(bool _bPreserveSelection = false)
        {
            if (!this.m_bEditing)
                return;

            this.m_bEditing = false;
            this.onEndEdit.Invoke(this.m_Text);
        }

        public void OnSelect(BaseEventData _eventData)
        {
            this.m_bEditing = true;
            this.onSelect.Invoke(this.m_Text);
        }

        public void OnPointerClick(PointerEventData _eventData) => this.ActivateInputField();
    }
}
