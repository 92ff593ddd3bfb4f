/*
 * Checks each partial router as it is registered. When the router is the standard hierarchical
 * catalog router from pages to catalog content, a wrapping router that strips and adds the
 * configured ending is registered in its place; any other router is registered unchanged.
 */
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Commerce.Routing;
using EPiServer.Core;
using EPiServer.Framework.TypeScanner;
using EPiServer.Web.Routing;

namespace CommerceRewriteContentExtension
{
    /// <summary>
    /// CustomPartialRouteHandler Inherit from PartialRouteHandler
    /// </summary>
    public class CustomPartialRouteHandler : PartialRouteHandler
    {
        public CustomPartialRouteHandler(TypeRelater typeRelater) 
            : base(typeRelater)
        {
        }

        /// <summary>
        /// RegisterPartialRouter
        /// </summary>
        /// <param name="partialRouter"></param>
        public override void RegisterPartialRouter(PartialRouter partialRouter)
        {
            // The cast yields null for routers between other content types, so those skip the
            // replacement.
            var router = partialRouter as PartialRouter<PageData, CatalogContentBase>;
            if (router != null)
            {
                var catalogRouter = router.Router as HierarchicalCatalogPartialRouter;
                if (catalogRouter != null)
                {
                    // Replace the default catalog partial router with the custom partial router
                    partialRouter = new PartialRouter<PageData, CatalogContentBase>(new CustomHierarchicalCatalogPartialRouter(catalogRouter));
                }
            }
            
            // Only the possibly replaced router reaches the base, so the original catalog router
            // is not registered beside the custom one.
            base.RegisterPartialRouter(partialRouter);
        }
    }
}
