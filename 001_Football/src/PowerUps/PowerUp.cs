/*
 * Lists the power-up kinds, with None first, and a handler type that receives one.
 */
using SilentEngine;

namespace Football.PowerUps
{
    public enum PowerUp { None, SpeedDown, HighJump, Shield, Special, SpeedUp, NoJump, Invert, Eater }
    public delegate void PowerUpHandler(PowerUp powerUp);
}
