/*
 * Setting Model to T makes OnStart create a fresh T per flow.
 */
namespace Lorsavik.Web.Flow.Metadata
{
    public abstract class WebflowModel<T> : WebflowModel
    {
        public WebflowModel(string name) : base(name)
        {
            Model = typeof(T);
        }
    }
}
