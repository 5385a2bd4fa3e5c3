// Stands for System.Web.Optimization (not served by any registry): named bundles of script and style
// files; Scripts.Render/Styles.Render write one tag per file, without bundling or minifying.
// An include may hold "{version}" (a version number) or "*" in its file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public string Path { get; }
        readonly List<string> _includes = new List<string>();

        public Bundle(string virtualPath) { Path = virtualPath; }

        public Bundle Include(params string[] virtualPaths)
        {
            _includes.AddRange(virtualPaths);
            return this;
        }

        public IEnumerable<string> Files()
        {
            foreach (var include in _includes)
            {
                var slash = include.LastIndexOf('/');
                var dir = include.Substring(0, slash + 1);
                var name = include.Substring(slash + 1);
                if (name.IndexOf('*') < 0 && name.IndexOf("{version}", StringComparison.Ordinal) < 0)
                {
                    yield return include;
                    continue;
                }
                var pattern = new Regex("^" + Regex.Escape(name).Replace(@"\{version}", @"\d+(\.\d+)*(-[A-Za-z0-9]+)?")
                    .Replace(@"\*", "[^/]*") + "$", RegexOptions.IgnoreCase);
                var physical = HostingEnvironment.MapPath(dir);
                if (!Directory.Exists(physical)) continue;
                foreach (var file in Directory.GetFiles(physical).Select(System.IO.Path.GetFileName)
                             .Where(f => pattern.IsMatch(f)).OrderBy(f => f, StringComparer.Ordinal))
                    yield return dir + file;
            }
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
        public Bundle GetBundleFor(string virtualPath) =>
            this.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();

        internal static IHtmlString Render(string format, string[] paths)
        {
            var sb = new StringBuilder();
            foreach (var path in paths)
                foreach (var file in Bundles.GetBundleFor(path)?.Files() ?? new[] { path })
                    sb.AppendFormat(format, HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(file))).AppendLine();
            return new HtmlString(sb.ToString());
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths) => BundleTable.Render("<script src=\"{0}\"></script>", paths);
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths) => BundleTable.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
    }
}
