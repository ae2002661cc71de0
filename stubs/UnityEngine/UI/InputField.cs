// Stand-in for Unity UI's InputField (no Unity here, there is no on-screen keyboard): a tap focuses it, the keys typed while it has the focus add to the text, and Return ends the edit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public bool isFocused { get; private set; }

        // The caret has nothing to act on here.
        public int selectionFocusPosition
        {
            set { }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable())
                ActivateInputField();
        }

        void Update()
        {
            if (!isFocused || !interactable)
                return;

            text += Input.inputString;
            if (Input.GetKeyDown(KeyCode.Return))
            {
                isFocused = false;
                onEndEdit.Invoke(text);
            }
        }

        void OnDisable()
        {
            isFocused = false;
        }
    }
}
