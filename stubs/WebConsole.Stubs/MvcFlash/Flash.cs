// Stands for MvcFlash.Core (not served by any registry): Flash.Success/Error/Warning keep a message in the
// session until the next page shows it with Html.Flash() (Bootstrap alerts).
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using MvcFlash.Core.Models;

namespace MvcFlash.Core.Models
{
    public class FlashMessage
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}

namespace MvcFlash.Core
{
    public static class FlashMessages
    {
        const string Key = "MvcFlash.Messages";

        public static void Push(FlashMessage message)
        {
            var session = HttpContext.Current.Session;
            var list = session[Key] as List<FlashMessage> ?? new List<FlashMessage>();
            list.Add(message);
            session[Key] = list;
        }

        public static List<FlashMessage> Pop()
        {
            var session = HttpContext.Current.Session;
            var list = session[Key] as List<FlashMessage> ?? new List<FlashMessage>();
            session.Remove(Key);
            return list;
        }
    }
}

namespace MvcFlash.Core.Extensions
{
    public static class Flash
    {
        public static void Success(string title, string content) => Push("success", title, content);
        public static void Error(string title, string content) => Push("danger", title, content);
        public static void Warning(string title, string content) => Push("warning", title, content);

        static void Push(string type, string title, string content) =>
            Core.FlashMessages.Push(new FlashMessage { Type = type, Title = title, Content = content });
    }

    public static class FlashHtmlExtensions
    {
        public static MvcHtmlString Flash(this HtmlHelper html)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var m in Core.FlashMessages.Pop())
                sb.AppendFormat("<div class=\"alert alert-{0} alert-dismissible\" role=\"alert\"><button type=\"button\" class=\"close\" data-dismiss=\"alert\">&times;</button><strong>{1}</strong> {2}</div>",
                    m.Type, html.Encode(m.Title), html.Encode(m.Content));
            return MvcHtmlString.Create(sb.ToString());
        }
    }
}
