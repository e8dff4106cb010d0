namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Class <see cref="WebflowModelHasElements"/>
    /// </summary>
     public class WebflowModelHasElements
    {
        public State WebflowModel { get; set; }
    }
}
