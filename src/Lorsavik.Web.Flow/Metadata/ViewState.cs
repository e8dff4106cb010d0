using System.Reflection;
using System.Diagnostics;

namespace Lorsavik.Web.Flow.Metadata
{
    [DebuggerDisplay("{Name, nq} : View")]
    public class ViewState : State
    {
        public ViewState() : base() { }

        /// <summary>
        /// Chains to the parameterless constructor so base initialisation runs before Name is set.
        /// </summary>
        public ViewState(string name)
            : this()
        {
            this.Name = name;
        }

        /// <summary>
        /// Path to view inside <c>ViewsRoot</c>.
        /// </summary>
        public string ViewPath { get; set; }


        /// <summary>
        /// Gets or sets the fields to bind in POST phase of binding mechanism.
        /// You can use multiple field names, seperated by single comma (no spaces between).
        /// </summary>
        /// <value>The include fields.</value>
        public string IncludeFields { get; set; }

        private MethodInfo fetchDataMethodInfo;
    }
}
