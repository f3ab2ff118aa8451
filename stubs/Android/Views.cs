// Stand-in for Mono.Android's Android.Views: the keys that the app handles and their key events.
namespace Android.Views
{
    public enum Keycode
    {
        Back = 4,
        Menu = 82
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            this.Action = action;
            this.KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }
}
