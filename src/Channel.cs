/*
 * Play counts for MusicControlSystem.PlaySound by kind of sound: a voice (OS) plays once.
 */
public static class Channel
{
    public const int CHANNEL_OS = 1;
}
