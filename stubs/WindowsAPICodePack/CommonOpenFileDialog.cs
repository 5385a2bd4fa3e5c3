// Stands for Microsoft.WindowsAPICodePack's folder dialog (not served by a registry), as 013 ReCalc calls it.
// Compile-only: the Windows shell dialog does not exist here.
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog() => throw new PlatformNotSupportedException("Диалог выбора папки есть только в Windows");
    }
}
