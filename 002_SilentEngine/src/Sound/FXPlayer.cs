using Microsoft.Xna.Framework.Audio;

namespace SilentEngine.Sound
{
    /// <summary>
    /// Plays sound effects, all at the same pitch (-1 one octave down, 0 unchanged, 1 one up).
    /// </summary>
    public static class FXPlayer
    {
        public static float Pitch { get; set; }

        public static void Play(SoundEffect sound)
        {
            sound.Play(1f, Pitch, 0f);
        }
    }
}
