// Stands for PagedList.Mvc's Html.PagedListPager (not served by any registry), called here with NPoco's
// Page<T>: a Bootstrap pagination list (previous, up to 10 page numbers around the current one, next),
// shown when there is more than one page.
using System;
using System.Text;
using System.Web.Mvc;
using NPoco;

namespace Veltatec.WebConsole.Global.Helpers
{
    public static class PagedListPagerExtensions
    {
        public static MvcHtmlString PagedListPager<T>(this HtmlHelper html, Page<T> list, Func<int, string> generatePageUrl)
        {
            var pages = (int)list.TotalPages;
            if (pages <= 1) return MvcHtmlString.Empty;
            var current = (int)Math.Max(1, Math.Min(list.CurrentPage, pages));
            var first = Math.Max(1, Math.Min(current - 5, pages - 9));
            var last = Math.Min(pages, first + 9);
            var sb = new StringBuilder("<div class=\"pagination-container\"><ul class=\"pagination\">");
            Item(sb, current > 1 ? "" : "disabled", generatePageUrl(current - 1), "&laquo;");
            for (var page = first; page <= last; page++)
                Item(sb, page == current ? "active" : "", generatePageUrl(page), page.ToString());
            Item(sb, current < pages ? "" : "disabled", generatePageUrl(current + 1), "&raquo;");
            return MvcHtmlString.Create(sb.Append("</ul></div>").ToString());
        }

        static void Item(StringBuilder sb, string css, string url, string text)
        {
            sb.AppendFormat("<li class=\"{0}\">", css);
            sb.Append(css == "" ? $"<a href=\"{System.Web.HttpUtility.HtmlAttributeEncode(url)}\">{text}</a>" : $"<span>{text}</span>");
            sb.Append("</li>");
        }
    }
}
