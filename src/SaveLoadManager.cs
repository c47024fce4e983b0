using ELLEDEX.CharacterCreation;
using LB_Utility.Singletons;
using SFB;
using System;
using System.IO;
using UnityEngine;

namespace ELLEDEX.SaveLoad
{
    /// <summary>
    /// Writes and reads characters as JSON: into the character library, one file per name, and to
    /// or from a file that the player picks in the file browser.
    /// </summary>
    public class SaveLoadManager : MonoBehaviourSingleton<SaveLoadManager>
    {
        private const string c_strExtension = "json";

        private static string strLibraryPath => Path.Combine(Application.persistentDataPath, "CharacterLibrary");

        public void SaveCharacterToLibrary(CharacterCustomizationSaveData _configuration)
        {
            Directory.CreateDirectory(strLibraryPath);
            File.WriteAllText(Path.Combine(strLibraryPath, $"{_configuration.m_strCharacterName}.{c_strExtension}"), JsonUtility.ToJson(_configuration, true));
        }

        /// <summary>
        /// The name proposes the file name. False when the player cancels the file browser.
        /// </summary>
        public bool bExportCharacter(CharacterCustomizationSaveData _configuration, string _strName)
        {
            string strPath = StandaloneFileBrowser.SaveFilePanel("Export character", "", _strName, c_strExtension);

            if (string.IsNullOrEmpty(strPath))
                return false;

            File.WriteAllText(strPath, JsonUtility.ToJson(_configuration, true));
            return true;
        }

        /// <summary>
        /// Null when the player cancels the file browser or the file can't be read as a character.
        /// </summary>
        public T ImportCharacter<T>() where T : class
        {
            string[] arPaths = StandaloneFileBrowser.OpenFilePanel("Import character", "", c_strExtension, false);

            if (arPaths.Length == 0)
                return null;

            try
            {
                return JsonUtility.FromJson<T>(File.ReadAllText(arPaths[0]));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
