/*
 * Carries a round number and round phase, both fixed at construction; the private setters stop any
 * other class from changing them.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class RoundUpdate
    {
        public int roundNumber { get; private set; }
        public int roundPhase { get; private set; }
        public RoundUpdate(int _roundNumber, int _roundPhase)
        {
            roundNumber = _roundNumber;
            roundPhase = _roundPhase;
        }
    }
}
