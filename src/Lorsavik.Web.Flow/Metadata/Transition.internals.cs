namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Class used for redirect to itself.
    /// </summary>
    internal class NoTransition : Transition
    {

        public NoTransition(State to)
        {
            this.To = to;
        }

        /// <summary>
        /// Staying on the same state adds no History entry.
        /// </summary>
        public override bool PushOnStack() { return false; }
    }
}
