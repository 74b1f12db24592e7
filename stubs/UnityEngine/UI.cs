// Stands in for UnityEngine.UI (legacy uGUI): the widgets keep their state and fire their events.
// Nothing is drawn. On "made" objects (see SceneContent) a widget's own parts appear where asked for:
// Selectable.image is the Image on the same object, InputField.placeholder a child "Placeholder" holding a Text.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] internal Color colorValue = Color.white;
        [SerializeField] internal bool raycastTargetValue = true;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public virtual bool raycastTarget { get => raycastTargetValue; set => raycastTargetValue = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] internal Sprite spriteValue;
        [SerializeField] internal float fillAmountValue = 1f;

        public Sprite sprite { get => spriteValue; set => spriteValue = value; }
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }

        /// <summary>
        /// Does nothing in this stub; Unity's Image resizes its RectTransform to the sprite's
        /// native size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] internal string textValue = "";
        [SerializeField] internal int fontSizeValue = 14;

        public virtual string text { get => textValue; set => textValue = value ?? ""; }
        public int fontSize { get => fontSizeValue; set => fontSizeValue = value; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] internal bool interactableValue = true;
        [SerializeField] internal Image imageValue;

        public bool interactable { get => interactableValue; set => interactableValue = value; }

        public Image image
        {
            get
            {
                if (Object.IsNull(imageValue) && gameObject != null && gameObject.made) imageValue = GetComponent<Image>();
                return imageValue;
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent onClickEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => onClickEvent;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] internal bool isOnValue;
        [SerializeField] internal ToggleGroup groupValue;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get => groupValue; set => groupValue = value; }

        /// <summary>変わったときだけ onValueChanged を呼ぶ。組 (group) の中で on にすると、組のほかは off になる</summary>
        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                // A grouped toggle can always be turned off in this stub; Unity keeps it on when
                // its group does not allow switch off and no other toggle in the group is on.
                if (value && groupValue != null) groupValue.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>組にした Toggle のうち on は一つだけ (組の Toggle はシーンの中から group で探す)</summary>
    public class ToggleGroup : UIBehaviour
    {
        public void NotifyToggleOn(Toggle toggle)
        {
            // The stub finds group members by searching the root's whole tree, inactive ones
            // included; Unity's group only sees toggles that registered with it while enabled.
            foreach (Toggle other in transform.root.GetComponentsInChildren<Toggle>(true))
            {
                if (other != toggle && other.group == this) other.isOn = false;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] internal List<OptionData> optionList = new List<OptionData>();
        [SerializeField] internal int valueIndex;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options => optionList;

        /// <summary>Unity と同じく: 選択肢がないか同じ値なら何もしない。範囲に収めて onValueChanged を呼ぶ。</summary>
        public int value
        {
            get => valueIndex;
            set
            {
                if (value == valueIndex || optionList.Count == 0) return;
                valueIndex = Mathf.Clamp(value, 0, optionList.Count - 1);
                onValueChanged.Invoke(valueIndex);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) optionList.Add(new OptionData(s));
        }

        public void ClearOptions()
        {
            optionList.Clear();
            valueIndex = 0;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] internal string textValue = "";
        [SerializeField] internal Graphic placeholderValue;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>変わったときは onValueChanged を呼ぶ (Unity の text の setter と同じ)</summary>
        public string text
        {
            get => textValue;
            set
            {
                string v = value ?? "";
                if (v == textValue) return;
                textValue = v;
                onValueChanged.Invoke(v);
            }
        }

        public Graphic placeholder
        {
            get
            {
                if (Object.IsNull(placeholderValue) && gameObject != null && gameObject.made)
                    placeholderValue = transform.Find("Placeholder").GetComponent<Text>();
                return placeholderValue;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] internal float verticalNormalizedPositionValue = 1f;

        public float verticalNormalizedPosition
        {
            get => verticalNormalizedPositionValue;
            set => verticalNormalizedPositionValue = Mathf.Clamp01(value);
        }

        public virtual void SetLayoutVertical() { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// Both layout passes do nothing in this stub, so children are never moved or resized;
        /// Unity's layout groups arrange their children's RectTransforms.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Has no effect in this stub; Unity's fitter can resize its RectTransform to its content's
    /// preferred size.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] internal Color effectColorValue = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get => effectColorValue; set => effectColorValue = value; }
    }

    public class Outline : Shadow { }
}
