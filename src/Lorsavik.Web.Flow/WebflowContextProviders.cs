namespace Lorsavik.Web.Flow
{
    using System.Web.UI;

    /// <summary>
    /// The class is to provide a webflow context
    /// </summary>
    public static class WebflowContextProviders
    {
        static WebflowContextProviders()
        {
            // The two built-in locations. Any other key a policy returns needs a provider added
            // here. LosFormatter(true, ...) MACs the hidden-field payload using the given string
            // as the key modifier.
            Providers = new WebflowContextProviderDictionary
                            {
                                {
                                    "TempData", new TempDataWebflowContextProvider()
                                },
                                {
                                    "HiddenField", new HiddenFieldWebflowContextProvider(new LosFormatterWrapper(new LosFormatter(true, "Lorsavik.Web.Flow")))
                                }
                            };
        }

        /// <summary>
        /// The Gets and Sets of providers
        /// </summary>
        public static WebflowContextProviderDictionary Providers { get; set; }
    }
}
