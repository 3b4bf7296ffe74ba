using System.Collections.Generic;
using System.Threading.Tasks;

namespace dorlaLio
{
    // The phone's devices, which each platform project registers in DependencyService.

    /// <summary>The payment screen for a saved pay order.</summary>
    public interface ICavenue
    {
        void Open(string orderId, string amount, string mobile, string email, string currency, string country);
    }

    public interface IRecordAudio
    {
        Task StartAsync();

        /// <summary>Stops recording and answers "path|seconds", or null when nothing was recorded.</summary>
        string StopFile();

        /// <summary>The file's bytes, or null when there is no such file.</summary>
        byte[] AudioFileBytes(string path);
    }

    public interface IPlayAudio
    {
        /// <summary>Keeps the picked audio as a file and answers "path|seconds".</summary>
        string PlayAudioTrack(byte[] audio);

        Task StartAsync(string path);
    }

    public interface IReadContacts
    {
        Task<List<Contact_Mob>> GetContactsAsync(bool refresh);

        /// <summary>The phone's contact groups, each as GroupId and DisplayName.</summary>
        Task<List<Contact_Mob>> GetGroupsTitlesAsync();
    }

    public interface ICloseApplication
    {
        void closeApplication();
    }
}
