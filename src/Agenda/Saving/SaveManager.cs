using System;
using System.Globalization;
using System.IO;
using System.Text;
using Steamworks;
using UnityEngine;

namespace Agenda.Saving
{
    /// <summary>
    /// Save slots. Local slots 0..SaveSlotCount-1 are files under Application.persistentDataPath;
    /// cloud slots follow them in the same index space and go through the store's remote storage.
    /// Created on first use, as it keeps no state besides the slot counts.
    /// </summary>
    public class SaveManager
    {
        private static SaveManager _instance;

        public static SaveManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SaveManager();
                }
                return _instance;
            }
        }

        public int SaveSlotCount = 5;
        public int SaveCloudSlotCount = 3;

        /// <summary>
        /// True when any local slot, or any cloud slot while the cloud is in use, holds a save.
        /// </summary>
        public static bool IsThereCurrentSave()
        {
            for (int i = 0; i < Instance.SaveSlotCount; i++)
            {
                if (!Instance.IsSaveEmpty(i))
                {
                    return true;
                }
            }
            if (UseSteamCloud())
            {
                for (int i = 0; i < Instance.SaveCloudSlotCount; i++)
                {
                    if (!Instance.IsSaveEmpty(GetCloudIndex(i)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool UseSteamCloud()
        {
            return SteamACAdapter.SteamInitialized && SteamManager.Initialized;
        }

        public static int GetCloudIndex(int cloudSlot)
        {
            return Instance.SaveSlotCount + cloudSlot;
        }

        private bool IsCloudIndex(int index)
        {
            return index >= SaveSlotCount;
        }

        private string GetFileName(int index)
        {
            return IsCloudIndex(index) ? "save_cloud_" + (index - SaveSlotCount) + ".xml" : "save_" + index + ".xml";
        }

        private string GetLocalPath(int index)
        {
            return Path.Combine(Application.persistentDataPath, GetFileName(index));
        }

        public bool IsSaveEmpty(int index)
        {
            if (IsCloudIndex(index))
            {
                return !UseSteamCloud() || !SteamRemoteStorage.FileExists(GetFileName(index));
            }
            return !File.Exists(GetLocalPath(index));
        }

        /// <summary>
        /// The moment the save in this slot was taken, e.g. "24/12/2017 18:05".
        /// </summary>
        public string GetSaveDateAsString(int index)
        {
            DateTime timestamp = SaveData.CreateFromSerializedXML(Load(index)).FileTimestamp;
            return timestamp.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a snapshot of the running game into the slot, replacing what it held. Every
        /// caller passes false as flag; its meaning is unknown and it changes nothing here.
        /// </summary>
        public void Save(bool flag, int index)
        {
            string xml = SaveData.Create().GetSerializedXML();
            if (IsCloudIndex(index))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                SteamRemoteStorage.FileWrite(GetFileName(index), bytes, bytes.Length);
            }
            else
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(GetLocalPath(index), xml);
            }
            Debug.Log("Game saved to slot " + index);
        }

        /// <summary>
        /// The XML text of the save in this slot, for SaveData.CreateFromSerializedXML.
        /// </summary>
        public string Load(int index)
        {
            if (IsCloudIndex(index))
            {
                int size = SteamRemoteStorage.GetFileSize(GetFileName(index));
                byte[] bytes = new byte[size];
                int read = SteamRemoteStorage.FileRead(GetFileName(index), bytes, size);
                return Encoding.UTF8.GetString(bytes, 0, read);
            }
            return File.ReadAllText(GetLocalPath(index));
        }
    }
}
