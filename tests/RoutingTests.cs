/*
 * Tests the extension's jobs through its module, handler and router as the host joins them.
 */
using CommerceRewriteContentExtension.Initialization;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Commerce.Routing;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;
using EPiServer.Web.Routing.Segments;
using StructureMap;
using Xunit;

namespace CommerceRewriteContentExtension.Tests
{
    /// <summary>
    /// One test a job, in one class as they share SiteDefinition.Current
    /// </summary>
    public class RoutingTests
    {
        private readonly CatalogContentBase _root = new CatalogContentBase();
        private readonly CatalogContentBase _shirt = new CatalogContentBase { RouteSegment = "shirt" };
        private readonly PageData _start = new PageData { ContentLink = new ContentReference(5) };
        private readonly PageData _rootPage = new PageData { ContentLink = new ContentReference(1) };
        private readonly Container _container = new Container();
        private readonly PartialRouteHandler _handler;

        /// <summary>
        /// xUnit runs this constructor before every test, so each test gets a fresh tree, container
        /// and handler, and SiteDefinition.Current is reset from whatever an earlier test left in
        /// it.
        /// </summary>
        public RoutingTests()
        {
            _root.Children.Add(new CatalogContentBase { RouteSegment = "mens", Children = { _shirt } });
            SiteDefinition.Current = new SiteDefinition { StartPage = _start.ContentLink, RootPage = _rootPage.ContentLink };
            // Only ConfigureContainer is called; the handler fetched next must already be the
            // extension's own.
            new RewriteContentExtensionModule().ConfigureContainer(new ServiceConfigurationContext(_container));
            _handler = _container.GetInstance<PartialRouteHandler>();
            // The starting point given here is null, yet the tests below expect routing from the
            // start page in SiteDefinition.Current, so the registered router is expected to take
            // its start from there.
            _handler.RegisterPartialRouter(new PartialRouter<PageData, CatalogContentBase>(new HierarchicalCatalogPartialRouter(() => null, _root, true)));
        }

        private object Route(PageData page, string path)
        {
            return _handler.RoutePartial(page, new SegmentContext { RemainingPath = path });
        }

        [Fact]
        public void StartupHandsOutOneCustomHandler()
        {
            Assert.IsType<CustomPartialRouteHandler>(_handler);
            // The second lookup must return the same instance, so every router registered on the
            // handler is kept in one place.
            Assert.Same(_handler, _container.GetInstance<PartialRouteHandler>());
        }

        [Fact]
        public void RegistrationSwapsOnlyTheCatalogRouter()
        {
            // Registering the Commerce router must leave exactly one router, a replacement that
            // keeps the same catalog root and SEO flag.
            var registered = (PartialRouter<PageData, CatalogContentBase>)Assert.Single(_handler.Routers);
            var custom = Assert.IsType<CustomHierarchicalCatalogPartialRouter>(registered.Router);
            Assert.Same(_root, custom.CommerceRoot);
            Assert.True(custom.EnableOutgoingSeoUri);

            // Routers of any other type must be stored as given, after the first.
            var other = new PartialRouter<PageData, PageData>(null);
            _handler.RegisterPartialRouter(other);
            Assert.Same(other, _handler.Routers[1]);
        }

        [Fact]
        public void IncomingPathLosesItsEnding()
        {
            // These expectations assume Settings.ContentExtension, read from appSettings, is
            // .html; a path without the ending must route the same way.
            Assert.Same(_shirt, Route(_start, "mens/shirt.html"));
            Assert.Same(_shirt, Route(_start, "mens/shirt"));
            // A null path must give null rather than throw.
            Assert.Null(Route(_start, null));
            // The root page is not a starting point while a start page is set.
            Assert.Null(Route(_rootPage, "mens/shirt"));

            // With no start page, routing must fall back to the root page.
            SiteDefinition.Current.StartPage = null;
            Assert.Same(_shirt, Route(_rootPage, "mens/shirt.html"));
        }

        [Fact]
        public void OutgoingLinkGetsTheEndingOnce()
        {
            // The catalog path mens/shirt gets the ending once, giving mens/shirt.html.
            Assert.Equal("mens/shirt.html", _handler.GetPartialVirtualPath(_shirt, "en").PartialVirtualPath);
            // A segment that already ends in .html must not get a second ending.
            _shirt.RouteSegment = "shirt.html";
            Assert.Equal("mens/shirt.html", _handler.GetPartialVirtualPath(_shirt, "en").PartialVirtualPath);
            // Content outside the tree has no path, so the handler gives null instead of a link
            // made of the ending alone.
            Assert.Null(_handler.GetPartialVirtualPath(new CatalogContentBase(), "en"));
        }
    }
}
