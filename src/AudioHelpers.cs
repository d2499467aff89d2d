/*
 * Loads audio clips through Unity's web request system and picks the AudioType to request from a
 * file extension. LoadClipAsync polls the request rather than awaiting it and returns null on any
 * failure, while GetAudioType is a pure lookup that can supply its type argument.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public static class AudioHelpers
{
    public static async Task<AudioClip> LoadClipAsync(string path, AudioType type)
    {
        AudioClip clip = null;
        using UnityWebRequest webRequest = UnityWebRequestMultimedia.GetAudioClip(path, type);
        // Completion is polled every 5 ms below; the using declaration disposes the request once
        // the method returns.
        webRequest.SendWebRequest();
        try
        {
            while (!webRequest.isDone) await Task.Delay(5);

            if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                webRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                Log.Error(webRequest.error);
            }
            else
            {
                clip = DownloadHandlerAudioClip.GetContent(webRequest);
            }
        }
        catch (Exception e)
        {
            Log.Exception(e);
        }

        return clip;
    }

    public static AudioType GetAudioType(string path)
    {
        // Matching ignores case, so "Song.MP3" yields MPEG; a path with no extension or an
        // unlisted one gives UNKNOWN.
        return Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".aac" => AudioType.ACC,
            ".aiff" => AudioType.AIFF,
            ".it" => AudioType.IT,
            ".mod" => AudioType.MOD,
            ".mp2" or ".mp3" or ".mpeg" => AudioType.MPEG,
            ".ogg" or ".oga" or ".opus" => AudioType.OGGVORBIS,
            ".s3m" => AudioType.S3M,
            ".wav" => AudioType.WAV,
            ".xm" => AudioType.XM,
            ".xma" => AudioType.XMA,
            ".vag" => AudioType.VAG,
            ".audioqueue" => AudioType.AUDIOQUEUE,
            _ => AudioType.UNKNOWN
        };
    }
}
