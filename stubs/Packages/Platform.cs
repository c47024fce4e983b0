// Stand-ins for the platform's on-screen keyboard and the system's file browser: no platform here.
// Both read what the user types from standard input.
using System;
using UnityEngine;

namespace ELLEDEX.Platforms
{
    public static class OnScreenKeyboard
    {
        /// <summary>
        /// Prints the description and reads one line as the typed text; submitted when a line was
        /// read. Like a platform keyboard, it answers later: at the end of the frame.
        /// </summary>
        public static bool bShowOnScreenKeyboard(uint _uiMaxLength, string _strText, string _strDescription, Action<string, bool> _onClosed)
        {
            Console.WriteLine($"[keyboard] {_strDescription} ({_uiMaxLength}): {_strText}");
            string strLine = Console.In.ReadLine();
            Time.s_onEndOfFrame += () => _onClosed(strLine ?? _strText, strLine != null);
            return true;
        }
    }
}

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        /// <summary>Asks for the path to save to; an empty line or the end of input cancels with "".</summary>
        public static string SaveFilePanel(string _strTitle, string _strDirectory, string _strDefaultName, string _strExtension)
        {
            Console.WriteLine($"[file browser] {_strTitle} ({_strDefaultName}.{_strExtension}):");
            return Console.In.ReadLine() ?? string.Empty;
        }

        /// <summary>Asks for the file to open; an empty line or the end of input cancels with none.</summary>
        public static string[] OpenFilePanel(string _strTitle, string _strDirectory, string _strExtension, bool _bMultiselect)
        {
            Console.WriteLine($"[file browser] {_strTitle} (.{_strExtension}):");
            string strPath = Console.In.ReadLine();
            return string.IsNullOrEmpty(strPath) ? new string[0] : new[] { strPath };
        }
    }
}
