using System.Web;
using System.Web.Mvc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Models.ViewModels;
using Newtonsoft.Json;
using QRCoder;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController : BaseController
    {
    }
}
