namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Interface <see cref="IExecutionObject"/>: an element of a webflow that a request executes, a state or a transition
    /// </summary>
    public interface IExecutionObject
    {
    }
}
