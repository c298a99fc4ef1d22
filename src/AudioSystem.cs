/// <summary>
/// 声音系统: the device plays the music; there is no sound here, so it logs what would play.
/// </summary>
public static class AudioSystem
{
    public static void PlayMainSound()
    {
        DebugLog.Log("AudioSystem: main sound");
    }
}
