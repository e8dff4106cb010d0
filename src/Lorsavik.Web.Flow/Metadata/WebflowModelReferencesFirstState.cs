namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Class <see cref="WebflowModelReferencesFirstState"/>
    /// </summary>
     public class WebflowModelReferencesFirstState
     {
        /// <summary>
        /// Reference to a State; null until something assigns it.
        /// </summary>
        public State FirstState { get; set; }
     }
}
