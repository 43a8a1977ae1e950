using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace SilentEngine.Sound
{
    public class SongAdministration : GameComponent
    {
        List<Song> songs;               // All of the songs
        List<int> currentPlaylist;      // A selected group of songs
        /// <summary>
        /// It grows with every random pick and is cleared only by SetSongCollection; iterative play
        /// uses only its first entry.
        /// </summary>
        List<int> lastPlayed;           // A list of x last played lists to ensure, that songs aren't played to early again
        int currentSong;                // The song index atually being played

        float masterVol;                // The masterVolumen to save
        float currentVol;               // The atual volumen of a song
        float fadeIn;                   // How much time will songs get to fade in

        bool random;                    // Do the songs get to be played randomly?
        float elapsed;                  // Counts elapsed time for fading out

        /// <summary>
        /// When IgnoreRepeat is not smaller than the number of songs to choose from (the playlist,
        /// or else all loaded songs), the repeat check is skipped completely.
        /// </summary>
        public int IgnoreRepeat { get; set; }     // Specifies the lenght of lastPlayed songs list. Repeat of one or less
                                                        // means that it will choose one at random and have this song
                                                        // at high chance repeated soon again. Repeat of more than the 
                                                        // amount of songs in the current list shall not be set up.
        
        #region Properties

        /// <summary>
        /// Tells how loud the songs are being played
        /// </summary>
        public float Volumen
        {
            get
            {
                return MediaPlayer.Volume;
            }
            set
            {
                // masterVol keeps the full volume, so that fading can scale it without losing the
                // level the user chose.
                MediaPlayer.Volume = value;
                masterVol = value;
            }
        }

        #endregion
        #region Constructors

        public SongAdministration(Game game) : base(game)
        {
            songs = new List<Song>();
            currentPlaylist = new List<int>();
            lastPlayed = new List<int>();
            currentSong = -1;

            currentVol = 1f;
            Volumen = 1f;
            fadeIn = 5f;

            random = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds a lot of songs. It is assumed the are valid and of specific named scheme.
        /// </summary>
        /// <param name="name">Name of the collection</param>
        /// <param name="startIndex">The starting index of numeration</param>
        /// <param name="endIndex">The end of the numeration</param>
        public void Add(string name, int startIndex, int endIndex)
        {
            // Both indices are inclusive. Calling with name "Level", 1 and 3 loads Music\Level1 to
            // Music\Level3.
            for (int index = startIndex; index <= endIndex; index++)
            {
                songs.Add(Game.Content.Load<Song>("Music\\" + name + index));
            }
        }

        /// <summary>
        /// Playlist and history indices are cleared with the songs they point to.
        /// </summary>
        public void RemoveAll()
        {
            while(songs.Count != 0)
                songs.RemoveAt(0);
            currentPlaylist.Clear();
            lastPlayed.Clear();
            currentSong = -1;
        }

        /// <summary>
        /// Deletes songs where the name contains a certain passage
        /// </summary>
        /// <param name="name">The passage to search</param>
        public void Remove(string name)
        {
            // Stepping back after RemoveAt makes sure the song that moved into this slot is
            // checked too. Stored indices into songs move down with the songs after the removed
            // one, which leaves the playlist and the history.
            for (int index = 0; index < songs.Count; index++)
            {
                if (songs[index].Name.Contains(name))
                {
                    songs.RemoveAt(index);
                    currentPlaylist = currentPlaylist.FindAll(i => i != index).ConvertAll(i => i > index ? i - 1 : i);
                    lastPlayed = lastPlayed.FindAll(i => i != index).ConvertAll(i => i > index ? i - 1 : i);
                    if (currentSong >= index && currentSong > 0)
                        currentSong--;
                    index--;
                }
            }
        }
        #endregion

        public override void Update(GameTime gameTime)
        {
            // Play songs if there are any songs loaded
            if (songs.Count > 0)
            {
                // Play a song if no song is being played
                if (MediaPlayer.State == MediaState.Stopped)
                {
                    // A new song starts silent, with the fade clock at 0, so the fade-in branch
                    // brings it up.
                    MediaPlayer.Play(SearchNextSong());
                    currentVol = 0f;
                    elapsed = 0f;
                }
                else
                {
                    TimeSpan position = MediaPlayer.PlayPosition;       // MediaPlayer.PlayPosition -> position of current song

                    // Fade out current song
                    if (position.TotalSeconds > songs[currentSong].Duration.TotalSeconds - fadeIn)
                    {
                        // Start out clock at the beginning of time
                        if (elapsed == 0)
                        {
                            elapsed = fadeIn;
                        }

                        elapsed -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        currentVol = elapsed / fadeIn;

                        MediaPlayer.Volume = masterVol * currentVol;
                    }
                    // Fade in a song
                    else if (currentVol != 1 && elapsed <= fadeIn)
                    {
                        elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        currentVol = elapsed / fadeIn;

                        MediaPlayer.Volume = masterVol * currentVol;
                    }
                    // else the song is completly faded in
                    else if (currentVol != 1)
                    {
                        elapsed = 0;
                        currentVol = 1;
                        MediaPlayer.Volume = masterVol;
                    }
                }
            }

            base.Update(gameTime);
        }

        #region Search methods

        /// <summary>
        /// Deside wich search method fits best
        /// </summary>
        /// <returns>The next song</returns>
        private Song SearchNextSong()
        {
            if (!random)
            {
                return SearchNextIterative();
            }
            else
            {
                return SearchNextRandom();
            }
        }

        /// <summary>
        /// Searches the song after the last one played
        /// </summary>
        /// <returns></returns>
        private Song SearchNextIterative()
        {
            // First search in every playlist
            if (currentPlaylist.Count == 0)
            {
                // Moves on before returning; currentSong starts before the first song, so the
                // very first song chosen in iterative mode is index 0.
                currentSong++;

                if (currentSong >= songs.Count)
                    currentSong = 0;

                return songs[currentSong];
            }
            // Songs will be played in their order specified in playlist
            else
            {
                // The first song shall be played anyway
                if (lastPlayed.Count == 0)
                {
                    // currentSong has to hold the songs index, because the fade-out looks up the
                    // duration with it.
                    currentSong = currentPlaylist[0];       // To fade correctly
                    lastPlayed.Add(currentPlaylist[0]);
                }
                else
                {
                    // If currentSong is not in the playlist, nothing changes and the previous song
                    // plays again.
                    for (int i = 0; i < currentPlaylist.Count; i++)
                    {
                        // Found the playlist
                        if (currentSong == currentPlaylist[i])
                        {
                            // Can go on
                            if (i < currentPlaylist.Count - 1)
                            {
                                currentSong = currentPlaylist[i + 1];       // To fade correctly
                                lastPlayed[0] = currentPlaylist[i + 1];
                                break;
                            }
                            // Rewind and start again
                            else
                            {
                                currentSong = currentPlaylist[0];           // To fade correctly
                                lastPlayed[0] = currentPlaylist[0];
                                break;
                            }
                        }
                    }
                }

                return songs[lastPlayed[0]];
            }
        }

        /// <summary>
        /// Randomly searches next song to play
        /// </summary>
        /// <returns>The song to play next</returns>
        private Song SearchNextRandom()
        {
            // A new Random is created on every call. Calls that come very close together can get
            // the same seed.
            System.Random rand = new System.Random();

            // The song to search
            currentSong = -1;

            // Loops until a song outside the last IgnoreRepeat picks is drawn. The check is made
            // only when there are more songs to choose from than IgnoreRepeat, so it ends.
            while (currentSong == -1)
            {
                // Depending on playlist
                if (currentPlaylist.Count != 0)
                {
                    currentSong = currentPlaylist[rand.Next(currentPlaylist.Count)];
                }
                else
                {
                    currentSong = rand.Next(songs.Count);
                }

                // See if song ignoring mode is high enough
                if ((currentPlaylist.Count != 0 ? currentPlaylist.Count : songs.Count) > IgnoreRepeat)
                {
                    // Look through last played songs, if the found one shall be skipped
                    for (int index = 0; index < IgnoreRepeat && index < lastPlayed.Count; index++)
                    {
                        if (currentSong == lastPlayed[lastPlayed.Count - 1 - index])
                        {
                            currentSong = -1;
                        }
                    }
                }
            }

            // Remeber last played song
            lastPlayed.Add(currentSong);
            return songs[currentSong];
        }
        #endregion

        #region Types of playlist containing songs

        /// <summary>
        /// Loads songs out of the collection with certain characters (Intention is to have to differ songs between levels)
        /// </summary>
        /// <param name="buzz">The searching key</param>
        public void SetSongCollection(string buzz)
        {
            // New playlist
            currentPlaylist = null;
            currentPlaylist = new List<int>();

            // Every song in this playlist haven't been played. Because if the index changed to string everything would be
            // for nothing.
            lastPlayed = null;
            lastPlayed = new List<int>();

            for (int index = 0; index < songs.Count; index++)
            {
                if (songs[index].Name.Contains(buzz))
                {
                    currentPlaylist.Add(index);
                }
            }
        }

        /// <summary>
        /// Also sets the fade-out length. A value of 0 divides by zero in Update.
        /// </summary>
        public void SetFadeIn(float input)
        {
            fadeIn = input;
        }

        public void SetRandom(bool rand)
        {
            random = rand;
        }
        #endregion
    }
}
