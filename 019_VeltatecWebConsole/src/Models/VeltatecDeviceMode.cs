namespace Veltatec.WebConsole.Models
{
    public static class VeltatecDeviceMode
    {
        public static string GetMessage(int mode)
        {
            // The mode is padded to four digits, so 3 gives "VeltatecDeviceMode0003".
            return Resources.Resources.ResourceManager.GetString($"VeltatecDeviceMode{mode:D4}", Resources.Resources.Culture)
                ?? Resources.Resources.VeltatecDeviceModeEmpty;
        }
    }
}
