namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Class <see cref="SubflowState"/>
    /// </summary>
    public class SubflowState : State
    {
        /// <summary>
        /// Gets or Sets the Flow Name
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// Gets or Sets the Model Field
        /// </summary>
        public string ModelField { get; set; }
    }
}
