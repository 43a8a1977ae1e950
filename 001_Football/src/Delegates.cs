/*
 * Declares callback signatures for option changes, game lifecycle events, menu selections and
 * updates of saved information.
 */
using SilentEngine;

using Football.PowerUps;

namespace Football
{
    public delegate void OptionEvent(float value);
    public delegate void GameEvent();
    public delegate void GameInitEvent();
    public delegate void GameFinEvent(int fin);
    public delegate void Selection(string name, int i, GameMode mode);
    public delegate void InformationUpdate(InformationSet info);
}
