/*
 * Hooks the catalog path change into startup by having the container supply the custom route
 * handler wherever a partial route handler is requested. The dependency attribute orders this
 * module after the core web initialization module.
 */
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;
using StructureMap;

namespace CommerceRewriteContentExtension.Initialization
{
    /// <summary>
    /// Module that registers the custom partial route handler for catalog content
    /// </summary>
    [ModuleDependency(typeof(EPiServer.Web.InitializationModule))]
    public class RewriteContentExtensionModule : IConfigurableModule, IInitializableModule
    {
        /// <summary>
        /// Specify dependencies
        /// </summary>
        /// <param name="context">StructureMap</param>
        public void ConfigureContainer(ServiceConfigurationContext context)
        {
            context.Container.Configure(c =>
            {
                // As a singleton, one handler instance serves every resolution of
                // PartialRouteHandler, so hierarchical catalog routers registered through it pass
                // through its override.
                c.ForSingletonOf<PartialRouteHandler>().Use<CustomPartialRouteHandler>();
            });
        }

        /// <summary>
        /// Module initializer
        /// </summary>
        /// <param name="context">InitializationEngine</param>
        public void Initialize(InitializationEngine context)
        {
        }

        /// <summary>
        /// Module uninitializer
        /// </summary>
        /// <param name="context">InitializationEngine</param>
        public void Uninitialize(InitializationEngine context)
        {
        }
    }
}
