/*
 * Event data carrying the Bonus that BacktimeMan.SetBonus reports through BonusUp.
 */
namespace TimeShooter.WorldScene.MapObjects
{
    using System;

    public class BonusEventArgs : EventArgs
    {
        public Bonus ReceivedBonus;

        public BonusEventArgs(Bonus receivedBonus)
        {
            ReceivedBonus = receivedBonus;
        }
    }
}
