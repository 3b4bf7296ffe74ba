// Stand-ins for the phone's devices, registered in DependencyService as a platform project does:
// the address book (read from the JSON file that PHONE_CONTACTS_FILE names, each contact handed over
// selected), the microphone (writes a real, silent WAV file as long as the recording lasted), the
// audio player (keeps the picked audio as a file; playing only prints) and closing the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dorlaLio;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PhoneHost
{
    public static class Devices
    {
        public const string ContactsFileVariable = "PHONE_CONTACTS_FILE";
        public static string AudioFolder { get; } = Path.Combine(Path.GetTempPath(), "phonehost-audio");

        public static void Register()
        {
            DependencyService.Register<IReadContacts, AddressBook>();
            DependencyService.Register<IRecordAudio, Microphone>();
            DependencyService.Register<IPlayAudio, AudioPlayer>();
            DependencyService.Register<ICloseApplication, AppCloser>();
        }

        /// <summary>Length in whole seconds of a PCM WAV file, 0 when it is not one.</summary>
        public static int WavSeconds(byte[] wav)
        {
            if (wav == null || wav.Length < 44 || System.Text.Encoding.ASCII.GetString(wav, 0, 4) != "RIFF")
                return 0;
            int byteRate = BitConverter.ToInt32(wav, 28);
            return byteRate > 0 ? (wav.Length - 44) / byteRate : 0;
        }

        public static string SaveAudio(byte[] audio, string extension)
        {
            Directory.CreateDirectory(AudioFolder);
            string path = Path.Combine(AudioFolder, "audio_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension);
            File.WriteAllBytes(path, audio);
            return path;
        }
    }

    class AddressBook : IReadContacts
    {
        static List<Contact_Mob> Read()
        {
            string path = Environment.GetEnvironmentVariable(Devices.ContactsFileVariable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new List<Contact_Mob>();
            var contacts = JsonConvert.DeserializeObject<List<Contact_Mob>>(File.ReadAllText(path)) ?? new List<Contact_Mob>();
            contacts.ForEach(c => c.IsSelect = true);
            return contacts;
        }

        public Task<List<Contact_Mob>> GetContactsAsync(bool refresh) => Task.FromResult(Read());

        public Task<List<Contact_Mob>> GetGroupsTitlesAsync()
        {
            return Task.FromResult(Read().Where(c => !string.IsNullOrEmpty(c.GroupId)).Select(c => c.GroupId).Distinct()
                .Select(g => new Contact_Mob { GroupId = g, DisplayName = g }).ToList());
        }
    }

    class Microphone : IRecordAudio
    {
        static DateTime? started;

        public Task StartAsync()
        {
            started = DateTime.Now;
            Phone.Log("RECORDING");
            return Task.CompletedTask;
        }

        public string StopFile()
        {
            if (started == null)
                return null;
            int seconds = (int)Math.Round((DateTime.Now - started.Value).TotalSeconds);
            started = null;
            const int sampleRate = 8000;
            int dataLength = seconds * sampleRate * 2;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + dataLength);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(sampleRate);
                writer.Write(sampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(dataLength);
                writer.Write(new byte[dataLength]);
                writer.Flush();
                return Devices.SaveAudio(stream.ToArray(), ".wav") + "|" + seconds;
            }
        }

        public byte[] AudioFileBytes(string path) => File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    class AudioPlayer : IPlayAudio
    {
        public string PlayAudioTrack(byte[] audio)
        {
            int seconds = Devices.WavSeconds(audio);
            return Devices.SaveAudio(audio, seconds > 0 ? ".wav" : ".mp3") + "|" + seconds;
        }

        public Task StartAsync(string path)
        {
            Phone.Log("PLAYING " + path);
            return Task.CompletedTask;
        }
    }

    class AppCloser : ICloseApplication
    {
        public void closeApplication() => Phone.Close();
    }
}
