// Stand-in for Xam.Plugin.FilePicker (not served here): the phone's file picker. It "picks" the
// file that the environment variable PHONE_PICK_FILE names, and gives null (cancelled) when that
// is unset or empty.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath, string fileName, byte[] dataArray)
        {
            FilePath = filePath;
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FilePath { get; }
        public string FileName { get; set; }
        public byte[] DataArray { get; }
    }
}

namespace Plugin.FilePicker
{
    using Plugin.FilePicker.Abstractions;

    public class FilePickerImplementation
    {
        public const string PickFileVariable = "PHONE_PICK_FILE";

        public Task<FileData> PickFile()
        {
            string path = Environment.GetEnvironmentVariable(PickFileVariable);
            if (string.IsNullOrEmpty(path))
                return Task.FromResult<FileData>(null);
            return Task.FromResult(new FileData(path, Path.GetFileName(path), File.ReadAllBytes(path)));
        }
    }

    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
    }
}
