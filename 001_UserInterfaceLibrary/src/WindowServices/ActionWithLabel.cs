/*
 * Pairs a button label with an action. Command wraps whatever the action is at the moment it is
 * read, so actions added later appear in commands fetched afterwards.
 */
using System;
using System.Windows.Input;

namespace UserInterfaceLibrary.WindowServices
{
    public class ActionWithLabel
    {
        public ICommand Command
        {
            get
            {
                return new UtilitiesLib.GenericCommand(Action);
            }
        }

        public Action Action { get; private set; }

        public string Label { get; }

        public ActionWithLabel(string label, Action action)
        {
            Label = label;
            Action = action;
        }

        public void AddFurtherAction(Action action)
        {
            // Builds a multicast delegate that runs the actions in the order they were added. If
            // Action was null, the result is just the new action.
            Action = (Action)Delegate.Combine(Action, action);
        }
    }
}
