/*
 * Replaces the main menu music with a random audio file from the mod's Music folder. The postfix
 * is async void, so Start finishes with the existing track and the Menu track is swapped only once
 * the clip has loaded. A missing or empty folder, or a failed load, leaves the existing track in
 * place.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace Harmony
{
    [HarmonyPatch(typeof(BackgroundMusicMono), "Start")]
    public class MainMenuMusic_Patch
    {
        public static async void Postfix(BackgroundMusicMono __instance)
        {
            var modPath = ModManager.GetModForAssembly(System.Reflection.Assembly.GetExecutingAssembly()).Path;
            string musicFolderPath = modPath + "/Music";

            // If directory doesn't exist then this code doesn't do anything
            if (!SdDirectory.Exists(musicFolderPath))
                return;

            string[] musicFiles = SdDirectory.GetFiles(musicFolderPath);
            // This check keeps Range(0, 0) from being reached. With 3 files, Range(0, 3) picks
            // index 0, 1 or 2, since the int maximum is exclusive.
            if (musicFiles.Length <= 0)
                return;

            // Get a random music file
            string randomMusicFile = musicFiles[UnityEngine.Random.Range(0, musicFiles.Length)];

            // Load audio clip from random music file
            UnityEngine.AudioClip audioClip = await AudioHelpers.LoadClipAsync(randomMusicFile, AudioHelpers.GetAudioType(randomMusicFile));
            if (audioClip == null)
            {
                Log.Error($"Failed to load music file '{randomMusicFile}' falling back to default menu music!");
                return;
            }

            // The existing Menu state is dropped before the loaded clip is registered under the
            // same track.
            __instance.musicTrackStates.Remove(BackgroundMusicMono.MusicTrack.Menu);
            __instance.AddMusicTrack(BackgroundMusicMono.MusicTrack.Menu, audioClip);
        }
    }
}
