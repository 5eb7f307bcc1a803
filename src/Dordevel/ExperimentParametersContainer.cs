using System;

namespace Dordevel
{
    /// <summary>
    /// One experiment of the server's list: its name and the game settings it sets.
    /// </summary>
    [Serializable]
    public class ExperimentParametersContainer
    {
        public string ExperimentName;
        public GameSettings CustomGameSettings;
    }
}
