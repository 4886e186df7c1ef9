// Stand-in for the EasyStorage save-device library: containers are folders under the user's data folder.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language
    {
        English,
        French,
        Spanish
    }

    public static class EasyStorageSettings
    {
        // The device is chosen without a prompt, so there is no text to translate.
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public delegate void FileAction(Stream stream);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction loadAction);
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
    }

    public abstract class SaveDevice : GameComponent, IAsyncSaveDevice
    {
        string rootFolder;
        bool promptPending;

        public event EventHandler DeviceSelected;
        /// <summary>
        /// Neither this event nor DeviceDisconnected below is ever raised in this stub, because no
        /// selector is shown that could be cancelled and the chosen folder is never lost; the
        /// library raises them when the player cancels the storage device selector or the storage
        /// device is removed.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        protected SaveDevice(Game game) : base(game)
        {
        }

        public bool IsReady
        {
            get { return rootFolder != null; }
        }

        // Like the library, only asks: the device is chosen on the next Update.
        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending)
            {
                promptPending = false;
                rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
            base.Update(gameTime);
        }

        string FilePath(string containerName, string fileName)
        {
            return Path.Combine(rootFolder, containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(FilePath(containerName, fileName));
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(FilePath(containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        // Writes at once: a later Load always finds the whole file.
        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            Directory.CreateDirectory(Path.Combine(rootFolder, containerName));
            using (FileStream stream = File.Create(FilePath(containerName, fileName)))
            {
                saveAction(stream);
            }
        }
    }

    public class SharedSaveDevice : SaveDevice
    {
        public SharedSaveDevice() : base(null)
        {
        }
    }
}
