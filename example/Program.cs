/*
 * Does the host's part at startup, then routes each path given on the command line for the start
 * page through the registered routers and prints the catalog content found and its link.
 */
using System;
using CommerceRewriteContentExtension.Initialization;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Commerce.Routing;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;
using EPiServer.Web.Routing.Segments;

namespace CommerceRewriteContentExtension.Example
{
    /// <summary>
    /// Command-line start of the extension
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Builds a small catalog, then routes each command-line argument through the extension's
        /// handler and prints what it found and the link built back for it.
        /// </summary>
        public static void Main(string[] args)
        {
            // ConfigureContainer runs before Initialize, as the host orders them, so the
            // GetInstance call below returns the handler the module registered and not a plain
            // one.
            var container = new StructureMap.Container();
            var module = new RewriteContentExtensionModule();
            module.ConfigureContainer(new ServiceConfigurationContext(container));
            module.Initialize(new EPiServer.Framework.Initialization.InitializationEngine());

            // Start page 5 and root page 1 go into the static SiteDefinition.Current, which
            // routing reads, so it must be set before any path is routed.
            var start = new PageData { ContentLink = new ContentReference(5) };
            SiteDefinition.Current = new SiteDefinition { StartPage = start.ContentLink, RootPage = new ContentReference(1) };
            var root = new CatalogContentBase();
            // Gives the root, which has no segment of its own, two branches: mens with shirt below
            // it, and womens with dress below it.
            foreach (var pair in new[] { new[] { "mens", "shirt" }, new[] { "womens", "dress" } })
            {
                root.Children.Add(new CatalogContentBase { RouteSegment = pair[0], Children = { new CatalogContentBase { RouteSegment = pair[1] } } });
            }

            var handler = container.GetInstance<PartialRouteHandler>();
            handler.RegisterPartialRouter(new PartialRouter<PageData, CatalogContentBase>(new HierarchicalCatalogPartialRouter(() => start.ContentLink, root, true)));
            foreach (var path in args)
            {
                // An argument such as mens/shirt, with or without the configured ending, should
                // find shirt, as the tests expect for .html; a path such as mens/socks matches no
                // child and prints nothing found.
                var found = handler.RoutePartial(start, new SegmentContext { RemainingPath = path }) as CatalogContentBase;
                Console.WriteLine(path + ": " + (found == null ? "nothing found" : found.RouteSegment + ", link " + handler.GetPartialVirtualPath(found, "en").PartialVirtualPath));
            }
        }
    }
}
