using System;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Global.Helpers
{
    public static class HtmlHelpers
    {
        /// <summary>
        /// A menu item (Bootstrap nav) linking to an action, marked active on that action's page.
        /// </summary>
        public static MvcHtmlString IconMenuLink(this HtmlHelper html, string text, string action, string controller)
        {
            var route = html.ViewContext.RouteData.Values;
            var active = string.Equals((string)route["action"], action, StringComparison.OrdinalIgnoreCase)
                         && string.Equals((string)route["controller"], controller, StringComparison.OrdinalIgnoreCase);
            var url = new UrlHelper(html.ViewContext.RequestContext).Action(action, controller);
            return MvcHtmlString.Create($"<li{(active ? " class=\"active\"" : "")}><a href=\"{HttpUtility.HtmlAttributeEncode(url)}\">"
                + $"<span class=\"glyphicon glyphicon-chevron-right\"></span> {HttpUtility.HtmlEncode(text)}</a></li>");
        }

        public static MvcHtmlString Round(this HtmlHelper html, double value, int numberOfDigits)
        {
            return MvcHtmlString.Create(HttpUtility.HtmlEncode(Math.Round(value, numberOfDigits).ToString("F" + Math.Max(0, numberOfDigits))));
        }

        /// <summary>
        /// The value rounded to the given digits; <paramref name="emptyText"/> (HTML) for no value,
        /// or for zero when <paramref name="emptyIfZero"/> (an uncertainty that was not computed).
        /// </summary>
        public static MvcHtmlString RoundFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression,
            int numberOfDigits, bool emptyIfZero, string emptyText)
        {
            var value = Value(html, expression);
            return value == null || emptyIfZero && value == 0 ? MvcHtmlString.Create(emptyText) : Round(html, value.Value, numberOfDigits);
        }

        /// <summary>
        /// The value rounded by its uncertainty (RoundHelpers.RoundSign).
        /// </summary>
        public static MvcHtmlString RoundSignFor<TModel, TValue, TUncertainty>(this HtmlHelper<TModel> html,
            Expression<Func<TModel, TValue>> expression, Expression<Func<TModel, TUncertainty>> uncertainty)
        {
            RoundHelpers.RoundSign(Value(html, expression) ?? 0, Value(html, uncertainty) ?? 0, out var rounded, out var digits);
            return Round(html, rounded, digits);
        }

        /// <summary>
        /// An uncertainty rounded by itself; <paramref name="emptyText"/> (HTML) when it is not positive.
        /// </summary>
        public static MvcHtmlString RoundSignFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, string emptyText)
        {
            var value = Value(html, expression);
            return value > 0 ? RoundSignFor(html, expression, expression) : MvcHtmlString.Create(emptyText);
        }

        /// <summary>
        /// Column headers of a list shown a page at a time (NPoco's Page), as MVC gives them for lists.
        /// </summary>
        public static MvcHtmlString DisplayNameFor<TModel, TValue>(this HtmlHelper<NPoco.Page<TModel>> html, Expression<Func<TModel, TValue>> expression)
        {
            var metadata = ModelMetadata.FromLambdaExpression(expression, new ViewDataDictionary<TModel>());
            return MvcHtmlString.Create(HttpUtility.HtmlEncode(metadata.DisplayName ?? metadata.PropertyName));
        }

        public static MvcHtmlString Json(this HtmlHelper html, object value)
        {
            return MvcHtmlString.Create(JsonConvert.SerializeObject(value));
        }

        private static double? Value<TModel, TValue>(HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression)
        {
            var value = ModelMetadata.FromLambdaExpression(expression, html.ViewData).Model;
            return value == null ? (double?)null : Convert.ToDouble(value);
        }
    }
}
