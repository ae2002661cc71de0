// Stand-in for Unity UI's InputField (no Unity here, there is no on-screen keyboard): the text, and the event fired when editing ends.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        // The caret and keyboard focus have nothing to act on here.
        public int selectionFocusPosition
        {
            set { }
        }

        public void ActivateInputField()
        {
        }
    }
}
