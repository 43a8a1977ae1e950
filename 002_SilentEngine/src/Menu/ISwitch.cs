/*
 * Contract for a control that holds an array of string states and reports changes through a
 * callback taking a label and a state.
 */
namespace SilentEngine.Menu
{
    public delegate void StateChanged(string label, string state);

    public interface ISwitch
    {
        event StateChanged StateChangedEvent;

        string[] States { get; set; }

        string ActiveState();

        void Left();

        void Right();

        void Next();
    }
}
