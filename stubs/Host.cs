/*
 * A plain stand-in for the host, EPiServer CMS and Commerce: only the members that the extension
 * calls, a route handler that keeps its routers and routes through them, and a catalog tree with
 * the hierarchical catalog router that looks paths up in it and builds paths from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Routing;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.Web.Routing;
using EPiServer.Web.Routing.Segments;
using StructureMap;

namespace EPiServer.Core
{
    public class ContentReference
    {
        public ContentReference(int id)
        {
            ID = id;
        }

        public int ID { get; }

        public static bool IsNullOrEmpty(ContentReference contentLink)
        {
            return contentLink == null || contentLink.ID == 0;
        }

        /// <summary>
        /// This stub compares only ID, while the real ContentReference also compares WorkID and
        /// ProviderName, so two versions of one item count as equal here.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ContentReference other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }

    public class PageData
    {
        public ContentReference ContentLink { get; set; }
    }
}

namespace EPiServer.Web
{
    public class SiteDefinition
    {
        public static SiteDefinition Current { get; set; } = new SiteDefinition();

        public ContentReference StartPage { get; set; }

        public ContentReference RootPage { get; set; }
    }

    public class InitializationModule
    {
    }
}

namespace EPiServer.Web.Routing.Segments
{
    public class SegmentContext
    {
        public string RemainingPath { get; set; }
    }
}

namespace EPiServer.Web.Routing
{
    public class PartialRouteData
    {
        public string PartialVirtualPath { get; set; }
    }

    public interface IPartialRouter<TContent, TRoutedData>
    {
        object RoutePartial(TContent content, SegmentContext segmentContext);

        PartialRouteData GetPartialVirtualPath(TRoutedData content, string language, RouteValueDictionary routeValues, RequestContext requestContext);
    }

    public class PartialRouter
    {
    }

    public class PartialRouter<TContent, TRoutedData> : PartialRouter
    {
        public PartialRouter(IPartialRouter<TContent, TRoutedData> router)
        {
            Router = router;
        }

        public IPartialRouter<TContent, TRoutedData> Router { get; }
    }

    public class PartialRouteHandler
    {
        public PartialRouteHandler(EPiServer.Framework.TypeScanner.TypeRelater typeRelater)
        {
        }

        public IList<PartialRouter> Routers { get; } = new List<PartialRouter>();

        public virtual void RegisterPartialRouter(PartialRouter partialRouter)
        {
            Routers.Add(partialRouter);
        }

        public object RoutePartial(PageData content, SegmentContext segmentContext)
        {
            return Routers.OfType<PartialRouter<PageData, CatalogContentBase>>().Select(r => r.Router.RoutePartial(content, segmentContext)).FirstOrDefault(found => found != null);
        }

        public PartialRouteData GetPartialVirtualPath(CatalogContentBase content, string language)
        {
            return Routers.OfType<PartialRouter<PageData, CatalogContentBase>>().Select(r => r.Router.GetPartialVirtualPath(content, language, null, null)).FirstOrDefault(path => path != null);
        }
    }
}

namespace EPiServer.Framework
{
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(Type dependency)
        {
        }
    }
}

namespace EPiServer.Framework.TypeScanner
{
    public class TypeRelater
    {
    }
}

namespace EPiServer.Framework.Initialization
{
    public class InitializationEngine
    {
    }

    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);

        void Uninitialize(InitializationEngine context);
    }
}

namespace EPiServer.ServiceLocation
{
    public interface IConfigurableModule : EPiServer.Framework.Initialization.IInitializableModule
    {
        void ConfigureContainer(ServiceConfigurationContext context);
    }

    public class ServiceConfigurationContext
    {
        public ServiceConfigurationContext(IContainer container)
        {
            Container = container;
        }

        public IContainer Container { get; }
    }
}

namespace EPiServer.Commerce.Catalog.ContentTypes
{
    public class CatalogContentBase
    {
        public string RouteSegment { get; set; }

        public List<CatalogContentBase> Children { get; } = new List<CatalogContentBase>();
    }
}

namespace EPiServer.Commerce.Routing
{
    /// <summary>
    /// Routes the path below the starting page to catalog content by route segments, and back
    /// </summary>
    public class HierarchicalCatalogPartialRouter : IPartialRouter<PageData, CatalogContentBase>
    {
        private readonly Func<ContentReference> _routeStartingPoint;

        public HierarchicalCatalogPartialRouter(Func<ContentReference> routeStartingPoint, CatalogContentBase commerceRoot, bool enableOutgoingSeoUri)
        {
            _routeStartingPoint = routeStartingPoint;
            CommerceRoot = commerceRoot;
            EnableOutgoingSeoUri = enableOutgoingSeoUri;
        }

        public CatalogContentBase CommerceRoot { get; }

        public bool EnableOutgoingSeoUri { get; }

        /// <summary>
        /// Unlike the Commerce router, this stub never writes RemainingPath or RoutedContentLink
        /// back into the segment context, and it returns content only when every segment matches a
        /// child.
        /// </summary>
        public virtual object RoutePartial(PageData content, SegmentContext segmentContext)
        {
            var node = Equals(content.ContentLink, _routeStartingPoint()) ? CommerceRoot : null;
            foreach (var segment in (segmentContext.RemainingPath ?? "").Split('/'))
            {
                node = node?.Children.Find(child => child.RouteSegment == segment);
            }

            return node;
        }

        /// <summary>
        /// Builds the path from route segments alone and ignores language and the stored
        /// EnableOutgoingSeoUri, which in the Commerce router makes outgoing links use the
        /// content's SEO URI.
        /// </summary>
        public virtual PartialRouteData GetPartialVirtualPath(CatalogContentBase content, string language, RouteValueDictionary routeValues, RequestContext requestContext)
        {
            var path = PathBelow(CommerceRoot, content);
            return path == null ? null : new PartialRouteData { PartialVirtualPath = path.TrimStart('/') };
        }

        private static string PathBelow(CatalogContentBase node, CatalogContentBase content)
        {
            return node == content ? node.RouteSegment : node.Children.Select(child => PathBelow(child, content)).Where(path => path != null).Select(path => node.RouteSegment + "/" + path).FirstOrDefault();
        }
    }
}
