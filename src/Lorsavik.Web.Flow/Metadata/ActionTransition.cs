/*
 * Turns action names that start with '$' into transitions computed at run time from the flow's
 * history stack, rather than transitions declared on a state. TryParse splits the name into a key
 * and arguments, the constructor runs the matching function from Actions, and that function pops
 * History and returns the target state.
 */
using System.Collections.Generic;
using System;

namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Allows to transit to designated state by single method invocation.
    /// </summary>
    public class ActionTransition : Transition
    {
        public static Dictionary<string, Func<WebflowContext, string[], State>> Actions =
            new Dictionary<string, Func<WebflowContext, string[], State>>()
        {
            { "GoTo",  GoTo },
            { "Back", Back },
        };

        public ActionTransition(string action, WebflowContext context, string[] parameters)
        {
            // An action key missing from Actions makes this lookup throw KeyNotFoundException.
            this.To = Actions[action](context, parameters);
        }

        public static bool TryParse(string actionName, WebflowContext context, out Transition transition)
        {
            transition = null;
            if (actionName.StartsWith("$"))
            {
                // For "$GoTo:Review" the colon is at index 5, so action becomes "GoTo" and args
                // becomes ["Review"]. Without a colon the whole name after '$' is the action and
                // args stays empty.
                var argsBeginningIndex = actionName.IndexOf(':');
                var action = string.Empty;
                var args = new string[0];
                if (argsBeginningIndex > 0)
                {
                    action = actionName.Substring(1, argsBeginningIndex - 1);
                    args = actionName.Substring(argsBeginningIndex + 1, actionName.Length - argsBeginningIndex - 1).Split(',');
                }
                else
                {
                    action = actionName.Substring(1, actionName.Length - 1);
                }

                transition = new ActionTransition(action, context, args);
                return true;
            }

            return false;
        }

        private static State GoTo(WebflowContext context, string[] args)
        {
            var stateName = args[0];
            var state = context.Webflow[stateName];
            // Pops entries, the current one included, until the named state itself is popped;
            // ChangeState pushes it back afterwards. If the name is not in history, the stack is
            // emptied and null is returned. With no argument, args[0] throws.
            while (!String.Equals(context.History.Pop(), stateName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (context.History.Count == 0)
                    return null;
            }
            return state;
        }

        private static State Back(WebflowContext context, string[] args)
        {
            var currentStateName = context.History.Pop(); // the current state
            // With history [A, B, C] and C on top, C is popped as current and B becomes the
            // target; ChangeState then pushes B again. If only the current state is recorded, the
            // flow stays on it.
            var stateName = context.History.Count > 0 ? context.History.Pop() : currentStateName;

            return context.Webflow[stateName];
        }
    }
}
