/*
 * Strips a configured ending from incoming catalog paths before the normal catalog lookup, and
 * appends that ending to the catalog paths it builds for links. It wraps the standard hierarchical
 * catalog router. It takes over that router's catalog root and outgoing SEO setting, then leaves
 * all lookup and path building to the base class between its two string adjustments.
 */
using System;
using System.Web.Routing;
using EPiServer.Commerce.Catalog;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.Web.Routing;
using EPiServer.Web.Routing.Segments;
using RewriteContentExtension;
using EPiServer.Commerce.Routing;
using EPiServer.Web;

namespace CommerceRewriteContentExtension
{
    /// <summary>
    /// CustomHierarchicalCatalogPartialRouter Inherit from HierarchicalCatalogPartialRouter
    /// </summary>
    public class CustomHierarchicalCatalogPartialRouter : HierarchicalCatalogPartialRouter
    {
        /// <summary>
        /// The start page is read through a delegate, so each use sees the current site's value.
        /// When the start page is empty, the site's root page is used instead.
        /// </summary>
        public CustomHierarchicalCatalogPartialRouter(HierarchicalCatalogPartialRouter baseRouter) 
            :
            base(() => ContentReference.IsNullOrEmpty(SiteDefinition.Current.StartPage) ? SiteDefinition.Current.RootPage : SiteDefinition.Current.StartPage,
                baseRouter.CommerceRoot, baseRouter.EnableOutgoingSeoUri)
        {
        }

        /// <summary>
        /// Override RoutePartial partial to check and remove extension in url
        /// </summary>
        /// <param name="content">PageData</param>
        /// <param name="segmentContext">SegmentContext</param>
        /// <returns>PageData</returns>
        public override object RoutePartial(PageData content, SegmentContext segmentContext)
        {
            // The null checks let a missing context or an absent remaining path pass to the base
            // router unchanged.
            if (segmentContext != null && segmentContext.RemainingPath != null && segmentContext.RemainingPath.EndsWith(Settings.ContentExtension))
            {
                // Cutting at the last occurrence removes only the trailing ending. With an ending
                // of .html, for example, mens/shirt.html becomes mens/shirt before the base looks
                // up the product or category.
                segmentContext.RemainingPath = segmentContext.RemainingPath.Substring(0, segmentContext.RemainingPath.LastIndexOf(Settings.ContentExtension));
            }

            return base.RoutePartial(content, segmentContext);
        }

        /// <summary>
        /// Override GetPartialVirtualPath partial to check and add extension to url
        /// </summary>
        /// <param name="content">CatalogContentBase</param>
        /// <param name="language">Language</param>
        /// <param name="routeValues">RouteValueDictionary</param>
        /// <param name="requestContext">RequestContext</param>
        /// <returns>PartialRouteData</returns>
        public override PartialRouteData GetPartialVirtualPath(CatalogContentBase content, string language, RouteValueDictionary routeValues, RequestContext requestContext)
        {
            var partialRouterData = base.GetPartialVirtualPath(content, language, routeValues, requestContext);
            // The base can return null when it builds no path. The EndsWith test keeps a path that
            // already carries the ending from getting it twice.
            if (partialRouterData != null && partialRouterData.PartialVirtualPath != null && !partialRouterData.PartialVirtualPath.EndsWith(Settings.ContentExtension))
            {
                partialRouterData.PartialVirtualPath += Settings.ContentExtension;
            }

            return partialRouterData;
        }
    }
}
