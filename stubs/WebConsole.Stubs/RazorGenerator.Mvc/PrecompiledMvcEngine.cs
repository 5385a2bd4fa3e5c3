// Stands for RazorGenerator.Mvc's precompiled view engine (not served by any registry): finds the view
// classes compiled from .cshtml (namespace ASP, in the given assemblies, else in all the site's) by their
// [PageVirtualPath], or by the class name RazorGenerator derives from that path, and renders them without
// a .cshtml on disk. Register it as a view engine and with VirtualPathFactoryManager.RegisterVirtualPathFactory
// so that Layout and _ViewStart resolve.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.Compilation;
using System.Web.Mvc;
using System.Web.WebPages;

namespace RazorGenerator.Mvc
{
    public class PrecompiledMvcEngine : VirtualPathProviderViewEngine, IVirtualPathFactory
    {
        readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public PrecompiledMvcEngine(params Assembly[] assemblies)
        {
            if (assemblies.Length == 0)
                assemblies = BuildManager.GetReferencedAssemblies().Cast<Assembly>().ToArray();
            foreach (var type in assemblies.SelectMany(Types)
                         .Where(t => t.Namespace == "ASP" && typeof(WebPageRenderingBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var attribute = type.GetCustomAttribute<PageVirtualPathAttribute>();
                if (attribute != null) _types[attribute.VirtualPath] = type;
                _types[type.FullName] = type;
            }
            ViewLocationFormats = MasterLocationFormats = PartialViewLocationFormats =
                new[] { "~/Views/{1}/{0}.cshtml", "~/Views/Shared/{0}.cshtml" };
            AreaViewLocationFormats = AreaMasterLocationFormats = AreaPartialViewLocationFormats =
                new[] { "~/Areas/{2}/Views/{1}/{0}.cshtml", "~/Areas/{2}/Views/Shared/{0}.cshtml" };
            FileExtensions = new[] { "cshtml" };
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        Type Find(string virtualPath)
        {
            return _types.TryGetValue(virtualPath, out var type)
                || _types.TryGetValue("ASP._Page_" + Regex.Replace(virtualPath.TrimStart('~', '/'), @"\W", "_"), out type)
                ? type : null;
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath) => Exists(virtualPath);

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath) =>
            new PrecompiledView(partialPath, Find(partialPath), false);

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath) =>
            new PrecompiledView(viewPath, Find(viewPath), true);

        public bool Exists(string virtualPath) => Find(virtualPath) != null;

        public object CreateInstance(string virtualPath)
        {
            var page = (WebPageExecutingBase)Activator.CreateInstance(Find(virtualPath));
            page.VirtualPath = virtualPath;
            return page;
        }
    }

    public class PrecompiledView : IView
    {
        readonly string _virtualPath;
        readonly Type _type;
        readonly bool _runViewStart;

        public PrecompiledView(string virtualPath, Type type, bool runViewStart)
        {
            _virtualPath = virtualPath;
            _type = type;
            _runViewStart = runViewStart;
        }

        public void Render(ViewContext viewContext, TextWriter writer)
        {
            var page = (WebViewPage)Activator.CreateInstance(_type);
            page.VirtualPath = _virtualPath;
            page.ViewContext = viewContext;
            page.ViewData = viewContext.ViewData;
            page.InitHelpers();
            var startPage = _runViewStart ? StartPage.GetStartPage(page, "_ViewStart", new[] { "cshtml" }) : null;
            page.ExecutePageHierarchy(new WebPageContext(viewContext.HttpContext, null, null), writer, startPage);
        }
    }
}
