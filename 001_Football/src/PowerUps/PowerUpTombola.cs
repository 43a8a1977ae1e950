using System;
using System.Collections.Generic;

namespace Football.PowerUps
{
    /// <summary>
    /// The lottery behind the HUD's slots. Values below BadIndex are rewards, the others
    /// penalties.
    /// </summary>
    public class PowerUpTombola
    {
        private Random _random;

        public PowerUpTombola(int slots, int badIndex)
        {
            // A new array holds PowerUp.None in every slot.
            this.Slots = new PowerUp[slots];
            this.BadIndex = badIndex;
            this.LastIndex = Enum.GetValues(typeof(PowerUp)).Length - 1;
            this._random = new Random();
        }

        public PowerUp[] Slots { get; private set; }

        public int BadIndex { get; private set; }

        public int LastIndex { get; private set; }

        /// <summary>
        /// One draw. The luck is the chance of a reward; rewards and penalties are each picked
        /// evenly among their kind.
        /// </summary>
        public PowerUp Tombolate(float luck)
        {
            if (this._random.NextDouble() < luck)
                return (PowerUp)this._random.Next(1, this.BadIndex);

            return (PowerUp)this._random.Next(this.BadIndex, this.LastIndex + 1);
        }

        /// <summary>
        /// Empties one of the filled slots, picked at random.
        /// </summary>
        public void DestroyRandomSlot()
        {
            List<int> filled = new List<int>();
            for (int i = 0; i < this.Slots.Length; i++)
            {
                if (this.Slots[i] != PowerUp.None)
                    filled.Add(i);
            }

            if (filled.Count > 0)
                this.Slots[filled[this._random.Next(filled.Count)]] = PowerUp.None;
        }

        /// <summary>
        /// Gives the slot's power-up and empties the slot.
        /// </summary>
        public PowerUp UseSlot(int index)
        {
            PowerUp power = this.Slots[index];
            this.Slots[index] = PowerUp.None;
            return power;
        }
    }
}
